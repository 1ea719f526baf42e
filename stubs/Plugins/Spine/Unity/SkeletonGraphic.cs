// Stand-in for spine-unity: SkeletonGraphic, a UI Graphic showing a blank skeleton (the art is missing); what it shows is its asset's name and the current skin.
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
	public class SkeletonGraphic : Graphic
	{
		public SkeletonDataAsset skeletonDataAsset;

		readonly SkeletonData _blankData = new SkeletonData();
		readonly Skeleton _skeleton = new Skeleton();
		readonly AnimationState _animationState = new AnimationState();
		Texture2D _shown;

		public SkeletonData SkeletonData { get { return skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(true) : _blankData; } }
		public Skeleton Skeleton { get { return _skeleton; } }
		public AnimationState AnimationState { get { return _animationState; } }

		public override Texture mainTexture
		{
			get
			{
				string shown = (skeletonDataAsset != null ? skeletonDataAsset.name : name) + (_skeleton.Skin != null ? "/" + _skeleton.Skin.Name : "");
				if (_shown == null || _shown.name != shown)
					_shown = new Texture2D { name = shown };
				return _shown;
			}
		}
	}
}
