// Stand-in for spine-unity: AtlasAsset, an atlas with its materials.
using UnityEngine;

namespace Spine.Unity
{
	public class AtlasAsset : ScriptableObject
	{
		public Material[] materials;
	}
}
