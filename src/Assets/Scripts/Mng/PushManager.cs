/*
 * Schedules and cancels the device's local notifications by ID. Each reserve method reads a time
 * saved in PlayerPrefs as a string of seconds and schedules the notification for that moment. The
 * dying notice works out when water quality and fullness both reach zero, using the sibling
 * GameMng, PPMng and NtpTimeManager found in Awake.
 */
using UnityEngine;
using System;

//=============================================================================
// 端末のローカル通知（ID ごとに予約・取り消し）
// 時刻はセーブデータの値（NTP時刻の秒）をそのまま使う
//=============================================================================
public class PushManager : MonoBehaviour
{
	GameMng gcGame;
	PPMng gcPP;
	NtpTimeManager gcNT;

	void Awake()
	{
		gcGame	= GetComponent<GameMng>();
		gcPP	= GetComponent<PPMng>();
		gcNT	= GetComponent<NtpTimeManager>();
	}

	public void cancelLocalPush(string strID)
	{
		LocalNotificationCenter.Cancel(strID);
	}

	void reserveLocalPush(string strID, string strMessage, long lSeconds)
	{
		// Seconds become DateTime ticks of 100 ns counted from DateTime's zero, so one second is
		// 10,000,000 ticks.
		LocalNotificationCenter.Schedule(strID, strMessage, new DateTime(lSeconds * TimeSpan.TicksPerSecond));
	}

	long getPPSeconds(string strKey)
	{
		// In Unity a missing key reads as an empty string, which Convert.ToInt64 rejects with a
		// FormatException.
		return Convert.ToInt64(PlayerPrefs.GetString(strKey));
	}

	// 値が0になる時刻: 最初の減少が lStart、以後 fHours ごとに iStep ずつ減る
	long getZeroSeconds(long lStart, float fValue, int iStep, float fHours)
	{
		if (fValue <= 0)
		{
			return gcNT.getNowMathTicks();
		}
		// Reaching zero takes Ceil(value / step) decreases, the first of them at lStart. For
		// example, value 50 with step 10 every 2 hours gives lStart + 4 × 7200 = lStart + 28800
		// seconds.
		return lStart + (long)(3600f * fHours * (Mathf.Ceil(fValue / iStep) - 1));
	}

	// おなかがすく（foodTime = 満腹度が減り始める時刻）
	public void reserveHungryLocalPush(int iCharaNo)
	{
		reserveLocalPush("hungry" + iCharaNo, "フグがおなかをすかせています。", getPPSeconds("foodTime" + iCharaNo));
	}

	// 大人になる（growEndTicks_N）
	public void reserveGrowLocalPush(int iCharaNo)
	{
		reserveLocalPush("grow" + iCharaNo, "フグがもうすぐ大人になります！", getPPSeconds("growEndTicks_" + iCharaNo));
	}

	// 水が汚れ始める（sDirtyTime）
	public void reserveDirtyLocalPush()
	{
		reserveLocalPush("dirty", "水槽が汚れてきました。おそうじしましょう。", getPPSeconds("sDirtyTime"));
	}

	// インテリアの期限切れ（ItemLimit_N）
	public void reserveMainteLocalPush(string strKey)
	{
		reserveLocalPush(strKey, "インテリアの使用期限が切れました。メンテナンスしましょう。", getPPSeconds(strKey));
	}

	// 水質と満腹度がどちらも0になる時刻
	public void reserveDyingLocalPush(int iCharaNo)
	{
		if (!PlayerPrefs.HasKey("sDirtyTime"))
		{
			return;		// 水質の時計がまだ動いていない（チュートリアルのおそうじ前）
		}
		long lQualityZero	= getZeroSeconds(getPPSeconds("sDirtyTime"), gcPP.getQuality(), gcGame.iDtiryNum, gcGame.fDtiryTime);
		long lManpukuZero	= getZeroSeconds(getPPSeconds("foodTime" + iCharaNo), gcPP.getManpuku(iCharaNo), gcGame.iDecreaseNum, gcGame.decreaseInterval);
		// The later of the two times is used, which is when both have hit zero.
		reserveLocalPush("dying" + iCharaNo, "フグが弱っています！すぐにお世話してください。", Math.Max(lQualityZero, lManpukuZero));
	}
}
