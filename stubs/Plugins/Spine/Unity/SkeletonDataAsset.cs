// Stand-in for spine-unity: SkeletonDataAsset, the skeleton asset with its atlases.
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonDataAsset : ScriptableObject
	{
		public AtlasAsset[] atlasAssets;
	}
}
