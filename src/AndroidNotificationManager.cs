/// <summary>
/// Android backend for the base notification manager: scheduling and cancelling go straight to
/// LocalNotification, badgeNumber is not passed on, and Init does nothing.
/// </summary>
public class AndroidNotificationManager : BaseNotificationManager
{
		public AndroidNotificationManager()
		{

		}

		public override void Init()
		{
		}

		public override void SetNotification(int notifyId , string ticker , string title , string message , long delaySec , int badgeNumber)
		{
		    LocalNotification.SendNotification( notifyId , ticker , title , message  , delaySec);
		}

		public override void CancelNotification(int notifyId)
		{
		    LocalNotification.CancelNotification(notifyId);
		}

}
