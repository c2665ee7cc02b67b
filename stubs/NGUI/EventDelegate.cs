// Stand-in for NGUI's EventDelegate (a list entry holding a parameterless callback), for FuguKit's headless run.
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	public Callback callback;

	public EventDelegate(Callback call) { callback = call; }

	public static void Set(List<EventDelegate> list, Callback call)
	{
		list.Clear();
		list.Add(new EventDelegate(call));
	}

	public static void Add(List<EventDelegate> list, Callback call) { list.Add(new EventDelegate(call)); }

	// Runs a copy of the list, so that a callback may change the list or destroy its object.
	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate d in list.ToArray())
			if (d.callback != null) d.callback();
	}
}
