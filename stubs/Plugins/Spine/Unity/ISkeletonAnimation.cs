namespace Spine.Unity {
	/// <summary>
	/// Handler called at one stage of a skeleton update.
	/// </summary>
	public delegate void UpdateBonesDelegate (ISkeletonAnimation animatedSkeletonComponent);
	public interface ISkeletonAnimation {
		/// <summary>
		/// Raised in order: local, then world, then complete.
		/// </summary>
		event UpdateBonesDelegate UpdateLocal;
		event UpdateBonesDelegate UpdateWorld;
		event UpdateBonesDelegate UpdateComplete;

		void LateUpdate ();

		Skeleton Skeleton { get; }
	}
}
