/*
 * Drives the pop-up and scene flows of the main game object: the pet detail panel, settings, the
 * ending sequence, the data-reset window, screen fades, the bonus character with its slot and
 * video reward, and the bubble effects on background taps. Most flows build a prefab with
 * MyMethod.setInstantiate, attach it under one of the five shared panel objects, keep the
 * reference in a field or panel struct, and later destroy it and clear that field or struct.
 * Timing is handled with Invoke, CancelInvoke and coroutines, which often wait about half a fade
 * so content swaps happen mid-fade. The clock-add flag on gcBM is turned off while a pop-up or
 * bonus is open and turned back on when it closes.
 */
using System;
using UnityEngine;
using System.Collections;
using MyLibrary;
using System.Collections.Generic;

public partial class GameMng : GamePropertyMng
{
	//ペットボタン
	public void ctrlPopUpCharaDetail(string[] strArrArg)
	{
		
		// While the tutorial is unfinished, only steps 2 and 3 get past this guard; once the
		// tutorial is finished, every call does.
		if ((!gcPP.isTutorailEnd () && gcPP.iTutorialStep < 2) || (!gcPP.isTutorailEnd () && gcPP.iTutorialStep > 3)) {
			
			return;
		}
		
		
		bool bFlg = false;	//true : 詳細ペットなし、false : 詳細ペットあり
		// An argument of "0" closes the panel and shows the native ad; any other value opens the
		// panel for the character number in strArrArg[1] and hides the ad.
		if (strArrArg [0] == "0") {
			bFlg = false;
			AdsManager.instance.NendAdNative_View(true);
		} else {
			bFlg = true;
			AdsManager.instance.NendAdNative_View(false);
		}
		
		if (bFlg) {
			
			// Opening is refused while another detail panel, feeding, evolution, farewell, help,
			// shop, option or book window is active, so only one such overlay exists at a time.
			if (S_CharaDetailPanel.goObj || foodEating || bEvoFlg || bGoodByeFlg || S_Help.goObj || goShopMain || goOption || goBookList) {
				return;
			}
			
			//キャラデータの書き込み
			setCharaData ();
			
			//エサやりメモリ上昇フラグ
			gcBM.setTimeAddFlg (false);
			
			// The number arrives as a 1-based string. For example, "3" becomes array index 2 for
			// S_CharaData.
			sCharaNo = strArrArg [1];
			
			setTmpCharaData (sCharaNo);
			
			setTmpCharaObj ();
			
			//配列用キャラ番号取得
			iDetailCharaNo = int.Parse (sCharaNo) - 1;
			
			//PatePanel1作成;
			S_CharaDetailPanel.goObj = MyMethod.setInstantiate(strGameResPath + "Chara/CharaDetail");
			// The panel goes under goPanel5 in the aquarium view and under goPanel4 otherwise.
			if (!bAquarium) {
				
				MyMethod.setParrent(ref S_CharaDetailPanel.goObj, ref goPanel4, new Vector3(1f, 1f, 1f), new Vector3(0f, 0f, 0f), "Under");
			} else {
				MyMethod.setParrent(ref S_CharaDetailPanel.goObj, ref goPanel5, new Vector3(1f, 1f, 1f), new Vector3(0f, 0f, 0f), "Under");
			}
			
			//種類、レアリティオブジェクト取得
			S_CharaDetailPanel.uilKind = S_CharaDetailPanel.goObj.transform.FindChild ("Kind").gameObject.GetComponent <UILabel> ();
			S_CharaDetailPanel.uisRare = S_CharaDetailPanel.goObj.transform.FindChild ("Rare").gameObject.GetComponent <UISprite> ();
			
			//成長したかどうか
			if (S_CharaData [iDetailCharaNo].growingFlg) {
				//キャラ1オブジェクト取得
				S_CharaDetailPanel.goCharaimgEvo = S_CharaDetailPanel.goObj.transform.FindChild ("CharaImgEvo").gameObject;
				// The adult sprite is "chara_" plus the two-digit ID plus "_1". For example, ID 7
				// gives "chara_07_1", and its animation prefix becomes "chara_07_".
				S_CharaDetailPanel.uisCharaimgEvo = S_CharaDetailPanel.goCharaimgEvo.GetComponent <UISprite> ();
				//キャラ1オブジェクト取得
				S_CharaDetailPanel.uisCharaimgEvo.spriteName = "chara_" + S_CharaData [iDetailCharaNo].ID.ToString("00") + "_1";
				
				UISprite uisMouth = S_CharaDetailPanel.goCharaimgEvo.transform.FindChild ("CharaImgMouth").gameObject.GetComponent <UISprite> ();
				UISpriteAnimation uisaMouth = S_CharaDetailPanel.goCharaimgEvo.transform.FindChild ("CharaImgMouth").gameObject.GetComponent <UISpriteAnimation> ();
				S_CharaDetailPanel.goCharaimgEvo.GetComponent <UISpriteAnimation> ().namePrefix = "chara_" + tmpCharaData.ID.ToString("00") + "_";
				// IDs 9, 23 and 24 get their own mouth sprite sets. ID 20 has no mouth, so its
				// mouth object is hidden. Every other ID uses the "chara_o1" set.
				switch (S_CharaData [iDetailCharaNo].ID) {
					case 9:
						uisMouth.spriteName = "chara_o2_1";
						uisaMouth.namePrefix = "chara_o2";
						break;
					case 20:
						uisMouth.spriteName = "";
						uisaMouth.namePrefix = "";
						S_CharaDetailPanel.goCharaimgEvo.transform.FindChild ("CharaImgMouth").gameObject.SetActive (false);
						break;
					case 23:
						uisMouth.spriteName = "chara_o3_1";
						uisaMouth.namePrefix = "chara_o3";
						break;
					case 24:
						uisMouth.spriteName = "chara_o4_1";
						uisaMouth.namePrefix = "chara_o4";
						break;
					default:
						uisMouth.spriteName = "chara_o1_1";
						uisaMouth.namePrefix = "chara_o1";
						break;
				}

				// The status label is set to the fixed text "大人" only in this branch; the child
				// branch leaves the prefab's text as it is.
				S_CharaDetailPanel.goObj.transform.FindChild("Status").gameObject.GetComponent <UILabel> ().text = "大人";
				
				//名前のテキスト読込、書込
				S_CharaDetailPanel.uilKind.text = TextChange.Instance.getCharaDetail (S_CharaData [iDetailCharaNo].ID - 1, 1);
				//レア度表示
				S_CharaDetailPanel.uisRare.spriteName = "window_rare" + TextChange.Instance.getCharaDetail (S_CharaData [iDetailCharaNo].ID - 1, 2);
				
				// Whichever image suits the growth state is activated and the other is fetched and
				// deactivated. Both references end up stored, so later code such as tapCharaDetail
				// can use either one.
				S_CharaDetailPanel.goCharaimgEvo.SetActive (true);
				
				S_CharaDetailPanel.goCharaimgKid = S_CharaDetailPanel.goObj.transform.FindChild ("CharaImgKid").gameObject;
				S_CharaDetailPanel.goCharaimgKid.SetActive (false);
				
			} else {
				//キャラ1オブジェクト取得
				S_CharaDetailPanel.goCharaimgKid = S_CharaDetailPanel.goObj.transform.FindChild ("CharaImgKid").gameObject;
				S_CharaDetailPanel.uisCharaimgKid = S_CharaDetailPanel.goCharaimgKid.GetComponent <UISprite> ();
				//キャラ1オブジェクト取得
				S_CharaDetailPanel.uisCharaimgKid.spriteName = "charaKid_" + (S_CharaData [iDetailCharaNo].ID - iCharaKind).ToString("00") + "_1";
				S_CharaDetailPanel.goCharaimgKid.GetComponent <UISpriteAnimation> ().namePrefix = "charaKid_" + (tmpCharaData.ID - iCharaKind).ToString("00") + "_";
				
				
				//名前のテキスト読込、書込
				S_CharaDetailPanel.uilKind.text = TextChange.Instance.getCharaDetail (S_CharaData [iDetailCharaNo].ID - 1, 1);
				//レア度表示
				S_CharaDetailPanel.uisRare.spriteName = "window_rare" + 1;
				
				S_CharaDetailPanel.goCharaimgKid.SetActive (true);
				
				S_CharaDetailPanel.goCharaimgEvo = S_CharaDetailPanel.goObj.transform.FindChild ("CharaImgEvo").gameObject;
				S_CharaDetailPanel.goCharaimgEvo.SetActive (false);
				
			} 
			
			
			//ゲージオブジェクト取得・書込
			S_CharaDetailPanel.uisGuage2 = S_CharaDetailPanel.goObj.transform.FindChild ("Guage/Guage2").gameObject.GetComponent <UISprite> ();
			// The fill is fManpuku divided by fManpukuMax. For example, with a max of 100 and
			// fManpuku 40, the fill is 1 - 60/100 = 0.4. Values at or above the max are capped at
			// a full gauge.
			if (fManpukuMax > S_CharaData [iDetailCharaNo].fManpuku) {
				S_CharaDetailPanel.uisGuage2.fillAmount = 1 - ((fManpukuMax - S_CharaData [iDetailCharaNo].fManpuku) / fManpukuMax);
			} else {
				S_CharaDetailPanel.uisGuage2.fillAmount = 1;
			}
			
			//お腹オブジェクト取得、空腹状態ならお腹を鳴らす
			if (S_CharaData [iDetailCharaNo].fManpuku <= 80) {
				S_CharaDetailPanel.uisOnaka = S_CharaDetailPanel.goObj.transform.FindChild ("Onaka").gameObject.GetComponent <UISprite> ();
				S_CharaDetailPanel.uisOnaka.spriteName = "status_onaka1";
			}
			
			
			
			S_CharaDetailPanel.uilName = S_CharaDetailPanel.goObj.transform.FindChild ("Name").gameObject.GetComponent <UILabel> ();
			S_CharaDetailPanel.uilName.text = S_CharaData [iDetailCharaNo].Name;
			
			//生活時間カウント開始
			calcCharaTime ();
			
			// During the tutorial the tutorial arrow is removed. The use button becomes an OK
			// button, the close mark is hidden, and the panel's own button function name is
			// cleared.
			if (!gcPP.isTutorailEnd ()) {
				Destroy(goTutoArrow);
				goTutoArrow = null;
				
				S_CharaDetailPanel.goObj.transform.FindChild("Use").gameObject.GetComponent <UISprite> ().spriteName = "button_ok";
				S_CharaDetailPanel.goObj.transform.FindChild("Peke").gameObject.SetActive(false);
				S_CharaDetailPanel.goObj.GetComponent <BtnMng> ().strFuncName = "";
			}
		
		} else {
			// The per-second time update is stopped before the panel goes away, because
			// calcCharaTime reads S_CharaDetailPanel.goObj.
			if (IsInvoking ("calcCharaTime")) {
				CancelInvoke ("calcCharaTime");	
			}
			
			
			if (S_CharaDetailPanel.goObj) {
				Destroy (S_CharaDetailPanel.goObj);
				// The struct is replaced with a fresh instance so every cached child reference is
				// dropped together with the destroyed object.
				S_CharaDetailPanel = new MyLibrary.MyDataType.ObjPopUpCharaDetail();
				gcBM.setTimeAddFlg (true);
				
				// If a tap mark is still waiting for its 2-second removal, it is removed now,
				// which also clears bDetailTapFlg.
				if (IsInvoking ("delDetailMark")) {
					CancelInvoke("delDetailMark");
					delDetailMark();
				}
				bDetailTapFlg = false;
				

			}
			
		}
		
	}



	//生活時間のカウント
	void calcCharaTime()
	{
		//現在再生中の場合停止
		if (IsInvoking ("calcCharaTime")) {
			// Any pending call is cancelled first, so opening the panel again while a timer is
			// running does not start a second overlapping chain.
			CancelInvoke ("calcCharaTime");	
		}
		
		setCharaData ();
		
		//時間(現在時間ー開始時間)を計算
		S_CharaDetailPanel.uilTime = S_CharaDetailPanel.goObj.transform.FindChild ("Time").gameObject.GetComponent <UILabel>();

					// startTime holds whole seconds. It is multiplied by TicksPerSecond and read
					// with DateTime.FromBinary, and the result is measured against gcNT.Date.
					DateTime dtFirstTime = System.DateTime.FromBinary (System.Convert.ToInt64 (S_CharaData [iDetailCharaNo].startTime) * TimeSpan.TicksPerSecond);
				
					DateTime dtNowTime = gcNT.Date;
				
				//経過時間の算出
				TimeSpan tsDiff = dtNowTime - dtFirstTime;
				
				int iTotalHours = (int)tsDiff.TotalHours;
				
				// Hours come from TotalHours, so they keep counting past 24. For example, 1 day, 3
				// h, 5 min and 9 s shows as "27:05:09", and values above 99 hours just get more
				// digits.
				S_CharaDetailPanel.uilTime.text = iTotalHours.ToString ("00") + ":" + tsDiff.Minutes.ToString ("00") + ":" + tsDiff.Seconds.ToString ("00");
			
			//１秒経ったらもう一度
			Invoke ("calcCharaTime", 1);
		
	}
	
	
	/// <summary>
	/// Shows a random mood mark and sound over the detail character; bDetailTapFlg blocks further
	/// taps until delDetailMark runs.
	/// </summary>
	void tapCharaDetail()
	{
		if (bDetailTapFlg) {
			return;
		}

        GameObject objMarkParent;
        if (S_CharaData[iDetailCharaNo].growingFlg)
        {
            // The mark is attached to whichever character image is active, adult or child,
            // depending on growingFlg.
            objMarkParent = S_CharaDetailPanel.goCharaimgEvo;
        }
        else
        {
            objMarkParent = S_CharaDetailPanel.goCharaimgKid;
        }

		bDetailTapFlg = true;
		// The mark object is created once and reused until delDetailMark destroys it.
		if (!S_CharaDetailPanel.goCharaDetailMark) {
			S_CharaDetailPanel.goCharaDetailMark = MyMethod.setInstantiate (strGameResPath + "Chara/CharaDetailMark");
			MyMethod.setParrent (ref S_CharaDetailPanel.goCharaDetailMark, ref objMarkParent, new Vector3 (1f, 1f, 1f),S_CharaDetailPanel.goCharaDetailMark.transform.localPosition, "Under");
			S_CharaDetailPanel.uisCharaDetailMark = S_CharaDetailPanel.goCharaDetailMark.GetComponent <UISprite>();
		}
		
		//1 ~ 5まで
		int iMarkNo = UnityEngine.Random.Range (1, 6);
		
		S_CharaDetailPanel.uisCharaDetailMark.spriteName = getMarkFileName (iMarkNo);
		// Mark 5 uses a narrower width of 30 and sits at the left of the image; marks 1 to 4 use
		// width 48 and sit at the upper right.
		if (iMarkNo == 5) {
			S_CharaDetailPanel.uisCharaDetailMark.width = 30;
			MyMethod.setLocalPosition(ref S_CharaDetailPanel.goCharaDetailMark, new Vector3(-80f, -15f, 0f));
		} else {
			S_CharaDetailPanel.uisCharaDetailMark.width = 48;
			MyMethod.setLocalPosition(ref S_CharaDetailPanel.goCharaDetailMark, new Vector3(29f, 12f, 0f));
		}
		
		
		// The sound effect name is the same string as the sprite name.
		AudioManager.instance._SE_PlayVolume(getMarkFileName (iMarkNo),  AudioManager.instance.getSEVol(), false);
		
		// Two seconds later the mark is removed and taps are allowed again.
		Invoke ("delDetailMark", 2);
	}
	
	void delDetailMark()
	{
		// Also called at once from ctrlPopUpCharaDetail when the panel closes before the timer
		// fires.
		Destroy (S_CharaDetailPanel.goCharaDetailMark);
		S_CharaDetailPanel.goCharaDetailMark = null;
		bDetailTapFlg = false;
	}
	
	/// <summary>
	/// Maps 1 to 5 to the shared sprite and sound name for each mark. Any other number returns an
	/// empty string.
	/// </summary>
	string getMarkFileName(int iMarkNo)
	{
		string strFileName = "";
		switch (iMarkNo) {
		case 1:
			strFileName = "chara_hunrgy";
			break;
		case 2:
			strFileName = "chara_sleep";
			break;
		case 3:
			strFileName = "chara_happy";
			break;
		case 4:
			strFileName = "chara_doki";
			break;
		case 5:
			strFileName = "chara_gas";
			break;
		}
		
		return strFileName;
	}


	//======================================
	//キャラデータ情報ウィンドウ削除
	//======================================
	IEnumerator scDestroyCharaDetailPanel()
	{	
		// The short delay lets the current frame finish before the panel object is destroyed.
		yield return new WaitForSeconds(0.1f);
		Destroy (S_CharaDetailPanel.goObj);
		S_CharaDetailPanel = new MyLibrary.MyDataType.ObjPopUpCharaDetail();
	}
	
	//======================================
	//エサウィンドウ削除
	//======================================
	IEnumerator scDestroyFoodPanel()
	{	
		yield return new WaitForSeconds(0.1f);
		Destroy (S_FoodPanel.goObj);
		S_FoodPanel = new MyLibrary.MyDataType.ObjPopUpFoodPanel();
		gcBM.setTimeAddFlg (true);
	}

	//======================================
	//ショップ破棄
	//======================================
	
	IEnumerator scDestroyShop()
	{
		if (goShopMain) {
			// The shop main object is made active again before the sub-shop window is destroyed.
			goShopMain.SetActive(true);
		}
		
		yield return new WaitForSeconds(0.01f);
		Destroy (S_Shop.goObj);
		S_Shop.goObj = null;
		
		// The money background on the header status is switched off once the shop window is gone.
		setMoneyBg(S_Header.S_Status.goObj,false);
	}
	
	/// <summary>
	/// Closes the shop entirely. It shows the game objects, characters and native ad again, resumes
	/// the clock flag and returns to the normal BGM.
	/// </summary>
	void DestroyShopMain()
	{
		ObjOnOff (true);
		charaOnOff (true);
		AdsManager.instance.NendAdNative_View(true);
		Destroy (goShopMain);
		goShopMain = null;
		gcBM.setTimeAddFlg(true);
		
		setBgm(getNomarlBGMName(), true);
		
	}
	
	//======================================
	//設定ウィンドウ
	//======================================
	public void ctrlPopUpSetting(bool bCreate)
	{
		if (bCreate) {
			S_Setting.goObj = MyMethod.setInstantiate(strGameResPath + "Setting");
			MyMethod.setParrent(ref  S_Setting.goObj, ref goPanel4, new Vector3(1f, 1f, 1f), new Vector3(0f, 0f, 0f), "Under");
			S_Setting.goObjSetting = S_Setting.goObj.transform.FindChild("SettingContents").gameObject;
			S_Setting.goObjSettingSound = S_Setting.goObjSetting.transform.FindChild("SoundOnOff").gameObject;
			

			
			// Setting 1 means sound on; any other value shows the off icon.
			if (gcPP.iAudioSetting == 1) {
				S_Setting.goObjSettingSound.GetComponent <UISprite> ().spriteName = "sound_on";
			} else {
				S_Setting.goObjSettingSound.GetComponent <UISprite> ().spriteName = "sound_off";
			}

		} else {
			if (S_Setting.goObj) {
				Destroy (S_Setting.goObj);
				S_Setting = new MyLibrary.MyDataType.ObjPopUpSetting();
			}
		}
	}
	
	//--------------------------
	//設定（音の切り替え）
	//--------------------------
	public void setAudio()
	{
		// Toggles between 1 (on, listener volume 1) and 2 (off, listener volume 0), saves the
		// choice through gcPP and updates the icon to match.
		if (gcPP.iAudioSetting == 1) {
			gcPP.setPPAudioSetting (2);
			AudioListener.volume = 0;
			S_Setting.goObjSettingSound.GetComponent <UISprite> ().spriteName = "sound_off";
		} else {
			gcPP.setPPAudioSetting (1);
			AudioListener.volume = 1;
			S_Setting.goObjSettingSound.GetComponent <UISprite> ().spriteName = "sound_on";
		}
	}
	
	//--------------------------
	//エンディング開始
	//--------------------------
	public void setEndingStart()
	{
		// bEnding is set before the coroutine starts and is cleared only in endEnding.
		bEnding = true;
		StartCoroutine("scEndingStart");
	}
	
	IEnumerator scEndingStart()
	{
		// The wait is half the fade length, so the opening is swapped for the aquarium screen
		// partway through the fade.
		startFadeInOutWhite(1.6f);
		yield return new WaitForSeconds(0.8f);
		
		setBgm("ED", true);
		
		Destroy (goOpening);
		goOpening = null;
		ObjOnOff (false);
		
		
		goAquariumMain = MyMethod.setInstantiate("Aquarium/AquariumMain");
		MyMethod.setParrent(ref goAquariumMain, ref goPanel4,new Vector3(1f,1f,1f), new Vector3(0f,0f,0f),"Under");
		// The aquarium prefab is reused for the ending. Its close, share and record controls are
		// hidden, while the completion banner, confetti and figures are shown.
		goAquariumMain.transform.FindChild("Close").gameObject.SetActive (false);
		goAquariumMain.transform.FindChild("BtnTwitter").gameObject.SetActive (false);
		goAquariumMain.transform.FindChild("Record").gameObject.SetActive (false);
		goAquariumMain.transform.FindChild("Complete").gameObject.SetActive (true);
		
		goAquariumMain.transform.FindChild("ConfettiParticle1").gameObject.SetActive (true);
		goAquariumMain.transform.FindChild("ConfettiParticle2").gameObject.SetActive (true);
		goAquariumMain.transform.FindChild("ConfettiParticle3").gameObject.SetActive (true);
		goAquariumMain.transform.FindChild("ConfettiParticle4").gameObject.SetActive (true);
		goAquariumMain.transform.FindChild("ConfettiParticle5").gameObject.SetActive (true);
		
		goAquariumMain.transform.FindChild("Human1").gameObject.SetActive (true);
		goAquariumMain.transform.FindChild("Human2").gameObject.SetActive (true);
		goAquariumMain.transform.FindChild("Human3").gameObject.SetActive (true);
		
		goAquariumMain.transform.FindChild("CompletePer/Text").gameObject.GetComponent <UILabel>().text = "コンプリート率:100％";
		
		yield return new WaitForSeconds (5f);
		// The certificate appears 5 seconds after the ending screen. Three seconds later
		// goComplete2's button function name is set to "endEnding", so the player can then tap it
		// to finish.
		callCertificate ();
		yield return new WaitForSeconds (3f);
		goComplete2.GetComponent <BtnMng> ().strFuncName = "endEnding";
	}
	
	IEnumerator endEnding ()
	{
		// The same half-fade wait as scEndingStart is used before the aquarium screen is torn
		// down.
		startFadeInOutWhite(1.6f);
		yield return new WaitForSeconds(0.8f);
		Destroy (goAquariumMain);
		goAquariumMain = null;
		Resources.UnloadUnusedAssets();
		setBgm(getNomarlBGMName(), true);
		goComplete2 = null;
		// After cleanup it gives fish, shows the objects again and clears bEnding, which returns
		// control to normal play.
		giveFish();
		ObjOnOff (true);
		bEnding = false;
	}
	
	void endingTalk()
	{
		//タイムバトル、ボーナスタイムのキャラを消去
		delBonusChara();
		
		ObjOnOff (false);
		setBgm("ED", true);
		
		// goOpening is created under goPanel3 here and destroyed later by scEndingStart.
		goOpening = MyMethod.setInstantiate(strOpeningResPath + "OPening");
		MyMethod.setParrent(ref goOpening, ref goPanel3, new Vector3(1f, 1f,1f), new Vector3( 0f, 0f,0f), "Under");
	}


	
	//======================================
	//データリセット
	//======================================
	
	public void resetGameData()
	{
		// goAllNoneActive stays active for the half-second wait and until the reset window's
		// buttons are found, and is then switched off again.
		goAllNoneActive.SetActive (true);
		StartCoroutine ("scResetgameData");
	}
	
	IEnumerator scResetgameData()
	{
		yield return new WaitForSeconds(0.5f);
		
		S_Reset.goObj = MyMethod.setInstantiate(strGameResPath + "ResetWindow");
		MyMethod.setParrent(ref S_Reset.goObj, ref goPanel5,new Vector3(1f,1f,1f), new Vector3(0f,0f,0f),"Under");
		
		
		S_Reset.goObjNo = S_Reset.goObj.transform.FindChild("No").gameObject;
		S_Reset.goObjYes= S_Reset.goObj.transform.FindChild("Yes").gameObject;
		
		goAllNoneActive.SetActive (false);
	}

	#region 開始拡大・終了縮小
	
	//========================
	//開始
	//========================
	public void setStartData()
	{
		// Both ending flags are cleared and loaded text is dropped before gcPP runs its start
		// coroutine, which is started by name on gcPP.
		bEnding = false;
		bEndingEnd = false;
		TextChange.Instance.delText ();
		gcPP.StartCoroutine ("setPPStart");

	}

	/*--------------------------------------------------
	 * フェイドイン・フェイドアウト
	 * time : フェイドを行う時間
	 * --------------------------------------------------*/
	public void startFadeInOut(float time = 2.4f)
	{
		// The fade object and its tween are kept in shared fields, and the tween's finish callback
		// destroys them through endFadeInOut.
		goFadeInOut = MyMethod.setInstantiate(strCommonResPath + "FadeInOut");
		MyMethod.setParrent(ref goFadeInOut, ref goPanel5, new Vector3(1f, 1f, 1f), new Vector3(0f, 0f, 0f), "None");
		
		twaFadeInOut = goFadeInOut.GetComponent <TweenAlpha>();
		twaFadeInOut.duration = time;
		
		// EventDelegate.Set replaces any existing finish callbacks with endFadeInOut alone.
		EventDelegate.Set(twaFadeInOut.onFinished, new EventDelegate.Callback(endFadeInOut));
	}
	


	
	
	/// <summary>
	/// Works the same as startFadeInOut, but uses the white fade prefab; the ending, slot and
	/// reward flows call this one.
	/// </summary>
	public void startFadeInOutWhite(float time = 2.4f)
	{
		goFadeInOut = MyMethod.setInstantiate(strCommonResPath + "FadeInOutWhite");
		MyMethod.setParrent(ref goFadeInOut, ref goPanel5, new Vector3(1f, 1f, 1f), new Vector3(0f, 0f, 0f), "None");
		
		twaFadeInOut = goFadeInOut.GetComponent <TweenAlpha>();
		twaFadeInOut.duration = time;
		
		EventDelegate.Set(twaFadeInOut.onFinished, new EventDelegate.Callback(endFadeInOut));
	}
	
	
	//フェイド終了処理(delegate)
	public void endFadeInOut()
	{
		// Runs when the alpha tween finishes. It destroys the fade object, clears both fields and
		// unloads assets that are no longer referenced.
		Destroy (goFadeInOut);
		goFadeInOut = null;
		twaFadeInOut = null;
		Resources.UnloadUnusedAssets();
	}
	#endregion
	
	#region メモリ解放など
	public void releaseMemory()
	{
		// The background is destroyed only when it exists, but all five panels are destroyed
		// without a check and then set to null.
		if (goBg != null) {
			Destroy (goBg);
			goBg = null;
		}
		
		Destroy (goPanel1);
		Destroy (goPanel2);
		Destroy (goPanel3);
		Destroy (goPanel4);
		Destroy (goPanel5);
		
		goPanel1 = null;
		goPanel2 = null;
		goPanel3 = null;
		goPanel4 = null;
		goPanel5 = null;
	
		Resources.UnloadUnusedAssets ();
		
	}
	#endregion

	public void callBonusChara()
	{
		// The clock-add flag stays off while the bonus character is on screen; delBonusChara turns
		// it back on.
		gcBM.setTimeAddFlg(false);
		
        			S_ObjBonusChara.goObj = MyMethod.setInstantiate("BonusTime/BonusChara");
        		
        			// The character starts at local (-420, -30) under goPanel2.
        			MyMethod.setParrent(ref S_ObjBonusChara.goObj, ref goPanel2, new Vector3(1f,1f,1f), new Vector3(-420f,-30f,0f),"Under");
				setCharaProperty(ref S_ObjBonusChara);

		// It moves linearly for 3 seconds to a random local point. The integer Random.Range
		// excludes its upper bound, so x is in -150..149 and y in -200..199.
		iTween.MoveTo (S_ObjBonusChara.goObj, iTween.Hash ("x", UnityEngine.Random.Range (-150, 150), "y", UnityEngine.Random.Range (-200, 200), "time", 3, "easetype", "linear", "isLocal", true));
		
		
		setBgm("BGM_Add", true);
		AudioManager.instance._SE_PlayVolume("Bonus",  AudioManager.instance.getSEVol(), false);
		
		
		// At 2.7 seconds, just before the 3-second move ends, the character's own position tween
		// and automatic movement take over.
		Invoke ("endBonusCharaMove", 2.7f);
	}
	
	public void endBonusCharaMove()
	{
		S_ObjBonusChara.goObj.GetComponent <TweenPosition>().enabled = true;
		S_ObjBonusChara.goObj.GetComponent<AquariumCharaCtrl>().setCharaAutoMove (S_ObjBonusChara);
	}
	
	public void delBonusChara()
	{
		// Nothing happens when no bonus character exists, so calling this twice is harmless.
		if (S_ObjBonusChara.goObj) {
			CancelInvoke ("endBonusCharaMove");
			AudioManager.instance._SE_Stop(new string[]{"Bonus"});
			AudioManager.instance._SE_Destroy(new string[]{"Bonus"});
			
			// The exit target is the point at local (500, -200) relative to the character. The
			// travel time is 0.6 times its world distance from this object's position.
			Vector3 posEnd = S_ObjBonusChara.goObj.transform.TransformPoint (new Vector3 (500, -200, 0));
			float distance = Vector3.Distance (transform.position, posEnd);
			
			float time = distance * 0.6f;


				S_ObjBonusChara.goObj.transform.localRotation = Quaternion.Euler (0, 0, 0);
				S_ObjBonusChara.goObjImgChara.transform.localRotation = Quaternion.Euler (0, 0, 0);
			
				S_ObjBonusChara.twpObj.enabled = false;
			
				iTween.MoveTo (S_ObjBonusChara.goObj, iTween.Hash ("x", 500, "y", -200, "time", time, "easetype", "linear", "isLocal", true));
			
				// Destruction is delayed to 1.2 times the travel time so the exit move can finish.
				// The field is cleared at once, so later checks see no bonus character.
				Destroy (S_ObjBonusChara.goObj, time * 1.2f);
				S_ObjBonusChara.goObj = null;

			// Time and normal BGM resume only when no movie panel is open.
			if (!gcBM.goMoviePanel) {
				gcBM.setTimeAddFlg (true);
				setBgm (getNomarlBGMName (), true);
			}
		}
	}
	
	//======================================
	//CM最後まで見て得られるもの
	//======================================
	
	
	public void showVideoCM()
	{
		// All BGM and sound effects are destroyed before the rewarded video plays.
		AudioManager.instance._BGM_DestroyALL(false);
		AudioManager.instance._SE_DestroyALL(false);
		
		
		aur.playMovieReward();
	}
	
	public void closePopUpCMComp()
	{
		
		ctrlPopUpCMComp(false);
	}
	
	void ctrlPopUpCMComp(bool bCreate)
	{
		if (bCreate) {
			// Creates the reward pop-up under goPanel4; closing it destroys it, unloads unused
			// assets and resumes the clock flag.
			goCMCompPopUp = MyMethod.setInstantiate(strCommonResPath + "GiveTicket");
			MyMethod.setParrent(ref goCMCompPopUp, ref goPanel4, new Vector3(1f, 1f, 1f), new Vector3(0f, 0f, 0f), "Under");
		} else {
			if (goCMCompPopUp != null) {
				Destroy (goCMCompPopUp);
				goCMCompPopUp = null;
				Resources.UnloadUnusedAssets();
				gcBM.setTimeAddFlg(true);
			}
		}
	}
	
	
	void startSlot()
	{
		AdsManager.instance.NendAdNative_View(false);
		
		goBonusSlot = MyMethod.setInstantiate("BonusTime/BonusSlot");
		MyMethod.setParrent(ref goBonusSlot, ref goPanel5,new Vector3(1f, 1f, 1f),new Vector3(0f,0f,0f),"Under");
		
		// The bonus character's control and tween are disabled and it is deactivated while being
		// moved into the slot at (-160, -120), with its rotations reset. It is then shown again.
		S_ObjBonusChara.goObj.GetComponent <AquariumCharaCtrl>().enabled = false;
		S_ObjBonusChara.twpObj.enabled = false;
		S_ObjBonusChara.goObj.SetActive(false);

		MyMethod.setParrent(ref S_ObjBonusChara.goObj,ref goBonusSlot, new Vector3(1f, 1f, 1f), new Vector3(-160f, -120f, 0f),"Under");
		MyMethod.setLocalRotate (ref S_ObjBonusChara.goObjImgChara, new Vector3 (0, 0, 0));
		MyMethod.setLocalRotate (ref S_ObjBonusChara.goObjImgMouth, new Vector3 (0, 0, 0));
		S_ObjBonusChara.goObj.SetActive (true);
		// The slot's StartSpin runs 1.5 seconds after the slot is built.
		goBonusSlot.GetComponent <SolreLix.SlotGame.Slot>().Invoke("StartSpin", 1.5f);
	}
	
	void showSlotResultPre()
	{
		// The result is shown at 0.3 seconds, half of the 0.6-second fade.
		startFadeInOutWhite(0.6f);
		Invoke ("showResult", 0.3f);
	}
	
	void showResult()
	{
		setBgm("BGM" + gcPP.getUseBg().ToString(), true);
		
		// The character is moved back under goPanel2 before the slot is destroyed. Otherwise
		// destroying goBonusSlot would also destroy it as a child, and its exit move would be
		// lost.
		MyMethod.setParrent(ref S_ObjBonusChara.goObj, ref goPanel2, new Vector3(1f, 1f, 1f),new Vector3(-160f, -120f, 0f), "Under");
		delBonusChara();
		
		Destroy(goBonusSlot);
		goBonusSlot = null;
		
		ctrlPopUpCMComp(true);
		
		// Uses iGetID, which cMLooked sets before the slot starts. Type "1" shows a ticket icon,
		// and type "2" refreshes the money text and shows a 34×34 coin icon.
		string[] strArrReward = TextChange.Instance.getRewardText(iGetID);
		if(strArrReward[0] == "1")
		{
			goCMCompPopUp.transform.FindChild("Item").gameObject.GetComponent <UISprite>().spriteName = "Fish_ticket";
		}
		else if(strArrReward[0] == "2")
		{
			updateMoneytext();
			
			goCMCompPopUp.transform.FindChild("Item").gameObject.GetComponent <UISprite>().spriteName = "shop_coin";
			goCMCompPopUp.transform.FindChild("Item").gameObject.GetComponent <UISprite>().width = 34;
			goCMCompPopUp.transform.FindChild("Item").gameObject.GetComponent <UISprite>().height = 34;
		}//アイテム画像
		// The count label is "×" followed by the amount text, whatever the reward type.
		goCMCompPopUp.transform.FindChild("Item/Num").gameObject.GetComponent <UILabel>().text = "×" + strArrReward[1];//アイテム数
	}
	
	public int returnGetID()
	{
		return iGetID;
	}

	/// <summary>
	/// The reward is drawn and granted here, before the slot and result pop-up are shown. Only
	/// types "1" (tickets) and "2" (money) change saved data.
	/// </summary>
	public void cMLooked()
	{
		//アイテム抽選
		iGetID = lotteryReward();
		
		string[] strArrReward = TextChange.Instance.getRewardText(iGetID);
		
		//当たり
		if(strArrReward[0] == "1")
		{
			gcPP.setTicketNum(int.Parse(strArrReward[1]));
		}
		else if(strArrReward[0] == "2")
		{
			gcPP.setPPAddMoneyPlus(int.Parse(strArrReward[1]));
		}
		
		
		startFadeInOutWhite(2);
		// The slot is built 1 second into the 2-second white fade.
		Invoke("startSlot", 1);
	}
	
	//抽選
	private int lotteryReward()
	{
		// Reward data is reloaded on every draw before it is read.
		TextChange.Instance.readRewardText();
		
		Dictionary<int, int> dict = new Dictionary<int, int>();
		// The last two entries of the reward text are left out and the rest get keys starting at
		// 1. For example, a length of 7 gives keys 1 to 5, with weights from getRewardPer(0) to
		// getRewardPer(4).
		for(int iPer = 0; iPer < TextChange.Instance.getRewardTextLength()-2; iPer++)
		{
			dict.Add(iPer+1, TextChange.Instance.getRewardPer(iPer));
		}
		
		return ProbabilityCalclator.DetermineFromDict<int>(dict);
	}
	
	public void setVideoReward()
	{
		// Returning from the video forces portrait orientation, then grants the reward, closes the
		// movie panel and stops the clock flag.
		Screen.orientation = ScreenOrientation.Portrait;
		cMLooked();
		gcBM.delMoviePanel(new string[]{"0"});
		gcBM.setTimeAddFlg(false);
	}

	public void touchBg()
	{
		// Each tap pushes the 5-second cleanup back, so effects stay while the player keeps
		// tapping.
		if (IsInvoking ("delTouchBg")) {
			CancelInvoke ("delTouchBg");
		}
		
		// The screen position is converted with the main camera, and both effects are placed at
		// that world point.
		Vector3 posClickWorld = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		
		// Until iTouchBubbleMax pairs exist, each tap creates a new bubble and ripple. After that,
		// taps reuse the existing slots in turn.
		if (iBubbleNum < iTouchBubbleMax) {
			
			goTouchBubble [iBubbleNum] = GameObject.Instantiate (goTouchBubbleObj) as GameObject;
			MyLibrary.MyMethod.setParrent (ref goTouchBubble [iBubbleNum], ref goPanel1, new Vector3 (1, 1, 1), posClickWorld, "None");
			goTouchBubble [iBubbleNum].transform.position = posClickWorld;

			
			goTouchRipple [iBubbleNum] = GameObject.Instantiate (goTouchRippleObj) as GameObject;
			MyLibrary.MyMethod.setParrent (ref goTouchRipple [iBubbleNum], ref goPanel1, new Vector3 (1, 1, 1), posClickWorld, "None");
			goTouchRipple [iBubbleNum].transform.position = posClickWorld;
			
			iBubbleNum++;
		}  else {
			
			//要素数以上になったら最初から
			if (iBubbleMoveNum > iTouchBubbleMax - 1) {
				iBubbleMoveNum = 0;
			}
			
			goTouchBubble [iBubbleMoveNum].transform.position = posClickWorld;
			goTouchBubble [iBubbleMoveNum].GetComponent <ParticleSystem>().Play();
			
			goTouchRipple [iBubbleMoveNum].transform.position = posClickWorld;
			TweenAlpha twaRipple = goTouchRipple [iBubbleMoveNum].GetComponent <TweenAlpha>();
			
			// Both tweens are rewound and re-enabled so a reused ripple plays from the start.
			twaRipple.ResetToBeginning();
			twaRipple.enabled = true;
			
			TweenScale tsRipple = goTouchRipple [iBubbleMoveNum].GetComponent <TweenScale>();
			
			tsRipple.ResetToBeginning();
			tsRipple.enabled = true;
			
			iBubbleMoveNum++;
		}
		
		Invoke ("delTouchBg", 5);
	}
	
	void delTouchBg()
	{
		// Destroys every bubble and ripple that exists and resets both counters, so the next tap
		// starts creating objects again.
		for (int i = 0; i < iTouchBubbleMax; i++) {
			
			//nullじゃないか
			if (goTouchBubble [i]) {
				Destroy (goTouchBubble [i]);
				goTouchBubble [i] = null;
			}
			
			if (goTouchRipple [i]) {
				Destroy (goTouchRipple [i]);
				goTouchRipple [i] = null;
			}
		}
		
		iBubbleMoveNum = 0;
		iBubbleNum = 0;
		Resources.UnloadUnusedAssets ();
	}
	
 }
