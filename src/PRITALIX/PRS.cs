/*
 * Position, rotation and scale grouped together; [Serializable] lets Unity serialize the struct
 * inside components.
 */
using System;
using UnityEngine;

namespace PRITALIX
{
	[Serializable]
	public struct PRS
	{
		public Vector3 position;
		public Quaternion rotation;
		public Vector3 scale;
	}
}
