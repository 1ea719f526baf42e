// Stand-in for spine-unity: SkeletonDataAsset, the skeleton asset with its atlases; its skeleton JSON gives the skins (the art is missing).
using System.Text.Json;
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonDataAsset : ScriptableObject
	{
		public AtlasAsset[] atlasAssets;
		public TextAsset skeletonJSON;

		SkeletonData _skeletonData;

		public SkeletonData GetSkeletonData(bool quiet)
		{
			if (_skeletonData != null)
				return _skeletonData;
			_skeletonData = new SkeletonData();
			if (skeletonJSON == null)
			{
				if (!quiet)
					Debug.LogError("Skeleton JSON file not set for SkeletonData asset: " + name);
				// Without JSON this returns empty data; spine-unity returns null.
				return _skeletonData;
			}
			// Only skin names are read from the JSON.
			using (JsonDocument doc = JsonDocument.Parse(skeletonJSON.text))
				if (doc.RootElement.TryGetProperty("skins", out JsonElement skins))
				{
					if (skins.ValueKind == JsonValueKind.Object)
						foreach (JsonProperty skin in skins.EnumerateObject())
							_skeletonData.Skins.Add(new Skin(skin.Name));
					else if (skins.ValueKind == JsonValueKind.Array)
						foreach (JsonElement skin in skins.EnumerateArray())
							_skeletonData.Skins.Add(new Skin(skin.GetProperty("name").GetString()));
				}
			return _skeletonData;
		}
	}
}
