/*
 * Fetches the current time from an NTP server on a background thread, then keeps a local clock by
 * adding real time elapsed since the reply arrived. Awake builds a hidden warning panel and starts
 * a sync. Request sends the query and signals the main thread through two volatile flags.
 * WaitForRequest polls those flags each frame, showing the warning on failure or turning the reply
 * into ntpDate. Date reads that synced time, and a sync restarts when the app resumes from pause.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using MyLibrary;

public class NtpTimeManager : MonoBehaviour
{
 	DateTime ntpDate;
	DateTime PrefsDate;

	/// <summary>
	/// Value of Time.realtimeSinceStartup when the reply was decoded; Date measures elapsed time
	/// from it.
	/// </summary>
	float rcvAppDate;

	IPEndPoint     ipAny;
	UdpClient      sock;
	Thread         thread;
	/// <summary>
	/// Stays true until a reply is stored, while bThredEnd turns true on failure, so the coroutine
	/// can tell the two outcomes apart.
	/// </summary>
	volatile bool  threadRunning;
	byte[]         rcvData;

	volatile bool bThredEnd = false;	

	private GameMng gmMng;
	private GameObject goWarning = null;	//通信異常

	public string strServer = "ntp.jst.mfeed.ad.jp";	//NTPサーバー

	private void Awake()
	{
		gmMng = gameObject.GetComponent<GameMng>();
 
		//通信不可
		goWarning = MyMethod.setInstantiate(gmMng.strCommonResPath + "CommonText");
        goWarning.SetActive(false);
        MyMethod.setParrent(ref goWarning, ref gmMng.goPanel5, Vector3.one, Vector3.zero, "Under");
        goWarning.transform.FindChild("Text").gameObject.GetComponent<UILabel>().text = "通信をONにしてアプリを再度起動してください。\r\nONになっている場合は、少し時間をおいてからもう一度起動してください。";
        goWarning.transform.FindChild("OK").gameObject.SetActive(false);

		SyncDate();
		StartCoroutine(ShowSyncDate());
	}

	IEnumerator ShowSyncDate()
	{
		while(true)
		{
			yield return new WaitForSeconds(1f);
			if(bThredEnd){yield break;}
			if(threadRunning){yield break;}
		}
	}
	
	private void OnApplicationQuit () 
	{
		if(sock != null)
		{
			sock.Close();
		}
	}
	
	//アプリ終了後再起動後
	private void OnApplicationPause(bool bStatus)
	{
		// Runs only on resume, and only after the game has started.
		if(bStatus == false && gmMng.isStart)
		{
			DebugLogger.Log("OnApplicationPause :: " + bStatus);
		
			StopCoroutine("WaitForRequest");

			SyncDate ();
			
			StartCoroutine (ShowSyncDate ());
		}
	}

	public void SyncDate()
	{
		threadRunning = true;
		bThredEnd = false;
		
		thread = new Thread(Request);
		thread.Start();
		
		StartCoroutine("WaitForRequest");
	}

	private void Request()
	{
		ipAny = new IPEndPoint (IPAddress.Any, 123);
		sock = new UdpClient();
		sock.Client.ReceiveTimeout = 2000;	//答えがなければ2秒で諦める
		byte[] sendData = new byte[48];
		sendData[0] = 0x0B;
		
		try
		{
			sock.Connect (strServer, 123);
			sock.Send (sendData, sendData.Length);
		}
		catch
		{
			bThredEnd = true;	//通信異常の表示はメインスレッドで
			return;
		}

		byte[] data;
		try
		{
			// Loops until a reply holds the 48 bytes needed to read bytes 40-47; a receive timeout
			// throws and counts as failure.
			do
			{
				data = sock.Receive (ref ipAny);
			}
			while (data == null || data.Length < 48);
		}
		catch
		{
			bThredEnd = true;
			return;
		}

		// The data is stored before the flag clears, so the coroutine never reads rcvData early.
		rcvData = data;
		threadRunning = false;
	}

	private IEnumerator WaitForRequest()
	{
		while (threadRunning)
		{
			if(bThredEnd){goWarning.SetActive(true); yield break;}	//通信異常
			yield return 0;
		}

		// 受信した時間を記録。
		rcvAppDate = Time.realtimeSinceStartup;
		
		// 日付取得
		ntpDate = new DateTime(1900, 1, 1);
		// The big-endian seconds (40-43) and fraction (44-47) are reversed for BitConverter; a
		// fraction of 0x80000000 adds about 0.5 s.
		ntpDate = ntpDate.AddSeconds(
		                    (double)System.BitConverter.ToUInt32(new byte[] {
		                        rcvData[43],
		                        rcvData[42],
		                        rcvData[41],
		                        rcvData[40]}, 0)
		                    +
		                    (double)System.BitConverter.ToUInt32(new byte[] {
		                        rcvData[47],
		                        rcvData[46],
		                        rcvData[45],
		                        rcvData[44] }, 0) / 0xFFFFFFFFL);
		ntpDate = ntpDate.ToLocalTime();
	}

	public long getNowMathTicks()
	{
		long lTickNow = Date.Ticks;
		
		// Integer division drops the sub-second ticks, leaving whole seconds since year 1.
		long result = lTickNow / TimeSpan.TicksPerSecond;
		return result;
	}
	
	public DateTime Date
	{
		get
		{
			DateTime ret;
			
			// 時刻を取得した時間から経過した時間を加算する
			ret = ntpDate.AddSeconds(Time.realtimeSinceStartup - rcvAppDate);
			
			// Year 1 means no reply was ever decoded, so ntpDate still holds its default value.
			if(ret.Year == 1){ret = System.DateTime.Now;}		//端末時計

			return ret;
		}
	}
}
