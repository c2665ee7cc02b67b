// Stand-in for the ad plug-in's AdsManager (banner, native, interstitial, wall and icon ads): records what would show and prints the interstitials and the wall, for FuguKit's headless run.
using System.Collections.Generic;
using UnityEngine;

public class AdsManager
{
	static AdsManager inst;
	public static AdsManager instance { get { if (inst == null) inst = new AdsManager(); return inst; } }
	public static void Clear() { inst = null; }

	public bool AdsView = true;                                // false after Set_AdsView(false): no ad shows
	public readonly HashSet<int> Banners = new HashSet<int>(); // kinds of banner showing
	public readonly HashSet<int> Icons = new HashSet<int>();   // kinds of icon ad showing
	public bool Native;                                        // native ad showing
	public readonly List<float> Interstitials = new List<float>(); // one entry (the call's number) per interstitial shown
	public int WallsOpened;

	public void Set_AdsView(bool view)
	{
		AdsView = view;
		if (!view) { Banners.Clear(); Icons.Clear(); Native = false; }
	}

	public void ctrlShowBanner(int kind, bool show)
	{
		if (show && AdsView) Banners.Add(kind);
		else Banners.Remove(kind);
	}

	public void ctrlShowIcon(int kind, bool show)
	{
		if (show && AdsView) Icons.Add(kind);
		else Icons.Remove(kind);
	}

	public void NendAdNative_View(bool show) { Native = show && AdsView; }

	public void ctrlShowInters(bool show, float arg)
	{
		if (show && AdsView) { Interstitials.Add(arg); Debug.Log("[Ads] interstitial"); }
	}

	public void ctrlShowWall()
	{
		if (AdsView) { WallsOpened++; Debug.Log("[Ads] ad wall"); }
	}
}
