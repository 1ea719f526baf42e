using UnityEngine;

namespace PRITALIX
{
	public static class Math
	{
		/// <summary>
		/// Distance from point to the infinite line through lineStart and lineEnd.
		/// </summary>
		public static float Distance(Vector2 point, Vector2 lineStart, Vector2 lineEnd)
		{
			Vector2 direction = lineEnd - lineStart;
			float sqrLength = Vector2.Dot(direction, direction);
			if (sqrLength <= 0f)
			{
				return Vector2.Distance(point, lineStart);
			}
			float t = Vector2.Dot(point - lineStart, direction) / sqrLength;
			return Vector2.Distance(point, lineStart + direction * t);
		}
	}
}
