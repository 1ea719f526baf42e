// Stand-in for the Android local-notification plug-in: LocalNotification; this machine shows no notifications, it keeps and logs what is scheduled and cancelled.
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
	public struct Notification
	{
		public int id;
		public string ticker, title, message;
		public long delaySec;
	}

	/// <summary>The notifications waiting to fire, one per id.</summary>
	public static readonly List<Notification> scheduled = new List<Notification>();

	/// <summary>Every id cancelled, in order.</summary>
	public static readonly List<int> cancelled = new List<int>();

	public static void SendNotification(int id, string ticker, string title, string message, long delaySec)
	{
		scheduled.RemoveAll(n => n.id == id);
		scheduled.Add(new Notification { id = id, ticker = ticker, title = title, message = message, delaySec = delaySec });
		Debug.Log("[notification] scheduled " + id + " in " + delaySec + " s: " + title + " / " + message);
	}

	public static void CancelNotification(int id)
	{
		scheduled.RemoveAll(n => n.id == id);
		cancelled.Add(id);
		Debug.Log("[notification] cancelled " + id);
	}

	public static void Reset()
	{
		scheduled.Clear();
		cancelled.Clear();
	}
}
