/*
 * Passes the message on to Unity's Debug.Log.
 */
using UnityEngine;

// デバッグログ
public static class DebugLogger
{
	public static void Log(string strMsg)
	{
		Debug.Log(strMsg);
	}
}
