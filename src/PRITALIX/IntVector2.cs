/*
 * Integer 2D vector with value equality; Equals and GetHashCode agree with ==, so it can key
 * dictionaries.
 */
namespace PRITALIX
{
	/// <summary>
	/// 整数の2次元ベクトル (テクスチャサイズなど)
	/// </summary>
	[System.Serializable]
	public struct IntVector2
	{
		public int x;
		public int y;

		public static bool operator ==(IntVector2 a, IntVector2 b)
		{
			return a.x == b.x && a.y == b.y;
		}

		public static bool operator !=(IntVector2 a, IntVector2 b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return obj is IntVector2 && this == (IntVector2)obj;
		}

		public override int GetHashCode()
		{
			// Equal vectors give equal hashes: (1,0) gives 397 and (0,1) gives 1.
			return x * 397 ^ y;
		}
	}
}
