/*
 * Maps string keys to MUActAttr values and MUActAttr values to colours. The key table pairs each
 * of four enum values with a lookup key and a second string, and AtKey resolves keys through it.
 * The colour class keeps three parallel five-entry palettes that are indexed directly by the
 * enum's integer value.
 */
using PRITALIX;

public static class MUActAttrUtil
{
	public static readonly EnumInfosWithKey<MUActAttr> Infos = new EnumInfosWithKey<MUActAttr>(
			new EnumInfoWithKey<MUActAttr>( MUActAttr.None, "rhythm", "リズム・ジャンプ" ),
			new EnumInfoWithKey<MUActAttr>( MUActAttr.Yellow, "technique", "テクニック" ),
			new EnumInfoWithKey<MUActAttr>( MUActAttr.Red, "physical", "フィジカル" ),
			new EnumInfoWithKey<MUActAttr>( MUActAttr.Green, "charisma", "カリスマ" )
	);

	/// <summary>
	/// Falls back to None when the key is absent, so an unknown key and "rhythm" give the same
	/// result.
	/// </summary>
	public static MUActAttr AtKey( string key )
	{
		EnumInfoWithKey<MUActAttr> info;
		if(Infos.TryGetInfo( key, out info ))
		{
			return info.value;
		}
		return MUActAttr.None;
	}

}

public static class MUActAttrColor
{
	/// <summary>
	/// Components are written as 0–255 values divided by 255; for example, Red's green channel is
	/// 119/255, about 0.47.
	/// </summary>
	public static readonly UnityEngine.Color None = new UnityEngine.Color(1f,1f,1f);
	public static readonly UnityEngine.Color Red = new UnityEngine.Color(255f/255f,119f/255f,209f/255f);
	public static readonly UnityEngine.Color Yellow = new UnityEngine.Color(255f/255f,240f/255f,0f);
	public static readonly UnityEngine.Color Green = new UnityEngine.Color(66f/255f,255f/255f,0f);
	public static readonly UnityEngine.Color Blue = new UnityEngine.Color(119f/255f,170f/255f,255f/255f);

	private static UnityEngine.Color[] _colors =
		new UnityEngine.Color[]
	{
		None,
		Red,
		Yellow,
		Green,
		Blue

	};

	private static UnityEngine.Color[] _vividColors =
		new UnityEngine.Color[]
	{
		UnityEngine.Color.white,
		UnityEngine.Color.red,
		UnityEngine.Color.yellow,
		UnityEngine.Color.green,
		UnityEngine.Color.blue

	};

	private static UnityEngine.Color[] _darkColors =
		new UnityEngine.Color[]
	{
		new UnityEngine.Color( 0.5f, 0.5f, 0.5f ),
		new UnityEngine.Color( 0.5f, 0f, 0f ),
		new UnityEngine.Color( 0.5f, 0.4f, 0f ),
		new UnityEngine.Color( 0f, 0.5f, 0.2f ),
		new UnityEngine.Color( 0f, 0.1f, 0.5f )
	};



	/// <summary>
	/// The cast indexes the palette, so the enum's numbering must follow the order None, Red,
	/// Yellow, Green, Blue; a value outside 0..4 throws IndexOutOfRangeException.
	/// </summary>
	public static UnityEngine.Color Get( MUActAttr sa )
	{
		return _colors[(int)sa];
	}

	public static UnityEngine.Color GetVivid( MUActAttr sa )
	{
		return _vividColors[(int)sa];
	}
	
	public static UnityEngine.Color GetDark( MUActAttr sa )
	{
		return _darkColors[(int)sa];
	}
}
