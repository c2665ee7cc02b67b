/*
 * Spins a slot as a coroutine. Every fFrameTime, each reel still moving shows a random symbol. The
 * reels stop left to right on the reward GameMng has already drawn, and after fResultWait the
 * Manager is told to show the result.
 */
using UnityEngine;
using System.Collections;

namespace SolreLix.SlotGame
{
	//=============================================================================
	// ボーナスのスロット（BonusSlot）
	// リール Reel1-3 を回し、抽選済みのごほうび（GameMng.returnGetID）の絵柄 slot_<ID> で止めて、
	// Manager に showSlotResultPre を送る
	//=============================================================================
	public class Slot : MonoBehaviour
	{
		public float fSpinTime		= 2.0f;		// 全リールが回っている時間
		public float fStopInterval	= 0.5f;		// リールが1つずつ止まる間隔
		public float fFrameTime		= 0.1f;		// 絵柄が変わる間隔
		public float fResultWait	= 1.0f;		// 止まってから結果までの時間
		int iReelNum = 3;

		public void StartSpin()
		{
			StartCoroutine(scSpin());
		}

		IEnumerator scSpin()
		{
			GameObject goManager	= GameObject.FindWithTag("Manager");
			int iGetID				= goManager.GetComponent<GameMng>().returnGetID();
			int iSymbolNum			= TextChange.Instance.getRewardTextLength() - 2;

			UISprite[] uisReel = new UISprite[iReelNum];
			for (int i = 0; i < iReelNum; i++)
			{
				uisReel[i] = transform.FindChild("Reel" + (i + 1).ToString()).gameObject.GetComponent<UISprite>();
			}

			float fTime		= 0f;
			int iStopNum	= 0;
			while (iStopNum < iReelNum)
			{
				for (int i = iStopNum; i < iReelNum; i++)
				{
					// With ints, Random.Range excludes the top value, so the symbols run from
					// slot_1 to slot_iSymbolNum.
					uisReel[i].spriteName = "slot_" + Random.Range(1, iSymbolNum + 1).ToString();
				}
				yield return new WaitForSeconds(fFrameTime);
				fTime += fFrameTime;
				// Reel k stops on the first frame where elapsed time reaches fSpinTime + k ×
				// fStopInterval. With the defaults that is near 2.0, 2.5 and 3.0 seconds.
				if (fTime >= fSpinTime + iStopNum * fStopInterval)
				{
					uisReel[iStopNum].spriteName = "slot_" + iGetID.ToString();
					iStopNum++;
				}
			}

			yield return new WaitForSeconds(fResultWait);
			goManager.SendMessage("showSlotResultPre");
		}
	}
}
