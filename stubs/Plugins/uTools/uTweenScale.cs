// Stand-in for the uTools tween library: uTweenScale tweens the GameObject's local scale.
using UnityEngine;

namespace uTools
{
	public class uTweenScale : uTweenVector3<uTweenScale>
	{
		protected override void Apply(Vector3 value)
		{
			transform.localScale = value;
		}
	}
}
