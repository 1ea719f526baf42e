/*
 * Rebuilds a ribbon mesh along the point list each time segments is set, reusing one Mesh held by
 * the MeshFilter.
 */
using UnityEngine;

/// <summary>
/// 点の並びを幅のある帯のメッシュにする.
/// </summary>
[RequireComponent(typeof(MeshFilter))]
public class MUACSOLineMesh : MonoBehaviour
{
	[SerializeField]
	private float _width = 0.4f;

	private Vector3[] _segments = new Vector3[0];
	private Mesh _mesh;

	public Vector3[] segments
	{
		get { return _segments; }
		set
		{
			_segments = value;
			UpdateMesh();
		}
	}

	void UpdateMesh()
	{
		if (_mesh == null)
		{
			_mesh = new Mesh();
			GetComponent<MeshFilter>().sharedMesh = _mesh;
		}

		var count = _segments.Length;
		var vertices = new Vector3[count * 2];
		var uv = new Vector2[count * 2];
		var triangles = new int[Mathf.Max(0, count - 1) * 6];
		for (var i = 0; i < count; i++)
		{
			// The direction runs between the neighbours on either side, or from the point itself
			// at the ends. The side offset is perpendicular to it at half the width, so each point
			// gets two vertices straddling the line.
			var dir = _segments[Mathf.Min(i + 1, count - 1)] - _segments[Mathf.Max(i - 1, 0)];
			dir.Normalize();
			var side = new Vector3(-dir.y, dir.x, 0) * (_width * 0.5f);
			vertices[i * 2] = _segments[i] + side;
			vertices[i * 2 + 1] = _segments[i] - side;
			var u = count > 1 ? (float)i / (count - 1) : 0;
			uv[i * 2] = new Vector2(u, 1);
			uv[i * 2 + 1] = new Vector2(u, 0);
			if (i > 0)
			{
				// Each point after the first adds two triangles over the previous pair and this
				// pair; for i 1 they are 0, 2, 1 and 1, 2, 3.
				var t = (i - 1) * 6;
				var v = (i - 1) * 2;
				triangles[t] = v;
				triangles[t + 1] = v + 2;
				triangles[t + 2] = v + 1;
				triangles[t + 3] = v + 1;
				triangles[t + 4] = v + 2;
				triangles[t + 5] = v + 3;
			}
		}
		// Triangles are cleared before the vertices change, because Unity rejects triangles that
		// index past a shorter vertex array.
		_mesh.triangles = new int[0];
		_mesh.vertices = vertices;
		_mesh.uv = uv;
		_mesh.triangles = triangles;
	}
}
