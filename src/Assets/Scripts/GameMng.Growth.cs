/*
 * Runs the evolution step of pet characters. Feeding a character spends money and, if it has no
 * evolution target yet, picks one from the character detail table by food and background, then
 * stores the end time in PlayerPrefs. chkGrow and chkDecreaseEvoTime walk the character slots one
 * at a time by recursion, and stop at the first slot whose end time has passed. They change that
 * character's ID and rebuild its prefab, then play the flash and white-fade effect. finishLvUp
 * resumes the walk at the next slot, through whichever chain flag is set. Shared fields such as
 * sCharaNo, tmpCharaData, tmp_S_ObjChara and bEvoFlg carry state between these steps, so the order
 * of calls matters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MyLibrary;

//1.5以上使用
using Random = UnityEngine.Random;

public partial class GameMng : GamePropertyMng {

	/**孵化時間チェック用のカウンタ＋＋*/
	public void chkDecreaseEvoTime() {
		// Holds the pre-evolution ID for setLvUpEffect; it is captured before tmpCharaData.ID is
		// overwritten, so the effect can draw the old sprite. It stays 0 when no slot evolves in
		// this call.
		int iKidID = 0;	//進化前のキッズID
		//お世話のフラグが立っていない　＆＆　特殊キッズ　＆＆　通常のキッズだったら
		if (
			!PlayerPrefs.HasKey("DecreaseEvoTime" + iDecreaseEvoNo.ToString()) ||
			S_CharaData[iDecreaseEvoNo-1].ID == 26 || S_CharaData[iDecreaseEvoNo-1].ID == 27 ||
			S_CharaData[iDecreaseEvoNo-1].ID == 28 || S_CharaData[iDecreaseEvoNo-1].ID == 29)
			{
			//次のチャレンジに行って、おっつけ良い
			iDecreaseEvoNo ++;
			//もし最大値超えちゃってたら
			if (gcPP.iUserGrowMax < iDecreaseEvoNo) {
				// Past the last slot the walk wraps to slot 1 and clears bDecreaseEvoFlg, so
				// finishLvUp stops routing back into this method.
				iDecreaseEvoNo = 1;
				bDecreaseEvoFlg = false;
				return;
			}//if
			
			DebugLogger.Log("iDecreaseEvoNo :: " + iDecreaseEvoNo);
			// Recurses on the next slot. Slots without a stored time, and characters with ID 26 to
			// 29, are passed over this way.
			chkDecreaseEvoTime();
			return;
		} else {
			//現在の時刻のTicks
			long lNowTicks = gcNT.Date.Ticks;
			//現在の日時
			DateTime nowDateTime = DateTime.FromBinary(lNowTicks);
			//差分TimeSpan
			TimeSpan dif;
			//成長完了時刻
			DateTime changeTime = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("DecreaseEvoTime" + iDecreaseEvoNo.ToString())) * TimeSpan.TicksPerSecond);
			//差分TimeSpan
			dif = nowDateTime - changeTime;
			
			//現在時刻が完了時刻を過去するかどうか
			if (dif.TotalSeconds > 0 && dif.TotalHours >= 0 && gcPP.isCharaActive(iDecreaseEvoNo)) {
				// Keeps bDecreaseEvoFlg set while an evolution from this chain is running, so
				// finishLvUp calls back into this method to check the remaining slots.
				bDecreaseEvoFlg = true;
				iKidID = S_CharaData[iDecreaseEvoNo-1].ID;
				
				//キャラカード出てたら消しとけ
				if (S_CharaDetailPanel.goObj) {
					Destroy(S_CharaDetailPanel.goObj);
					S_CharaDetailPanel.goObj = null;
				}//if
				
				// The int overload of Random.Range excludes its upper bound, so the new ID is 28
				// or 29.
				int iRandGrowId = Random.Range(28, 30);

				DebugLogger.Log("grow_id :: " + iRandGrowId);
				
				bEvoFlg = true;
				gcBM.setTimeAddFlg(false);
                                //残り時間ローカルプッシュ削除
                        	gcPush.cancelLocalPush("grow" + iDecreaseEvoNo.ToString());
				//進化で孵化状態に変更

				gcPP.setGorw(1, iDecreaseEvoNo);
				// sCharaNo is shared state that setTmpCharaData and the later steps read to find
				// the slot being evolved.
				sCharaNo = iDecreaseEvoNo.ToString();
				//キャラの状態取ってくる
				setCharaData(ref S_CharaData[iDecreaseEvoNo - 1], iDecreaseEvoNo);
				//下の情報表示系
				setTmpCharaObj();
				//キャラの状態をPPから取ってくる
				setTmpCharaData(sCharaNo);
				// The drawn ID goes into both the temporary copy and the slot array, and becomes
				// the character's ID, which is then saved through setCharaID.
				tmpCharaData.growID = iRandGrowId;
				S_CharaData[iDecreaseEvoNo-1].growID = iRandGrowId;
				tmpCharaData.ID = tmpCharaData.growID;

				DebugLogger.Log("tmpCharaData.growID :: " + tmpCharaData.growID);
				gcPP.setCharaID(iDecreaseEvoNo, tmpCharaData.ID);
				//growに必要なものをflgと時間から消す


				PlayerPrefs.DeleteKey("growEndTicks_" + iDecreaseEvoNo.ToString());
				PlayerPrefs.Save();
				
				//孵化したものプレハブ作って増やす

				tmpCharaData.growingFlg = true;
				// growingFlg is set on both copies before createChara, so the prefab is built for
				// the new form.
				S_CharaData[iDecreaseEvoNo - 1].growingFlg = true;
				createChara();
				
				// createChara may replace the temporary object, so it is fetched and reloaded
				// again.
				sCharaNo = iDecreaseEvoNo.ToString();
				setTmpCharaObj();
				setTmpCharaData(sCharaNo);
				// growID is assigned again after this reload, so both copies carry the drawn value
				// that scWhiteFade later reads for the result text.
				tmpCharaData.growID = iRandGrowId;
				S_CharaData[iDecreaseEvoNo-1].growID = iRandGrowId;
				DebugLogger.Log("tmpCharaData.growID22222 :: " + tmpCharaData.growID);

				//プレハブいじり
				MyMethod.setParrent(ref tmp_S_ObjChara.goObj, ref goPanel4, Vector3.one, Vector3.zero, "Under");
				// Stops the wander tween and the character script while the character is parked on
				// goPanel4 for the effect; finishLvUp turns them back on.
				tmp_S_ObjChara.goObj.GetComponent<TweenPosition>().enabled = false;
				tmp_S_ObjChara.CharaScript.enabled = false;
				gcChara.enabled = false;

				// Deleting the key marks this slot as done; the next walk skips it at the HasKey
				// test.
				PlayerPrefs.DeleteKey("DecreaseEvoTime"+ iDecreaseEvoNo.ToString());
			}//if

		}//if

		// bEvoFlg is also set by chkGrow, so in that case this call starts the effect with iKidID
		// still 0.
		if (bEvoFlg) {
			setLvUpEffect(iKidID);
		} else {
			iDecreaseEvoNo ++;
			// Unlike the branch above, running past the last slot here only wraps the index and
			// leaves bDecreaseEvoFlg as it is.
			if (iDecreaseEvoNo <= gcPP.iUserGrowMax) {
				chkDecreaseEvoTime();
			} else {
				iDecreaseEvoNo = 1;
			}//if
		}//if
	}//chkDecreaseEvoTime

	/// <summary>
	/// strArrArg[1] is the slot number as a string. The method does nothing unless a food is
	/// currently selected.
	/// </summary>
	private void giveFood(string[] strArrArg) {

		if (!foodSelectFlg) {
			return;
		}//if

		sCharaNo = strArrArg[1];
 
		//満腹度がMAXなら終了
		if (gcPP.getManpuku(int.Parse(sCharaNo)) >= 80f) {
			// A fullness of 80 or more refuses the food. It plays a sound and shows a "food_no"
			// mark above the character, which is destroyed after 2 seconds.
			AudioManager.instance._SE_PlayVolume("no_food", AudioManager.instance.getSEVol());

			//暗黙の了解だからいいや
			setTmpCharaObj();
			
			goCharaMark = MyMethod.setInstantiate(strGameResPath + "Chara/CharaMark");
			Vector3 vPos = new Vector3(goCharaMark.transform.localPosition.x, goCharaMark.transform.localPosition.y, 0);
			MyMethod.setParrent(ref goCharaMark, ref tmp_S_ObjChara.goObjImgChara, Vector3.one, vPos, "Non");
			goCharaMark.GetComponent<UISprite>().spriteName = "food_no";
			Destroy(goCharaMark, 2f);
			// Only the field is cleared here; the delayed Destroy still removes the mark object.
			goCharaMark = null;

			return;
				} else {
			//めしくってるから満腹度時間計算
			foodEating = true;

			//--------------データ保存-------------- 
			//満腹度保存
			PlayerPrefs.SetFloat("Manpuku"+ sCharaNo, fManpukuMax);
			//満腹度減少時間保存
			setDecreaseTime();
			//満腹度減少開始時間保存
			gcPP.setCharaDecreaseTime(int.Parse(sCharaNo));
			//--------------データ保存-------------- 

			for (int i = 0; i < gcPP.iUserGrowMax; i++) {
				if (gcPP.isCharaActive(i + 1)) {
					// While a food is selected, taps on characters route somewhere else; this puts
					// each active slot's tap handler back to opening the detail panel.
					S_ObjChara[i].goObjImgChara.GetComponent<BtnMng>().strFuncName = "ctrlPopUpCharaDetail";
				}//if
			}//for
			

			//僕の配列らに追加とこ
			setCharaData();
			
			int charID = int.Parse(sCharaNo);
			
			//情報と外見反映
			setTmpCharaData(charID.ToString());

			//下の情報表示系
			setTmpCharaObj();

			// Stops the wandering coroutines and the swim animation, so the character stays still
			// and upright for the eating sequence.
			S_ObjChara[charID - 1].CharaScript.StopCoroutine("setRotateObj");
			S_ObjChara[charID - 1].CharaScript.StopCoroutine("setBackStoroke");
			

			S_ObjChara[charID - 1].goObj.GetComponent<Animation>().enabled = false;
			S_ObjChara[charID - 1].goObj.GetComponent<Animation>().Stop("BackStrokeAnimation");
			
			MyMethod.setParrent(ref S_ObjChara[charID - 1].goObj, ref goPanel2, Vector3.one, S_ObjChara[charID - 1].goObj.transform.localPosition, "Under");
			

			MyMethod.setLocalRotate(ref S_ObjChara[charID - 1].goObj, Vector3.zero);
			MyMethod.setLocalRotate(ref S_ObjChara[charID - 1].goObjImgChara, Vector3.zero);

			foodSelectFlg = false;
			
			Destroy(goFoodMsg);
			goFoodMsg = null;
			
			//食べ物作る
			goFood = MyMethod.setInstantiate(strGameResPath + "Food/Food1");
			float fFoodPosX = 0;
			// Spawns the food at x + 40 when the character is between x -35 and 40, and at x 0
			// otherwise. For example, a character at x 10 gets food at x 50, and one at x 100 gets
			// it at x 0.
			if (tmp_S_ObjChara.goObj.transform.localPosition.x >= -35 && tmp_S_ObjChara.goObj.transform.localPosition.x <= 40) {
				fFoodPosX = tmp_S_ObjChara.goObj.transform.localPosition.x + 40;
			}//if
			MyMethod.setParrent(ref goFood, ref goPanel2, Vector3.one, new Vector3(fFoodPosX, goFood.transform.localPosition.y, 0), "Under");
			uisFood = goFood.GetComponent<UISprite>();
			
			// The sprite name is built from the selected food number, for example "food2_1" when
			// sFoodNo is "2".
			uisFood.spriteName = "food" + sFoodNo + "_1";

			//猫のいる位置に食べ物うごかす
			twpFood = goFood.GetComponent<TweenPosition>();
			twpFood.to.x = fFoodPosX;
			// EventDelegate.Set replaces any earlier handler, so when the food tween ends, only
			// moveCharaToFood runs.
			EventDelegate.Set(twpFood.onFinished, moveCharaToFood);
			
			//ローカルプッシュ削除
			gcPush.cancelLocalPush("dying" + charID.ToString());

			//お世話するごとにローカルプッシュ通知登録
			gcPush.reserveDyingLocalPush(charID);
			
			//------------お金減る時------------ 
			//お金に足す　減る時はMinus
			gcPP.setPPAddMoneyPlus(iFooodPrice[int.Parse(sFoodNo) - 1] * -1);
			//お金足したから、実際の見た目も更新しよう
			updateMoneytext();

			//進化時間短縮する系
			judgeGrowing();
		}//if
	}//giveFood

	/**進化時間判定*/
	private void judgeGrowing() {
		//孵化中なら

		if (tmpCharaData.growID == 0) {
			//何件進化先があるか見る
			string[,] chkStr = new string[10,3];
			//挙げ物分割用配列
			string[] foodStr = new string[2];
			/**背景分割用配列*/
			string[] bgStr = new string[2];
			//件数見るよー
			int chkCount = 0;
			// The lookup runs in up to four passes, each only if the previous one found nothing:
			// food and background both listed and matching, then food matching with no background
			// listed, then background matching with no food listed, then neither listed. Column 3
			// must equal the character's ID minus iCharaKind in every pass.
			string tmp_strFood;
			string tmp_strBg;
			// An empty column 7 splits to a single empty string, which never equals the background
			// number. So this first pass only collects rows that list both a food and a
			// background.
			for (int i = 0; i < TextChange.Instance.sLoadCharaDetailText.GetLength(0); i++) {
				//ニャーだったら20切れるじゃん(´・ω・`)
				if (TextChange.Instance.sLoadCharaDetailText[i, 3] == (tmpCharaData.ID - iCharaKind).ToString()) {
					tmp_strFood = TextChange.Instance.sLoadCharaDetailText[i, 4];
					foodStr = tmp_strFood.Split(':');
					tmp_strBg = TextChange.Instance.sLoadCharaDetailText[i, 7];
					bgStr = tmp_strBg.Split(':');
					//挙げ物がある奴の探索ね
					if (TextChange.Instance.sLoadCharaDetailText[i, 4].Length > 0) {
						for (int j = 0; j < foodStr.Length; j++) {
							//同じ挙げ物あったらそれだけgetしてくる
							if (foodStr[j] == sFoodNo) {
								for (int k = 0; k < bgStr.Length; k++) {
									if (bgStr[k] == gcPP.getUseBg().ToString()) {
										//二次元配列のなかにまず入れとけ
										chkStr[chkCount,0] = TextChange.Instance.sLoadCharaDetailText[i, 0];
										// Each candidate stores column 0 (the target ID), column 2
										// (the lottery weight input) and column 8 (the hours to
										// evolve).
										chkStr[chkCount,1] = TextChange.Instance.sLoadCharaDetailText[i, 2];
										chkStr[chkCount,2] = TextChange.Instance.sLoadCharaDetailText[i, 8];
										//カウントup
										chkCount ++;
									}//if
								}//for
							}//if
						}//if
					}//if
				}//if
			}//for
			
			//もし挙げ物ない奴なら

			if (chkCount == 0) {
				// Second pass: rows whose food list contains the selected food and whose
				// background column is empty.
				for (int i = 0; i < TextChange.Instance.sLoadCharaDetailText.GetLength(0); i++) {
					//ニャーだったら20切れるじゃん(´・ω・`)
					if (TextChange.Instance.sLoadCharaDetailText[i, 3] == (tmpCharaData.ID - iCharaKind).ToString()) {
						//今度は背景がない状態を探す
						if (TextChange.Instance.sLoadCharaDetailText[i, 4].Length > 0) {
							tmp_strFood = TextChange.Instance.sLoadCharaDetailText[i, 4];
							foodStr = tmp_strFood.Split(':');
							tmp_strBg = TextChange.Instance.sLoadCharaDetailText[i, 7];
							bgStr = tmp_strBg.Split(':');
							for (int j = 0; j < foodStr.Length; j++) {
								//背景がないやつがあったらそれだけgetしてくる
								if (foodStr[j] == sFoodNo && TextChange.Instance.sLoadCharaDetailText[i, 7].Length == 0) {
									//二次元配列のなかにまず入れとけ
									chkStr[chkCount,0] = TextChange.Instance.sLoadCharaDetailText[i, 0];
									chkStr[chkCount,1] = TextChange.Instance.sLoadCharaDetailText[i, 2];
									chkStr[chkCount,2] = TextChange.Instance.sLoadCharaDetailText[i, 8];
									//カウントup
									chkCount ++;
								}//if
							}//for
						}//if
					}//if
				}//for
			}//if
			
			if (chkCount == 0) {
				// Third pass: rows whose background list contains the current background and whose
				// food column is empty.
				for (int i = 0; i < TextChange.Instance.sLoadCharaDetailText.GetLength(0); i++) {
					//ニャーだったら20切れるじゃん(´・ω・`)
					if (TextChange.Instance.sLoadCharaDetailText[i, 3] == (tmpCharaData.ID - iCharaKind).ToString()) {
						//今度は挙げ物がない状態を探す
						if (TextChange.Instance.sLoadCharaDetailText[i, 7].Length > 0) {
							tmp_strFood = TextChange.Instance.sLoadCharaDetailText[i, 4];
							foodStr = tmp_strFood.Split(':');
							tmp_strBg = TextChange.Instance.sLoadCharaDetailText[i, 7];
							bgStr = tmp_strBg.Split(':');
							for (int j = 0; j < bgStr.Length; j++) {
								//挙げ物がないやつがあったらそれだけgetしてくる
								if (bgStr[j] == gcPP.getUseBg().ToString() && TextChange.Instance.sLoadCharaDetailText[i, 4].Length == 0) {
									//二次元配列のなかにまず入れとけ
									chkStr[chkCount,0] = TextChange.Instance.sLoadCharaDetailText[i, 0];
									chkStr[chkCount,1] = TextChange.Instance.sLoadCharaDetailText[i, 2];
									chkStr[chkCount,2] = TextChange.Instance.sLoadCharaDetailText[i, 8];
									//カウントup
									chkCount ++;
								}//if
							}//for
						}//if
					}//if
				}//for
			}//if

			//それでもなかったら
			if (chkCount == 0) {
				// Last pass: the generic rows that list neither food nor background.
				for (int i = 0; i < TextChange.Instance.sLoadCharaDetailText.GetLength(0); i++) {
					//ニャだったら
					if (TextChange.Instance.sLoadCharaDetailText[i, 3] == (tmpCharaData.ID - iCharaKind).ToString() && TextChange.Instance.sLoadCharaDetailText[i, 4].Length == 0 && TextChange.Instance.sLoadCharaDetailText[i, 7].Length == 0) {
						chkStr[chkCount,0] = TextChange.Instance.sLoadCharaDetailText[i, 0];
						chkStr[chkCount,1] = TextChange.Instance.sLoadCharaDetailText[i, 2];
						chkStr[chkCount,2] = TextChange.Instance.sLoadCharaDetailText[i, 8];
						chkCount ++;
					}//if
				}//for
			}//if

			long lGrowHours = 0;
			
			/**抽選用配列*/
			if (chkCount > 1) {
				// Each candidate gets 6 minus its column 2 value as tickets. For example, values 1
				// and 3 give 5 and 3 tickets, so the first is drawn with probability 5/8.
				string[] strLotteryArr = new string[100];
				int iLotteryCount = 0;
				for (int i = 0; i < chkCount; i++) {
					for (int j = 0; j < 6 - int.Parse(chkStr[i,1]); j++) {
						strLotteryArr[iLotteryCount] = chkStr[i,0];
						iLotteryCount ++;                                            }//for
				}//for
				
				//今回のやつ
				int iGrowID = int.Parse(strLotteryArr[UnityEngine.Random.Range(0, iLotteryCount)]);
				tmpCharaData.growID = iGrowID;
				//ちょっと進化時間の変動
				
				for (int i = 0; i < chkCount; i++) {
					if (iGrowID == int.Parse(chkStr[i,0])) {
						// Uses the hours of the first candidate whose ID matches the drawn one.
						lGrowHours = long.Parse(chkStr[i,2]);
						break;
					}//if
				}//for
			} else {
				//今回のやつ
				tmpCharaData.growID = int.Parse(chkStr[0,0]);
				//ちょっと進化時間の変動
				lGrowHours = long.Parse(chkStr[0,2]);
			}//if
			
			//最短進化装備なら指定していい
			if (gcPP.isEvoShort()) {
				// Integer division: 5 hours becomes 2, and 1 hour becomes 0.
				lGrowHours = lGrowHours / 2;
			}//if
			
			PlayerPrefs.SetInt("GrowID_" + sCharaNo, tmpCharaData.growID);
			// The stored end value is read back in chkGrow multiplied by TimeSpan.TicksPerSecond,
			// so it counts seconds. 3600 is seconds per hour; for example, 6 hours adds 21600.
			long endTicks = gcNT.getNowMathTicks() + 3600 * lGrowHours;
			//growする時のゲーム終了したらわかるように初期値入れちゃろー
			PlayerPrefs.SetString("growEndTicks_" + sCharaNo, endTicks.ToString());
			
			// Saves the new growID into the character arrays before the grow notification is
			// booked.
			setCharaData();
			
			//進化時間ローカルプッシュをいつ通知をくらわすか予約し始めるメソッド
			gcPush.reserveGrowLocalPush(int.Parse(sCharaNo));
		}//if
	}//judgeGrowing

	/**孵化時間チェック用のカウンタ＋＋*/
	public void chkGrow(int iCharaNo) {
		// Ends the walk past the last slot, or while any blocking state is active: an evolution in
		// progress, food selection, the food panel, login bonus, the menu or fishing.
		if (iCharaNo > iCharaNum || 
		    bEvoFlg || 
		    foodSelectFlg || 
		    S_FoodPanel.goObj ||
		    bLoginBonusFlg || 
		    goMenu || 
		    bFishing) {
			return;
		}//if

		// Runs the fullness-decrease check on every step of the walk.
		chkDecreaseTime();
		if (PlayerPrefs.HasKey("growEndTicks_" + iCharaNo.ToString())) {
			//growしてくキャラチェック
			//成長完了時刻
			DateTime changeTime = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("growEndTicks_" + iCharaNo.ToString())) * TimeSpan.TicksPerSecond);
			//現在の日時
			DateTime nowDateTime = gcNT.Date;
			//差分
			TimeSpan dif;
			//差分TimeSpan
			dif = nowDateTime - changeTime;
			
			//現在時刻が完了時刻を過去するかどうか
			if (dif.TotalSeconds > 0 && (int)dif.TotalHours >= 0 && dif.Minutes >= 0) {
				//キャラカード出てたら消しとけ
				if (S_CharaDetailPanel.goObj) {
					Destroy(S_CharaDetailPanel.goObj);
					S_CharaDetailPanel.goObj = null;
				}//if
				
				// Setting bEvoFlg stops the recursion below. The walk resumes from finishLvUp once
				// the effect is closed.
				bEvoFlg = true;
				//残り時間ローカルプッシュ削除
				gcPush.cancelLocalPush("grow" + iCharaNo.ToString());
				gcBM.setTimeAddFlg(false);
				//進化で孵化状態に変更
				gcPP.setGorw(1, iCharaNo);
				sCharaNo = iCharaNo.ToString();
				//キャラの状態取ってくる
				setCharaData(ref S_CharaData[iCharaNo - 1], iCharaNo);
				//下の情報表示系
				setTmpCharaObj();
				//キャラの状態をPPから取ってくる
				setTmpCharaData(sCharaNo);
				// The effect is started before the ID changes, so it receives the pre-evolution ID
				// for its sprite.
				setLvUpEffect(tmpCharaData.ID);
				tmpCharaData.ID = tmpCharaData.growID;

				gcPP.setCharaID(iCharaNo, tmpCharaData.ID);
				//growに必要なものをflgと時間から消す

				PlayerPrefs.DeleteKey("growEndTicks_" + iCharaNo.ToString());
				// Saves at once, so the removed end time cannot trigger this evolution again after
				// a restart.
				PlayerPrefs.Save();
				
				//孵化したものプレハブ作って増やす
				tmpCharaData.growingFlg = true;
				S_CharaData[iCharaNo - 1].growingFlg = true;
				createChara();

				sCharaNo = iCharaNo.ToString();
				setTmpCharaObj();
				setTmpCharaData(sCharaNo);

				//プレハブいじり
				MyMethod.setParrent(ref tmp_S_ObjChara.goObj, ref goPanel4, Vector3.one, Vector3.zero, "Under");
				tmp_S_ObjChara.goObj.GetComponent<TweenPosition>().enabled = false;
				tmp_S_ObjChara.CharaScript.enabled = false;
				gcChara.enabled = false;
				
			}//if
		}//if

		// With no evolution started, checks the next slot. Recursion ends at the guard once the
		// index passes iCharaNum.
		if (!bEvoFlg) {
			iCharaNo ++;
			chkGrow(iCharaNo);
		}//if
		
	}//chkGrow

	/// <summary>
	/// 進化演出を開始する
	/// </summary>
	/// <param name="iBrforeID">進化前のID番号</param>
	public void setLvUpEffect(int iBrforeID) {
		//ネイティブ広告非表示にする
		AdsManager.instance.NendAdNative_View(false);

		//進化前キッズ画像作成
		goLvUpEvoChara = MyMethod.setInstantiate (strGameResPath + "Chara/LvUpEvoChara");
		// The old-form sprite goes on goPanel4 with the evolving character. The half-transparent
		// black overlay goes on goPanel3 behind them.
		MyMethod.setParrent(ref goLvUpEvoChara, ref goPanel4, Vector3.one, Vector3.zero, "Under");
		// Sprite names use the ID minus iCharaKind. For example, an offset of 3 gives
		// "charaKid_03_1" and the animation prefix "charaKid_03".
		goLvUpEvoChara.transform.FindChild("ImgChara").GetComponent<UISprite>().spriteName = "charaKid_0" + (iBrforeID - iCharaKind).ToString() + "_1";
		goLvUpEvoChara.transform.FindChild("ImgChara").gameObject.GetComponent<UISpriteAnimation>().namePrefix = "charaKid_0" + (iBrforeID - iCharaKind).ToString();

		//黒背景作成
		goCommonBlack = MyMethod.setInstantiate(strCommonResPath + "CommonBlack");
		MyMethod.setParrent(ref goCommonBlack, ref goPanel3, Vector3.one, Vector3.zero, "Under");
		goCommonBlack.GetComponent<UISprite>().alpha = 0.5f;
		goCommonBlack.GetComponent<UISprite>().depth = 1;

		//演出コルーチン呼ぶよ
		StartCoroutine("scLvUpEffect");
	}//setLvUpEffect()
	
	/// <summary>
	/// 進化演出用
	/// </summary>
	/// <returns>The l v up effect.</returns>
	private IEnumerator scLvUpEffect() {
		// Timeline: 1 second of lead-in, BGM stopped and unused assets released, then alternating
		// flashes. Three slow 0.4 second gaps are followed by 0.1 second gaps. scWhiteFade starts
		// 1.6 seconds after the first flash.
		yield return new WaitForSeconds(1f);
		float fFlashSlowTime = 0.4f;
		float fFlashFastTime = 0.1f;
		
		//bgmストップ
		AudioManager.instance._BGM_StopALL(false);
		//あー、bgm消しといて
		AudioManager.instance._BGM_Destroy();
		//あーメモリ消す奴ね
		Resources.UnloadUnusedAssets();
		
		// Short pause after unloading before the first flash and sound.
		yield return new WaitForSeconds(0.11f);
		
		//進化前のキャラ点滅
		setOneShot("illusion2");
		// Type 2 shows the old-form sprite; type 1 shows the new character image.
		setlvUpCharaFlash(2);
		yield return new WaitForSeconds(fFlashSlowTime);
		setlvUpCharaFlash(1);
		yield return new WaitForSeconds(fFlashSlowTime);
		setlvUpCharaFlash(2);
		yield return new WaitForSeconds(fFlashSlowTime);
		setlvUpCharaFlash(1);
		yield return new WaitForSeconds(fFlashFastTime);
		
		setlvUpCharaFlash(2);
		yield return new WaitForSeconds(fFlashFastTime);
		setlvUpCharaFlash(1);
		yield return new WaitForSeconds(fFlashFastTime);
		setlvUpCharaFlash(2);
		yield return new WaitForSeconds(fFlashFastTime);
		setlvUpCharaFlash(1);
		// Started by name so it runs alongside the remaining fast flashes. Its own 1.2 second wait
		// makes the white overlay appear after the flashing has ended.
		StartCoroutine("scWhiteFade");
		yield return new WaitForSeconds(fFlashFastTime);
		setlvUpCharaFlash(2);
		yield return new WaitForSeconds(fFlashFastTime);
		setlvUpCharaFlash(1);
		yield return new WaitForSeconds(fFlashFastTime);
		setlvUpCharaFlash(2);
		yield return new WaitForSeconds(fFlashFastTime);
		setlvUpCharaFlash(1);
	}//scLvUpEffect

	/// <summary>
	/// 引数のタイプごとにレベルアップの演出してね
	/// </summary>
	/// <param name="iType">1 = on / 2 = off</param>
	public void setlvUpCharaFlash(int iType) {
		// Only 1 shows the new form; every other value shows the old form.
		if (iType == 1) {
			tmp_S_ObjChara.goObjImgChara.SetActive(true);
			goLvUpEvoChara.SetActive(false);
		} else {
			tmp_S_ObjChara.goObjImgChara.SetActive(false);
			goLvUpEvoChara.SetActive(true);
		}
	}//setlvUpCharaFlash

	/// <summary>
	/// 進化前白飛び
	/// </summary>
	/// <returns>The white fade.</returns>
	private IEnumerator scWhiteFade() {
		// The first white overlay goes on goPanel2. Half a second later its alpha tween is
		// enabled.
		yield return new WaitForSeconds(1.2f);
		goLvUpBeforeWhite = MyMethod.setInstantiate(strGameResPath + "LvUpBeforeWhiteFade");
		MyMethod.setParrent(ref goLvUpBeforeWhite, ref goPanel2, Vector3.one, Vector3.zero, "None");
		yield return new WaitForSeconds(0.5f);
		//勝手に白飛びちゃう

		goLvUpBeforeWhite.GetComponent<TweenAlpha>().enabled = true;
		yield return new WaitForSeconds(1.1f);
		//ここで演出終わり
		StopCoroutine("scLvUpEffect");
		//演出終わらせるよ
		
        Destroy(goLvUpEvoChara);
        // Once the screen is white, the old-form sprite is removed and the new form stays visible.
        goLvUpEvoChara = null;
		tmp_S_ObjChara.goObjImgChara.SetActive(true);

		//進化後白飛び作成(悲しいな・・・)
		goLvUpBeforeWhite2 = MyMethod.setInstantiate(strGameResPath + "LvUpBeforeWhiteFade");
		MyMethod.setParrent(ref goLvUpBeforeWhite2, ref goPanel4, Vector3.one, Vector3.zero, "None");
		// The second overlay starts fully white on goPanel4 and fades out. ResetToBeginning puts
		// it at the from value before Play.
		goLvUpBeforeWhite2.GetComponent<TweenAlpha>().from = 1.0f;
		goLvUpBeforeWhite2.GetComponent<TweenAlpha>().to = 0f;
		goLvUpBeforeWhite2.GetComponent<TweenAlpha>().ResetToBeginning();
		goLvUpBeforeWhite2.GetComponent<UISprite>().color = new Color32(255, 255, 255, 255);
		goPanel4.SetActive(true);
		yield return new WaitForSeconds(0.2f);
		goPanel3.SetActive(true);

		Destroy(goLvUpBeforeWhite);
		goLvUpBeforeWhite = null;
		//進化後の画像載せる(悲しい?)
		tmp_S_ObjChara.uisObjImgChara.depth = 10;
		tmp_S_ObjChara.uisObjImgMouth.depth = 11;
		// Enlarges the character to 230x150 above the overlays. finishLvUp restores the size for
		// the final ID.
		tmp_S_ObjChara.uisObjImgChara.width = 230;
		tmp_S_ObjChara.uisObjImgChara.height = 150;
		tmp_S_ObjChara.uisObjImgMouth.width = 230;
		tmp_S_ObjChara.uisObjImgMouth.height = 150;

		MyMethod.setParrent(ref tmp_S_ObjChara.goObj, ref goPanel4, Vector3.one, new Vector3(0,54.4f,0), "Under");
		// Turning the object off and on again re-runs its OnDisable and OnEnable after the
		// reparent.
		tmp_S_ObjChara.goObj.SetActive(false);
		tmp_S_ObjChara.goObj.SetActive(true);
		
		Destroy(goCommonBlack);
		goCommonBlack = null;
		//キラキラ音出す(悲しくないよ)
		setOneShot("illusion");

		//リザルトろーど
		goLvUpResult = MyMethod.setInstantiate(strGameResPath + "LvUpResult");
		MyMethod.setParrent(ref goLvUpResult, ref goPanel4, Vector3.one, Vector3.zero, "Under");
		DebugLogger.Log("tmpCharaData.growID :::: " + tmpCharaData.growID);
		DebugLogger.Log("tmpCharaData.Name :::: " + tmpCharaData.Name);
		// The result text uses the detail row growID - 1, so growID is treated as 1-based here.
		goLvUpResult.transform.FindChild("Mongon").gameObject.GetComponent<UILabel>().text = TextChange.Instance.getCharaDetail(tmpCharaData.growID - 1, 1);

		//ツイートどうする?ボタン有効化
		if (!gcPP.chkTweetDate()) {
			// The SNS button collider is set only when chkTweetDate returns false.
			GameObject goTarget = GameObject.FindWithTag("BtnSNS");
			setSNSBtnCollider(goTarget);
			goTarget = null;
		}//if

		//白飛びのフェードアウト
		goLvUpBeforeWhite2.GetComponent<TweenAlpha>().Play();
		yield return new WaitForSeconds(2.5f);
		// After the fade-out, normal BGM restarts and goAllNoneActive is hidden. The result stays
		// up until finishLvUp runs.
		setBgm(getNomarlBGMName());
		//全部消すよ
		
		goAllNoneActive.SetActive(false);
		Resources.UnloadUnusedAssets();
	}//scWhiteFade()

	/// <summary>
	/// 終わった時呼ばれるね
	/// </summary>
	private void finishLvUp() {
		// Tears down the result and the second white overlay, and turns gcChara back on after the
		// effect.
		Destroy(goLvUpResult);
		goLvUpResult = null;
		
		Destroy(goLvUpBeforeWhite2);
		goLvUpBeforeWhite2 = null;
		
		gcChara.enabled = true;

		tmp_S_ObjChara.uisObjImgChara.depth = 5;
		tmp_S_ObjChara.uisObjImgMouth.depth = 6;
		//キッズだったらちっさくしとけ(無理やり)
		if (tmpCharaData.ID == 9) {
			tmp_S_ObjChara.uisObjImgChara.width = 170;
			tmp_S_ObjChara.uisObjImgChara.height = 110;
			tmp_S_ObjChara.uisObjImgMouth.width = 170;
			tmp_S_ObjChara.uisObjImgMouth.height = 110;
		} else if (tmpCharaData.ID == 20) {
			tmp_S_ObjChara.uisObjImgChara.width = 330;
			tmp_S_ObjChara.uisObjImgChara.height = 214;
		} else if (tmpCharaData.ID == 24){
			tmp_S_ObjChara.uisObjImgChara.width = 470;
			tmp_S_ObjChara.uisObjImgChara.height = 304;
			tmp_S_ObjChara.uisObjImgMouth.width = 470;
			tmp_S_ObjChara.uisObjImgMouth.height = 304;
		} else {
			tmp_S_ObjChara.uisObjImgChara.width = 230;
			tmp_S_ObjChara.uisObjImgChara.height = 150;
			tmp_S_ObjChara.uisObjImgMouth.width = 230;
			tmp_S_ObjChara.uisObjImgMouth.height = 150;
		}//if
		
		MyMethod.setParrent(ref tmp_S_ObjChara.goObj, ref goPanel2, Vector3.one, Vector3.zero, "Under");
		tmp_S_ObjChara.goObj.SetActive(false);
		tmp_S_ObjChara.goObj.SetActive(true);
		tmp_S_ObjChara.CharaScript.enabled = true;
		// Restarts the wander tween from its start after returning the character to goPanel2.
		tmp_S_ObjChara.twpObj.ResetToBeginning();
		tmp_S_ObjChara.twpObj.enabled = true;
		
		// Cleared before the chain continues, since chkGrow returns at once while bEvoFlg is set.
		bEvoFlg = false;
		//おしっこの奴の場合は
		if (bDirtyEvoFlg) {
			// Chain order: the dirty-evolution chain first, then the decrease chain, then the
			// normal chkGrow walk.
			chkDirtyEvoTime();
		//永遠の孵化の場合
		} else if(bDecreaseEvoFlg) {
			chkDecreaseEvoTime();
		} else {
			//次のチャレンジに行って、おっつけ良い
			chkNo ++;
			DebugLogger.Log("iCharaNum :: " + iCharaNum);
			DebugLogger.Log("chkNo :: " + chkNo);
			// Once every grow slot has been checked, it resets to slot 1, re-enables time adding,
			// shows the native ad and offers the login bonus.
			if (chkNo <= gcPP.getGrowNum()) {
				chkGrow(chkNo);
			} else {
				chkNo = 1;
				gcBM.setTimeAddFlg(true);
				//ログインボーナスフレーズ　ネイティブ広告表示する
				AdsManager.instance.NendAdNative_View(true);
				GetComponent<LoginBonusManager>().chkLoginBonusPlay();
			}//if
		}//if
	}//finishLvUp

	/// <summary>
	/// 食べ物をキャラのいる場所に近づける
	/// </summary>
	public void moveCharaToFood() {
		setTmpCharaObj();
		float fAngle = 0;
		//向き決め
		//左向き
		if (tmp_S_ObjChara.goObj.transform.localPosition.x < -35) {
			// A character left of -35 faces the default way and moves to x -35. One right of 40 is
			// mirrored through y -180 and moves to x 40. Otherwise it keeps its x. The target y is
			// always 350.
			MyMethod.setLocalRotate(ref tmp_S_ObjChara.goObjImgChara, new Vector3(0, 0, fAngle));
			bMinus = false;
			tmp_S_ObjChara.twpObj.to = new Vector3(-35, 350, 0);
			//右向き
		}else if(tmp_S_ObjChara.goObj.transform.localPosition.x > 40) {
			MyMethod.setLocalRotate(ref tmp_S_ObjChara.goObjImgChara, new Vector3(0, -180, fAngle));
			bMinus = true;
			tmp_S_ObjChara.twpObj.to = new Vector3(40, 350, 0);
		} else {
			MyMethod.setLocalRotate(ref tmp_S_ObjChara.goObjImgChara, new Vector3(0, 0, 0));
			bMinus = false;
			tmp_S_ObjChara.twpObj.to = new Vector3(tmp_S_ObjChara.goObj.transform.localPosition.x, 350, 0);
		}//if
		
		//唐突に追いかけ始めた
		tmp_S_ObjChara.twpObj.enabled = false;
		// Starting from the current position, then resetting, makes the 0.7 second tween run from
		// where the character stands.
		tmp_S_ObjChara.twpObj.from = tmp_S_ObjChara.twpObj.transform.localPosition;
		tmp_S_ObjChara.twpObj.duration = 0.7f;
		tmp_S_ObjChara.twpObj.enabled = true;
		tmp_S_ObjChara.twpObj.ResetToBeginning();
		
		//到着したら食べる
		EventDelegate.Set(tmp_S_ObjChara.twpObj.onFinished, foodEat);
	}//moveCharaToFood

	
	/// <summary>
	/// ごはん食べるね
	/// </summary>
	public void foodEat() {
		// Tilts the image 15 degrees around z and keeps the facing chosen in moveCharaToFood
		// through bMinus.
		if (bMinus) {
			MyMethod.setLocalRotate(ref tmp_S_ObjChara.goObjImgChara, new Vector3(0, -180, 15));
		} else {
			MyMethod.setLocalRotate(ref tmp_S_ObjChara.goObjImgChara, new Vector3(0, 0, 15));
		}//if
		
		// Started by name, like the other coroutines in this class.
		StartCoroutine("scFoodEat");
	}//foodEat
}//class GameMng
