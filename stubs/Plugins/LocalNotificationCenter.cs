// Stand-in for the device's local notification centre (schedule, cancel, list by id), for FuguKit's headless run.
using System;
using System.Collections.Generic;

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
	}

	public static void Cancel(string id) { pending.Remove(id); }

	public static void Clear() { pending.Clear(); }
}
