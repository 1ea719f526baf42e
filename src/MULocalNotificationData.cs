/*
 * Persisted record of one scheduled local notification, kept in MULocalNotificationDataDictionary
 * and keyed by its type value through id. The manager fills it with SetData, then assigns the
 * platform notification id and badge each time notifications are registered again. PropertyProcess
 * maps every field to a JSON name for saving and loading.
 */
using MiniJSON;
using UnityEngine;
using PRITALIX;

public class MULocalNotificationDataDictionary : PRITALIX.JWDataDictionary<MULocalNotificationData>
{}

public class MULocalNotificationData : PRITALIX.JWData
{
    private int _notifiType;
    private int _notifiId;
    private string _message;
    private System.DateTime _fireTime;
    private bool _notification;
    private int _badgeNumber;
    private int _subId;

    public int notifiyType { get { return _notifiType; } }
    public int notifiyId { get { return _notifiId; } }
    public System.DateTime fireTime { get { return _fireTime; } }
    public string message { get { return _message; } }
    public bool notification { get { return _notification; } }
    public int badgeNumber { get { return _badgeNumber; } }
    public int subId { get { return _subId; } }

    /// <summary>
    /// Keyed by the type value, not by notifiId; for quest letters the type already includes the
    /// port, e.g. 2005.
    /// </summary>
    public override int id { get { return _notifiType; } }

    /// <summary>
    /// Leaves notifiId and badgeNumber untouched; those are set separately during registration.
    /// </summary>
    public void SetData(int notifiType , string message , System.DateTime fireTime , bool notification , int subId)
    {
		    _notifiType = notifiType;
		    _fireTime = fireTime;
		    _message = message;
		    _notification = notification;
		    _subId = subId;
    }

		public void SetNotifiId(int notifiId)
		{
			 _notifiId = notifiId;
		}

		public void SetNotificationActive(bool notification)
		{
			  _notification = notification;
		}

		public void SetBadgeNumber(int num)
		{
		    _badgeNumber = num;
		}

    protected override void PropertyProcess( PropertyProcessor proc , JWData parent )
    {
        proc.Property( "notifiyType" , ref _notifiType , 0 );
        proc.Property( "notifiyId" , ref _notifiId , 0 );
        proc.Property( "fireTime" , ref _fireTime , default(System.DateTime) );
        proc.Property( "message" , ref _message , string.Empty );
        proc.Property( "notification" , ref _notification , false );
        proc.Property( "badgeNumber" , ref _badgeNumber , 0 );
        proc.Property( "subId" , ref _subId , 0);
    }
}
