namespace PRITALIX
{
	public static class MathExt
	{
		const float Deg2Rad = (float)(System.Math.PI / 180.0);

		public static float ToRad(float deg)
		{
			return deg * Deg2Rad;
		}

		public static float ToDeg(float rad)
		{
			return rad / Deg2Rad;
		}

		public static float Lerp(float from, float to, float t)
		{
			return from + (to - from) * t;
		}

		/// <summary>
		/// The angle equal to to (mod 360) that lies nearest from, so a Lerp between them turns the
		/// short way: 350 to 10 gives 370.
		/// </summary>
		public static float ShortestAngleDeg(float from, float to)
		{
			float delta = (to - from) % 360f;
			if (delta > 180f)
			{
				delta -= 360f;
			}
			else if (delta < -180f)
			{
				delta += 360f;
			}
			return from + delta;
		}
	}
}
