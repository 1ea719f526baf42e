namespace Spine.Unity {
	public interface ISkeletonComponent {
		/// <summary>
		/// The asset the Skeleton was built from.
		/// </summary>
		SkeletonDataAsset SkeletonDataAsset { get; }

		Skeleton Skeleton { get; }
	}
}
