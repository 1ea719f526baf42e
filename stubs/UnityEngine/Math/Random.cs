// Stand-in for the Unity engine: UnityEngine.Random, Unity's xorshift128 generator with a fixed start seed so runs repeat.
namespace UnityEngine
{
	public static class Random
	{
		static uint _x, _y, _z, _w;
		static int _seed;

		/// <summary>
		/// Unity seeds itself from an arbitrary value at startup, but this stub always starts from
		/// seed 0.
		/// </summary>
		static Random() { InitState(0); }

		public static void InitState(int seed)
		{
			_seed = seed;
			_x = (uint)seed;
			_y = _x * 1812433253u + 1u;
			_z = _y * 1812433253u + 1u;
			_w = _z * 1812433253u + 1u;
		}

		static uint Next()
		{
			uint t = _x ^ (_x << 11);
			_x = _y; _y = _z; _z = _w;
			_w = _w ^ (_w >> 19) ^ t ^ (t >> 8);
			return _w;
		}

		public static float value => (Next() & 0x7FFFFFu) / 8388607f;
		public static float Range(float min, float max) => min + (max - min) * value;
		public static int Range(int min, int max)
		{
			if (min < max) return (int)(min + Next() % (uint)((long)max - min));
			if (min > max) return (int)(min - Next() % (uint)((long)min - max));
			return min;
		}
	}
}
