// Stand-in for the Spine runtime: Skeleton, a blank skeleton (the art is missing) that takes any skin by name.
namespace Spine
{
	public class Skeleton
	{
		public Skin Skin { get; private set; }

		public void SetSkin(string skinName)
		{
			Skin = new Skin(skinName);
		}

		public void SetSlotsToSetupPose()
		{
		}
	}
}
