/*
 * Checks that an empty save opens on the opening scene and that the clock read over NTP at start
 * is within five minutes of the machine's clock.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class StartTest : SceneTest
{
	[Fact]
	public void EmptySaveShowsOpeningWithNtpTime()
	{
		string strScreen = Run("show");
		Assert.Contains("OPening(Clone)", strScreen);
		// NTP の答え(端末時計ではない)
		NtpTimeManager gcNT = GameObject.Find("Manager").GetComponent<NtpTimeManager>();
		// ntpDate is private, so it is read by reflection.
		DateTime dtNtp = (DateTime)typeof(NtpTimeManager).GetField("ntpDate", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gcNT);
		Assert.True(Math.Abs((dtNtp - DateTime.Now).TotalMinutes) < 5);
		NoException();
	}
}
