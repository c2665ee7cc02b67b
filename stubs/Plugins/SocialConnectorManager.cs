// Stand-in for the SocialConnector plug-in's manager (native share sheet, store review): records and prints each request, for FuguKit's headless run.
using System.Collections.Generic;
using UnityEngine;

public class SocialConnectorManager
{
	static SocialConnectorManager inst;
	public static SocialConnectorManager Instance { get { if (inst == null) inst = new SocialConnectorManager(); return inst; } }
	public static void Clear() { inst = null; }

	public readonly List<string> Requests = new List<string>();   // the called method's name, in order

	void Record(string request)
	{
		Requests.Add(request);
		Debug.Log("[SocialConnector] " + request);
	}

	public void call_SNS_Default() { Record("call_SNS_Default"); }
	public void call_SNS_SS_Default() { Record("call_SNS_SS_Default"); }
	public void call_ReviewURL() { Record("call_ReviewURL"); }
}
