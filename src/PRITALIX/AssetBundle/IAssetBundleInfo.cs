/*
 * Read-only description of one asset bundle: an int version, names, path, manifest and a 64-bit
 * size.
 */
namespace PRITALIX.AssetBundle
{
	public interface IAssetBundleInfo
	{
		int version { get; }
		string name { get; }
		string groupName { get; }
		string path { get; }
		string manifest { get; }
		long size { get; }
	}
}
