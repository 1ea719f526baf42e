// Stand-in for spine-unity: SkeletonGraphic, a UI Graphic showing a blank skeleton (the art is missing).
using UnityEngine.UI;

namespace Spine.Unity
{
	public class SkeletonGraphic : Graphic
	{
		public SkeletonDataAsset skeletonDataAsset;

		readonly SkeletonData _skeletonData = new SkeletonData();
		readonly Skeleton _skeleton = new Skeleton();
		readonly AnimationState _animationState = new AnimationState();

		public SkeletonData SkeletonData { get { return _skeletonData; } }
		public Skeleton Skeleton { get { return _skeleton; } }
		public AnimationState AnimationState { get { return _animationState; } }
	}
}
