namespace Spine.Unity {
	/// <summary>
	/// Exposes the animation state driving a skeleton.
	/// </summary>
	public interface IAnimationStateComponent {
		AnimationState AnimationState { get; }
	}
}
