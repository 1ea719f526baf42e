// Stand-in for the Android local-notification plug-in: LocalNotification; this machine shows no notifications.
public static class LocalNotification
{
	public static void SendNotification(int id, string ticker, string title, string message, long delaySec)
	{
	}

	public static void CancelNotification(int id)
	{
	}
}
