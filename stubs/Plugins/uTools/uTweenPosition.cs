// Stand-in for the uTools tween library: uTweenPosition tweens the GameObject's local position.
using UnityEngine;

namespace uTools
{
	public class uTweenPosition : uTweenVector3<uTweenPosition>
	{
		protected override void Apply(Vector3 value)
		{
			transform.localPosition = value;
		}
	}
}
