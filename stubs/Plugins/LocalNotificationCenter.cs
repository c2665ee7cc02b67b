// Stand-in for the device's local notification centre (schedule, cancel, list by id; prints each schedule and cancel), for FuguKit's headless run.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocalNotification
{
	public string Id;
	public string Message;
	public DateTime FireDate;
}

public static class LocalNotificationCenter
{
	static readonly Dictionary<string, LocalNotification> pending = new Dictionary<string, LocalNotification>();

	public static Dictionary<string, LocalNotification> Pending { get { return pending; } }

	public static void Schedule(string id, string message, DateTime fireDate)
	{
		pending[id] = new LocalNotification { Id = id, Message = message, FireDate = fireDate };
		Debug.Log("[Notification] " + id + " at " + fireDate.ToString("yyyy-MM-dd HH:mm:ss"));
	}

	public static void Cancel(string id)
	{
		if (pending.Remove(id)) Debug.Log("[Notification] " + id + " cancelled");
	}

	public static void Clear() { pending.Clear(); }
}
