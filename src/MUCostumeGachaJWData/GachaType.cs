/*
 * Three gacha kinds, numbered implicitly from Costume at 0 to Accessory at 2.
 */
namespace MUCostumeGachaJWData
{
	public enum GachaType
	{
		Costume,
		Material,
		Accessory,
	}
}
