// Stand-in for the Spine runtime: SkeletonData of a blank skeleton: no skins, no height.
namespace Spine
{
	public class SkeletonData
	{
		public float height;

		public ExposedList<Skin> Skins { get; } = new ExposedList<Skin>();
	}
}
