// Stand-in for the Google Play services security plug-in: UUAndroidGms.Security.ProviderInstaller, which installs nothing.
namespace UUAndroidGms.Security
{
	public static class ProviderInstaller
	{
		public static void InstallIfNeeded()
		{
		}
	}
}
