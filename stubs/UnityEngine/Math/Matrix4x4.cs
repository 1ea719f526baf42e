// Stand-in for the Unity engine: UnityEngine.Matrix4x4, kept as the point mapping it stands for.
using System;

namespace UnityEngine
{
	public struct Matrix4x4
	{
		readonly Func<Vector3, Vector3> _map;

		internal Matrix4x4(Func<Vector3, Vector3> map)
		{
			_map = map;
		}

		public Vector3 MultiplyPoint(Vector3 point) => _map(point);
	}
}
