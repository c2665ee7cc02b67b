/*
 * Static helpers for loading and instancing prefabs from Resources, placing objects under a
 * parent, and timing a TweenPosition by distance. Also holds the enums that name values saved in
 * PlayerPrefs.
 */
using UnityEngine;

namespace MyLibrary
{
	//=============================================================================
	// ゲーム共通の処理
	//=============================================================================
	public class MyMethod
	{
		// Resources からプレハブを読み込んで生成する
		public static GameObject setInstantiate(string strPath)
		{
			// A missing resource loads as null, and Unity's Instantiate throws on null.
			return (GameObject)Object.Instantiate(Resources.Load(strPath));
		}

		// 親子設定（スケール・ローカル座標も設定）
		// strMode は置き場所のメモ（Under/Middle/None）で、どれも同じく親の下に置く
		public static void setParrent(ref GameObject goObj, ref GameObject goParrent, Vector3 v3Scale, Vector3 v3LocalPos, string strMode)
		{
			// Assigning transform.parent keeps the world transform, so the scale and position are
			// set locally afterwards.
			goObj.transform.parent			= goParrent.transform;
			goObj.transform.localScale		= v3Scale;
			goObj.transform.localPosition	= v3LocalPos;
		}

		public static void setLocalRotate(ref GameObject goObj, Vector3 v3Euler)
		{
			goObj.transform.localRotation	= Quaternion.Euler(v3Euler.x, v3Euler.y, v3Euler.z);
		}

		public static void setLocalPosition(ref GameObject goObj, Vector3 v3LocalPos)
		{
			goObj.transform.localPosition	= v3LocalPos;
		}

		// TweenPositionの時間 = 移動距離 x 速度（1あたりの秒数）
		public static float getTwpDurationTime(float fFromX, float fToX, float fFromY, float fToY, float fSpeed)
		{
			float fX = fToX - fFromX;
			float fY = fToY - fFromY;
			// From (0, 0) to (3, 4) at speed 0.5, the distance is 5, giving 2.5 seconds.
			return Mathf.Sqrt(fX * fX + fY * fY) * fSpeed;
		}
	}

	// PlayerPrefs に保存する値
	public static class PP_KEY
	{
		public enum OPENING_STATE { FINISH = 1 }		// "Opening"
		public enum GROW { CHILD = 0 }					// "growingFlg_N"
	}

	public enum CHECK { OFF = 0, ON = 1 }
}
