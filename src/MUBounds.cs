/*
 * Closed ranges in one and two dimensions: Contains includes both ends, the overload with ex
 * widens each side by that margin, and + shifts the whole range. For example, min 0 and max 10
 * rejects 11, but Contains(11, 1) accepts it because the test becomes -1 <= 11 <= 11.
 */
using UnityEngine;

public class MUBounds1
{
	public float min;
	public float max;

	public MUBounds1(float min_, float max_)
	{
		min = min_;
		max = max_;
	}

	public float size { get { return max - min; } }

	public bool Contains(float v)
	{
		return min <= v && max >= v;
	}

	public bool Contains(float v, float ex)
	{
		return min - ex <= v && max + ex >= v;
	}

	public static MUBounds1 operator + (MUBounds1 a, float v)
	{
		return new MUBounds1( a.min + v, a.max + v);
	}
}

public class MUBounds2
{
	public Vector2 min;
	public Vector2 max;

	public MUBounds2(Vector2 min_, Vector2 max_)
	{
		min = min_;
		max = max_;
	}

	public Vector2 size { get { return max - min; } }

	public bool Contains(Vector2 v)
	{
		return min.x <= v.x && max.x >= v.x && min.y <= v.y && max.y >= v.y;
	}

	public bool Contains(Vector2 v, Vector2 ex)
	{
		return min.x - ex.x <= v.x && max.x + ex.x >= v.x && min.y - ex.y <= v.y && max.y + ex.y >= v.y;
	}

	public static MUBounds2 operator + (MUBounds2 a, Vector2 v)
	{
		return new MUBounds2( a.min + v, a.max + v);
	}
}
