// Stand-in for the uTools tween library: uTweenRotation tweens the GameObject's local rotation, in Euler angles.
using UnityEngine;

namespace uTools
{
	public class uTweenRotation : uTweenVector3<uTweenRotation>
	{
		protected override void Apply(Vector3 value)
		{
			transform.localRotation = Quaternion.Euler(value);
		}
	}
}
