/*
 * Static entry point for local notifications: each public call reads the main property, which
 * builds one BaseNotificationManager on first use and forwards the call to it unchanged. The
 * abstract base fixes the three operations, and the editor subclass implements all three as empty
 * bodies.
 */
using UnityEngine;

public class LocalNotificationManager
{
    private static BaseNotificationManager _main;
    private static BaseNotificationManager main
    {
        get
        {
            // The instance is created on the first call to any public method, so no call order is
            // needed to avoid a null.
            if (_main == null)
            {
                _main = ManagerFactory();
            }
            return _main;
        }
    }

    /// <summary>
    /// Returns a new AndroidNotificationManager on each call; main calls this once and caches the
    /// result.
    /// </summary>
    static BaseNotificationManager ManagerFactory()
    {
        return new AndroidNotificationManager();
    }
    
    public static void Init()
    {
        main.Init();
    }

    public static void SetNotification(int notifyId, string ticker, string title, string message, long delaySec, int badgeNumber)
    {
        main.SetNotification(notifyId, ticker, title, message, delaySec, badgeNumber);
    }

    public static void CancelNotification(int notifyId)
    {
        main.CancelNotification(notifyId);
    }
}

public abstract class BaseNotificationManager
{
    public abstract void Init();
    public abstract void SetNotification(int notifyId, string ticker, string title, string message, long delaySec, int badgeNumber);
    public abstract void CancelNotification(int notifyId);
}

public class EditorNotificationManager : BaseNotificationManager
{
    public override void Init()
    {
        
    }

    public override void SetNotification(int notifyId, string ticker, string title, string message, long delaySec, int badgeNumber)
    {
        
    }

    public override void CancelNotification(int notifyId)
    {
        
    }
}
