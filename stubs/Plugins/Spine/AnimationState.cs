// Stand-in for the Spine runtime: AnimationState of a blank skeleton, which has nothing to animate.
namespace Spine
{
	public class AnimationState
	{
		public void SetAnimation(int trackIndex, string animationName, bool loop)
		{
		}

		public void ClearTracks()
		{
		}
	}
}
