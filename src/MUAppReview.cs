/// <summary>
/// Opens the Android market page for the app id held in UUSetting.instance.
/// </summary>
public static class MUAppReview
{
	public static void Request()
	{
		UnityEngine.Application.OpenURL("market://details?id=" + UUSetting.instance.androidId);
	}
}
