/*
 * Runs three flows on the shared game manager: a feeding animation, sending a grown character to
 * the aquarium, and the shop pages. goAquarium checks the tutorial and growth state, then starts
 * goodBye. goodBye saves an aquarium record, pays the sale price, grants any book reward and
 * starts the farewell animation. goobByeFinish builds the result screen, and returnEvoPart later
 * plays the ending or restores the tank. Data passes between these steps through shared fields
 * (tmp_S_ObjChara, bNewFlg, bCompBonusShow, goBottle). In the shop, changeShopDetail draws a page,
 * buyConfirm and buyShopItem buy an interior, and showRemainTime counts down the expiry that
 * buyShopItem stores.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using MyLibrary;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public partial class GameMng : GamePropertyMng
{

	/// <summary>
	/// Each MoveTo reads the current x when it is called, and each 0.3s tween ends before the next
	/// 0.4s wait is over. Starting at x=0 with keisu=1, the steps go 0→17→0→17→0→17: three forward
	/// lunges with an "eat" sound, and the food sprite moves to stage _2 and then _3.
	/// </summary>
	IEnumerator scFoodEat()
	{
		// keisu flips the lunge direction when bMinus is set, so -17 is used instead of +17.
		int keisu = 1;
		if (bMinus) { keisu = -1; }
		yield return new WaitForSeconds (0.4f);
		iTween.MoveTo(tmp_S_ObjChara.goObj,iTween.Hash("x", tmp_S_ObjChara.goObj.transform.localPosition.x + 17*keisu,"easeType", "linear", "isLocal", true, "time", 0.3f));
		setOneShot ("eat");
		yield return new WaitForSeconds (0.4f);
		iTween.MoveTo(tmp_S_ObjChara.goObj,iTween.Hash("x", tmp_S_ObjChara.goObj.transform.localPosition.x - 17*keisu,"easeType", "linear", "isLocal", true, "time", 0.3f));
		uisFood.spriteName = "food" + sFoodNo + "_2";
		yield return new WaitForSeconds (0.4f);
		iTween.MoveTo(tmp_S_ObjChara.goObj,iTween.Hash("x", tmp_S_ObjChara.goObj.transform.localPosition.x + 17*keisu,"easeType", "linear", "isLocal", true, "time", 0.3f));
		setOneShot ("eat");
		yield return new WaitForSeconds (0.4f);
		iTween.MoveTo(tmp_S_ObjChara.goObj,iTween.Hash("x", tmp_S_ObjChara.goObj.transform.localPosition.x - 17*keisu,"easeType", "linear", "isLocal", true, "time", 0.3f));
		uisFood.spriteName = "food" + sFoodNo + "_3";
		yield return new WaitForSeconds (0.4f);
		iTween.MoveTo(tmp_S_ObjChara.goObj,iTween.Hash("x", tmp_S_ObjChara.goObj.transform.localPosition.x + 17*keisu,"easeType", "linear", "isLocal", true, "time", 0.3f));
		setOneShot ("eat");
		yield return new WaitForSeconds (0.5f);
		// The food fades over 0.7s and is destroyed after 1s, so the fade finishes first. The
		// field is cleared at once, so later code no longer sees the food.
		TweenAlpha.Begin(goFood, 0.7f, 0f);
		Destroy (goFood, 1f);
		goFood			= null;
		EventDelegate.Set (tmp_S_ObjChara.twpObj.onFinished, tmp_S_ObjChara.CharaScript.setCharaObjTwpEnd);
		yield return new WaitForSeconds (0.5f);
		setTmpCharaObj ();
		MyMethod.setLocalRotate (ref tmp_S_ObjChara.goObjImgChara, new Vector3(0f, 0f, 0f));
		yield return new WaitForSeconds (1f);

		AudioManager.instance._SE_PlayVolume ("eat_heart", AudioManager.instance.getSEVol(), false);

		// Spawns a mark on the character image and destroys it after 2 seconds; the field is
		// cleared immediately, so nothing else holds it.
		goCharaMark = MyMethod.setInstantiate (strGameResPath + "Chara/CharaMark");
		MyMethod.setParrent (ref goCharaMark, ref tmp_S_ObjChara.goObjImgChara, Vector3.one, new Vector3 (goCharaMark.transform.localPosition.x, goCharaMark.transform.localPosition.y, 0f), "Non");
		Destroy (goCharaMark, 2f);
		goCharaMark		= null;
		yield return new WaitForSeconds (0.5f);
		tmp_S_ObjChara.CharaScript.StartCoroutine("setCharaAutoMove", tmp_S_ObjChara);
		// Before the tutorial ends, the second tutorial window is shown; afterwards, the time-add
		// flag that was turned off elsewhere is turned back on.
		if (!gcPP.isTutorailEnd()) {
			uisTutoPanel.spriteName = "window_tutorial2";
			goTutoPanel.SetActive (true);
		} else {
			gcBM.setTimeAddFlg (true);
		}
		foodEating	= false;
		// Restarts auto-move for every occupied slot up to iUserGrowMax. Empty slots, where goObj
		// is null, are skipped.
		for (int i = 0; i < gcPP.iUserGrowMax; i++ ) {
			if (S_ObjChara[i].goObj) {
				S_ObjChara[i].CharaScript.setCharaAutoMove (S_ObjChara[i]);
			}
		}
	}

	void fakeMethod () { }

	/// <summary>
	/// Entry point for sending the selected character away. A character whose growingFlg is false
	/// gets a warning popup instead.
	/// </summary>
	void goAquarium(){
		if (!gcPP.isTutorailEnd()) { execTutorial (); }
		else {
			// A pending delDetailMark call is cancelled and run now, so the detail mark is removed
			// before the popups change.
			if (IsInvoking ("delDetailMark")) { CancelInvoke ("delDetailMark"); delDetailMark (); bDetailTapFlg = false; }
			if (!tmpCharaData.growingFlg) {
				setOneShot ("button");
				ctrlPopUpWarning ();
				uisWarning.spriteName = "window_kid";
				ctrlPopUpCharaDetail (new string[] {"0","0"});
				AdsManager.instance.NendAdNative_View (false);
			} else {
				setOneShot ("button_aquarium");
				delBonusChara ();
				StartCoroutine ("goodBye");			
			}
		}
	}

	/// <summary>
	/// bGoodByeFlg stays true if the aquarium is full and the coroutine exits early through
	/// callAquarium. On the normal path it is cleared again further down.
	/// </summary>
	IEnumerator goodBye(){
		bGoodByeFlg			= true;
		gcBM.setTimeAddFlg (false);
		// If the aquarium is full and no slot has been freed (bAquariumDelFlg), the aquarium view
		// opens and the farewell stops here. The caller must run goAquarium again after a slot is
		// freed.
		if (gcPP.isAquariumDataMax () && !bAquariumDelFlg) {
			StartCoroutine ("callAquarium");
			ctrlPopUpCharaDetail (new string[] {"0","0"});
			yield break;
		} else {
			if (goAquariumMain) {
				Destroy (goAquariumMain);
				goAquariumMain		= null;
				goBubbleParticle.SetActive (false);
				bAquarium			= false;
			}
		}
		bGoodByeFlg					= false;

		AdsManager.instance.NendAdNative_View (false);
		charaOnOff (false);
		S_Header.goObj.SetActive (false);
		S_Footer.goObj.SetActive (false);

		// Consumes the freed-slot flag, so the next farewell checks capacity again.
		bAquariumDelFlg				= false;

		setTmpCharaData (sCharaNo);

		setTmpCharaObj ();

		tmp_S_ObjChara.goObjImgChara.GetComponent<BoxCollider> ().enabled = false; 

		// Builds a pipe-separated record: ID, the random attitude strings, Y/M/D, then name.
		// goobByeFinish reads index 0 as ID, 1–3 as attitude, 4 as date and 5 as name, so that
		// layout assumes three attitude strings, e.g. "7|A|B|C|Y/M/D|N".
		string strAquariumData		= tmpCharaData.ID.ToString () + "|";
		string[] tmpStr				= TextChange.Instance.getRandomAttitude ();
		for (int i = 0; i < tmpStr.Length; i++) {
			strAquariumData			= strAquariumData + tmpStr[i] + "|";
		}
		strAquariumData				= strAquariumData + gcNT.Date.Year.ToString () + "/" + gcNT.Date.Month.ToString () + "/" + gcNT.Date.Day.ToString () + "|";
		strAquariumData				= strAquariumData + tmpCharaData.Name;
		gcPP.setAquariumData (gcPP.iAquariumIndex, strAquariumData);
		gcPP.clearCharaData (int.Parse (sCharaNo));
		gcPP.getAquariumData ();
		// Field 9 of the character detail table is parsed as the sale price and added to the
		// money. goobByeFinish shows the same field as the price.
		updateHaveMoney (gcPP.iHaveMoney + int.Parse (TextChange.Instance.getCharaDetail (tmpCharaData.ID - 1, 9)));

		//図鑑
		if (!gcPP.getBookDataArr(tmpCharaData.ID - 1)) {
			gcPP.setBookDataArr (tmpCharaData.ID - 1, true);
			bNewFlg			= true;
			// iCompStep counts rewards already granted. A reward is given only while the step is
			// at most 3, the completion percent reaches iBookCompPer[step], and the bonus for
			// step+1 is unclaimed.
			int iCompStep	= gcPP.getBookComp();
			if (iCompStep <= 3) {
				DebugLogger.Log ("iCompStep :: "+iCompStep);
				DebugLogger.Log ("gcPP.getAquariumCompPer() :: "+gcPP.getAquariumCompPer());
				DebugLogger.Log ("iBookCompPer[iCompStep] :: "+iBookCompPer[iCompStep]);
				if (gcPP.getAquariumCompPer() >= iBookCompPer[iCompStep] && gcPP.getBookCompBonus(iCompStep+1) == 0) {
					bCompBonusShow	= true;
					switch (iCompStep) {
					case 0:
						//チケットを1げとw
						gcPP.setTicketNum (1);
						break;
					case 1:
						//1000円ご褒美
						gcPP.setPPAddMoneyPlus (1000);
						updateMoneytext ();
						break;
					case 2:
						//チケットを1げとw
						gcPP.setTicketNum (1);
						break;
					case 3:
						//5000円ご褒美
						gcPP.setPPAddMoneyPlus (5000);
						updateMoneytext ();
						break;
					}
					// Example: at step 1, 1000 money is added, then both the step and the claimed
					// bonus become 2, so the same threshold cannot pay twice. PlayerPrefs.Save
					// writes this at once.
					iCompStep++;
					gcPP.setBookComp		(iCompStep);
					gcPP.setBookCompBonus	(iCompStep);
					PlayerPrefs.Save();
				}
			}
		}
		gcPP.setCharaActive (int.Parse (sCharaNo), 0);
		// Waits half of the 2.4s fade before swapping the background for the bottle scene.
		startFadeInOut (2.4f);

		MyMethod.setParrent (ref tmp_S_ObjChara.goObj, ref goPanel4, Vector3.one, new Vector3 (-95f, 55f, 0f), "Under");

		yield return new WaitForSeconds (1.2f);

		setBgm ("GoodBye", false);

		ctrlPopUpCharaDetail (new string[] {"0","0"});
		AdsManager.instance.NendAdNative_View (false);
		goBg.SetActive (false);

		goBottle	= MyMethod.setInstantiate (strGameResPath + "GoodBye/Bottle");
		MyMethod.setParrent (ref goBottle, ref goPanel4, Vector3.one, Vector3.zero, "Under");
		goBubbleParticle.SetActive (false);

		// Raises the character above the bottle; goobByeFinish puts the depths back to 5 and 6.
		tmp_S_ObjChara.uisObjImgChara.depth = 105;
		tmp_S_ObjChara.uisObjImgMouth.depth = 106;
		// Disables the movement tween and controller and resets both rotations, so the farewell
		// animation starts from a neutral pose.
		tmp_S_ObjChara.goObj.GetComponent<TweenPosition>().enabled = false;
		tmp_S_ObjChara.goObj.GetComponent<CharaCtrl>().enabled = false;
		tmp_S_ObjChara.goObj.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
		tmp_S_ObjChara.goObjImgChara.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
		// Turning the object off and on makes Unity re-run its disable/enable handlers before the
		// animation plays.
		tmp_S_ObjChara.goObj.SetActive (false);
		tmp_S_ObjChara.goObj.SetActive (true);
		yield return new WaitForSeconds (1.5f);
		CharaAm			= tmp_S_ObjChara.goObj.GetComponent<Animation>();
		CharaAm.enabled	= true;
		CharaAm.Play ("GoodByeMove");
	}

	/// <summary>
	/// Ends the farewell animation and builds the result screen from the record that goodBye saved
	/// at iAquariumIndex.
	/// </summary>
	public IEnumerator goobByeFinish(){
		gcBM.setTimeAddFlg (false);
		CharaAm.enabled		= false;

		tmp_S_ObjChara.uisObjImgChara.depth = 5;
		tmp_S_ObjChara.uisObjImgMouth.depth = 6;
		tmp_S_ObjChara.goObj.SetActive (false);
		startFadeInOut (1.5f);
		yield return new WaitForSeconds (0.7f);

		Destroy (goBottle);
		goBottle		= null;
		// Puts the character back under goPanel2 before it is destroyed at the end.
		MyMethod.setParrent (ref tmp_S_ObjChara.goObj, ref goPanel2, Vector3.one, Vector3.one, "Under");

		goGoodByeResult	= MyMethod.setInstantiate (strGameResPath + "GoodBye/GoodByeResult");
		MyMethod.setParrent (ref goGoodByeResult, ref goPanel4, Vector3.one, Vector3.zero, "Under");

		string[] AquariumData					= gcPP.getAquariumData (gcPP.iAquariumIndex);
		GameObject tmpParrent					= goGoodByeResult.transform.FindChild ("Detail/Record").gameObject;
		setCharaDetail (tmpParrent, int.Parse (AquariumData[0]));

		AquariumData							= gcPP.getAquariumData (gcPP.iAquariumIndex);
		tmpParrent.transform.FindChild ("Status").gameObject.GetComponent<UILabel> ().text = AquariumData[1] + " " + AquariumData[2] + " \r\n" + AquariumData[3];
		tmpParrent.transform.FindChild ("Name").gameObject.GetComponent<UILabel> ().text = AquariumData[5];
		tmpParrent.transform.FindChild ("Date").gameObject.GetComponent<UILabel> ().text = AquariumData[4];

		goGoodByeResult.transform.FindChild ("Detail/Price").gameObject.GetComponent<UILabel> ().text = TextChange.Instance.getCharaDetail (tmpCharaData.ID - 1, 9);

		// The "New" badge shows only if this farewell added a new book entry; bNewFlg is reset at
		// the end.
		if (!bNewFlg) { tmpParrent.transform.FindChild ("New").gameObject.SetActive (false); }
		// When chkTweetDate returns false, the Img child of the Twitter button is hidden.
		if (!gcPP.chkTweetDate ()) {
			GameObject goTarget					= tmpParrent.transform.FindChild ("BtnTwitter").gameObject;
			setSNSBtnCollider (goTarget);
			goTarget							= null;
		}

		AdsManager.instance.ctrlShowBanner (2, true);
		Destroy (tmp_S_ObjChara.goObj);
		tmp_S_ObjChara.goObj					= null;
		bNewFlg									= false;
		tmpParrent								= null;
	}

	/// <summary>
	/// Builds the sprite names from a two-digit ID, e.g. ID 7 gives "chara_07_1" and the animation
	/// prefix "chara_07_". The mouth overlay uses variant o1 by default, o2, o3 or o4 for IDs 9, 23
	/// and 24, and is hidden for ID 20.
	/// </summary>
	public void setCharaDetail(GameObject goParrent,int iCharaID){
		GameObject goChara						= goParrent.transform.FindChild ("CharaImgEvo").gameObject;
		goChara.GetComponent<UISprite>().spriteName										= "chara_" + iCharaID.ToString ("00") + "_1";
		UISprite uisMouth														= goChara.transform.FindChild("CharaImgMouth").gameObject.GetComponent<UISprite>();
		UISpriteAnimation usaMouth												= goChara.transform.FindChild("CharaImgMouth").gameObject.GetComponent<UISpriteAnimation>();
		goChara.GetComponent<UISpriteAnimation>().namePrefix								= "chara_" + iCharaID.ToString ("00") + "_";
		switch (iCharaID) {
		case 9:
			goChara.transform.FindChild ("CharaImgMouth").gameObject.SetActive (true);
			uisMouth.spriteName												= "chara_o2_1";
			usaMouth.namePrefix												= "chara_o2";
			break;
		case 20:
			uisMouth.spriteName												= string.Empty;
			usaMouth.namePrefix												= string.Empty;
			goChara.transform.FindChild ("CharaImgMouth").gameObject.SetActive (false);
			break;
		case 23:
			goChara.transform.FindChild ("CharaImgMouth").gameObject.SetActive (true);
			uisMouth.spriteName												= "chara_o3_1";
			usaMouth.namePrefix												= "chara_o3";
			break;
		case 24:
			goChara.transform.FindChild ("CharaImgMouth").gameObject.SetActive (true);
			uisMouth.spriteName												= "chara_o4_1";
			usaMouth.namePrefix												= "chara_o4";
			break;
		default:
			goChara.transform.FindChild ("CharaImgMouth").gameObject.SetActive (true);
			uisMouth.spriteName												= "chara_o1_1";
			usaMouth.namePrefix												= "chara_o1";
			break;
		}
	}

	/// <summary>
	/// Sprite "window_bonus"+N uses the step count after goodBye increments it, so N runs 1 to 4.
	/// </summary>
	void callCompBonus(){
		goCompBonus						= MyMethod.setInstantiate (strCommonResPath + "CompBonus");
		MyMethod.setParrent (ref goCompBonus, ref goPanel5, Vector3.one, Vector3.zero, "Under");
		goCompBonus.transform.FindChild ("Img").gameObject.GetComponent<UISprite>().spriteName = "window_bonus"+gcPP.getBookComp().ToString();
	}

	void delCompBonus(){
		Destroy (goCompBonus);
		goCompBonus						= null;
	}

	/// <summary>
	/// The ending plays once: it needs 100% completion and endingShow at 0, and endingShow is then
	/// set to 1. Every other call takes the else branch and restores the tank.
	/// </summary>
	IEnumerator returnEvoPart(){
		//エンディング
		if (gcPP.getAquariumCompPer () >= 100 && PlayerPrefs.GetInt("endingShow") == 0) {
			gcBM.setTimeAddFlg (false);
			PlayerPrefs.SetInt("endingShow", 1);
			AdsManager.instance.ctrlShowBanner (2, false);
			Destroy (goGoodByeResult);
			goGoodByeResult					= null;
			startFadeInOutWhite (2.4f);
			yield return new WaitForSeconds (1.2f);
			endingTalk ();
		} else {
			startFadeInOutWhite (2.4f);
			yield return new WaitForSeconds (1.2f);
			AdsManager.instance.ctrlShowBanner (2, false);
			Destroy (goGoodByeResult);
			goGoodByeResult					= null;
			goBubbleParticle.SetActive (true);
			goBg.SetActive (true);
			yield return new WaitForSeconds (1.2f);
			// If giveFish leaves giveFlg false, a new character is created.
			this.giveFish();
			if (!giveFlg) {
				this.createChara();
			}

			goBg.SetActive (true);
			goBubbleParticle.SetActive (true);
			S_Header.goObj.SetActive (true);
			S_Footer.goObj.SetActive (true);
			AdsManager.instance.NendAdNative_View (true);
			for (int i = 0; i < gcPP.iUserGrowMax; i++ ) {
				if (S_ObjChara[i].goObj) {
					S_ObjChara[i].goObj.SetActive (true);
				}
			}
			//図鑑ボーナス
			if (bCompBonusShow) {
				callCompBonus();
				bCompBonusShow				= false;
			}
		}
	}

	IEnumerator bgActiveChange (bool isActive){
		yield return new WaitForSeconds (1.2f);
		goBg.SetActive (isActive);
	}

	public void setSNSBtnCollider(GameObject tagetObj){
		tagetObj.transform.FindChild("Img").gameObject.SetActive(false);
	}

	public void wallOpen(string[] wallAdNo){
		AudioManager.instance._VOICE_StopALL (false);
		AdsManager.instance.ctrlShowWall ();
	}

	/// <summary>
	/// Shows an interstitial every fourth call: counts 1–3 do nothing, count 4 resets to 0 and
	/// shows.
	/// </summary>
	public void showInterS(){
		iIntersCnt++;
		if (iIntersCnt > 3) {
			iIntersCnt	= 0;
			AdsManager.instance.ctrlShowInters(true, 0.1f);
		}
	}

	public void companyApp(){
		// Opens the store's developer listing in the browser or store app.
		Application.OpenURL ("https://play.google.com/store/apps/developer?id=Example+Studio");
	}

	/// <summary>
	/// strArrArg[0] is the action: "First" resets to page 1, "plus" or "minus" moves one page, and
	/// any other value (e.g. "Buy") redraws the current page. strArrArg[1] is "1" for the interior
	/// shop; any other value means the paid shop.
	/// </summary>
	void changeShopDetail(string[] strArrArg){
		// Stops the countdown loop from the last page; it restarts only when an owned, unexpired
		// interior page is drawn.
		if (IsInvoking ("showRemainTime")) { CancelInvoke ("showRemainTime"); }
		int iPageMax;
		if (strArrArg [1] == "1") {
			iPageMax							= iShopPageNoMax_1;
			// The interior shop hides dots 5 and 6 and repositions the grid, so it has fewer pages
			// than the paid shop.
			S_Shop.goObj.transform.FindChild ("PageDotGrid/Dot5").gameObject.SetActive (false);
			S_Shop.goObj.transform.FindChild ("PageDotGrid/Dot6").gameObject.SetActive (false);
			S_Shop.goObj.transform.FindChild ("PageDotGrid").gameObject.GetComponent<UIGrid>().Reposition();
		} else {
			if (goBuyMark) { Destroy (goBuyMark); goBuyMark		= null; }
			iPageMax											= iShopPageNoMax_2;
		}
		if (strArrArg [0] == "First") {
			iShopPageNo			= 1;
		} else {
			if (strArrArg [0] == "plus") {
				S_Shop.goObj.transform.FindChild("PageDotGrid/Dot" + iShopPageNo.ToString()).gameObject.GetComponent<UISprite>().spriteName = "bottom_point1";
				iShopPageNo++;
				// At the limit the page is clamped and the method returns at once, leaving the
				// rest of the page unchanged.
				if (iShopPageNo > iPageMax) { iShopPageNo	= iPageMax; return; }
			} else if (strArrArg [0] == "minus") {
				S_Shop.goObj.transform.FindChild("PageDotGrid/Dot" + iShopPageNo.ToString()).gameObject.GetComponent<UISprite>().spriteName = "bottom_point1";
				iShopPageNo--;
				if (iShopPageNo <= 0) { iShopPageNo	= 1; return; }
			}
		}
		// Page 1 greys out and disables the left button. In the interior shop it also hides the
		// price and timer.
		if (iShopPageNo == 1) {
			if (strArrArg [1] == "1") {
				S_Shop.goPrice.SetActive (false);
				S_Shop.goRamainTime.SetActive (false);
			}
			S_Shop.bcLeftBtn.enabled					= false;
			S_Shop.uisLeftBtn.color						= new Color32 (120, 120, 120, 255);
			S_Shop.bmUseBtn.strArrArg[0]				= iShopPageNo.ToString();
		} else {
			S_Shop.goPrice.SetActive (true);
			S_Shop.bcLeftBtn.enabled					= true;
			S_Shop.uisLeftBtn.color						= new Color32 (255, 255, 255, 255);
		}
		if (iShopPageNo >= iPageMax) {
			S_Shop.bcRightBtn.enabled					= false;
			S_Shop.uisRightBtn.color					= new Color32 (120, 120, 120, 255);
		} else {
			S_Shop.bcRightBtn.enabled					= true;
			S_Shop.uisRightBtn.color					= new Color32 (255, 255, 255, 255);
		}
		S_Shop.goObj.transform.FindChild("PageDotGrid/Dot" + iShopPageNo.ToString()).gameObject.GetComponent<UISprite>().spriteName = "bottom_point2";
		if (strArrArg [1] == "1") {
			S_Shop.uisItem.spriteName					= "shop_interior" + iShopPageNo.ToString();
			S_Shop.uisPrice.spriteName					= "button_interior" + (iShopPageNo - 1).ToString();
			S_Shop.uisShopTitle.spriteName				= "interior_title";
			S_Shop.bmPrice.strFuncName					= "buyConfirm";
			S_Shop.goObj.transform.FindChild ("SPBtns").gameObject.SetActive (false);
			// Interior page p is buy-item index p-2 and uses price sprite p-1, e.g. page 3 → item
			// 1, "button_interior2". Page 1 has no purchase state.
			if (iShopPageNo >= 2) {
				if (gcPP.getBuyItemArr (iShopPageNo-2)) {
					if (chkItemlimit(iShopPageNo, 1)) {
						// Right after a purchase, bBuyFlg spawns the "Buy" mark prefab once and is
						// cleared; later redraws show the static goBuy instead.
						if (bBuyFlg) {
							goBuyMark			= MyMethod.setInstantiate ("Shop/Buy");
							MyMethod.setParrent (ref goBuyMark, ref S_Shop.goObj, Vector3.one, goBuyMark.transform.localPosition, "Under");
							bBuyFlg				= false;
						} else {
							S_Shop.goBuy.SetActive (true);
						}
						S_Shop.goUseBtn.SetActive (true);
						S_Shop.goRamainTime.SetActive (true);
						S_Shop.goPrice.SetActive (false);
						S_Shop.bmUseBtn.strArrArg[0]	= iShopPageNo.ToString();
						showRemainTime();
					}
				} else {
					S_Shop.goMaintenance.SetActive (false);
					S_Shop.goBuy.SetActive (false);
					S_Shop.goUseBtn.SetActive (false);
					S_Shop.goRamainTime.SetActive (false);
					S_Shop.goPrice.SetActive (true);
				}
				if (gcApp.bDebug) {
					S_Shop.goDebugbtn.SetActive (true);
					S_Shop.goDebugbtn.GetComponent<BtnMng> ().strArrArg [0]	= iShopPageNo.ToString ();
				}
			} else {
				S_Shop.goUseBtn.SetActive (true);
				S_Shop.goDebugbtn.SetActive (false);
			}
			// The page for the background in use shows a check and disables its use button, so it
			// cannot be applied again.
			if (gcPP.getUseBg () == iShopPageNo) {
				S_Shop.goCheck.SetActive (true);
				S_Shop.goUseBtn.GetComponent<BoxCollider> ().enabled	= false;
			} else {
				S_Shop.goCheck.SetActive (false);
				S_Shop.goUseBtn.GetComponent<BoxCollider> ().enabled	= true;
			}
		} else {
			S_Shop.uisItem.spriteName					= "shop_charges" + iShopPageNo.ToString();
			S_Shop.goPrice.SetActive (true);
			S_Shop.uisPrice.spriteName					= "button_charges1";
			S_Shop.goObj.transform.FindChild ("BuyPack").gameObject.SetActive (false);
			// && binds before ||, so a page counts as bought if its own purchase is set, or if it
			// is page 1–3 and purchase 4 is set. Example: page 2 with only 4 bought shows as
			// bought.
			if (gcPP.getPurchaseArr(iShopPageNo) || (iShopPageNo == 1 || iShopPageNo == 2 || iShopPageNo == 3) && gcPP.getPurchaseArr(4)) {
				if (bBuyFlg) {
					goBuyMark					= MyMethod.setInstantiate ("Shop/Buy");
					MyMethod.setParrent (ref goBuyMark, ref S_Shop.goObj, Vector3.one, goBuyMark.transform.localPosition, "Under");
					bBuyFlg						= false;
				} else {
					S_Shop.goBuy.SetActive (true);
				}
				S_Shop.goPrice.GetComponent<UISprite>().color	= new Color32 (120, 120, 120, 255);
				S_Shop.goPrice.GetComponent<BoxCollider>().enabled	= false;
			} else {
				// Page 4 is blocked with the pack notice once any of pages 1–3 is bought.
				if (iShopPageNo == 4 && (gcPP.getPurchaseArr(1) || gcPP.getPurchaseArr(2) || gcPP.getPurchaseArr(3))) {
					S_Shop.goBuy.SetActive (false);
					S_Shop.goObj.transform.FindChild ("BuyPack").gameObject.SetActive (true);
					S_Shop.goPrice.GetComponent<UISprite>().color	= new Color32 (120, 120, 120, 255);
					S_Shop.goPrice.GetComponent<BoxCollider>().enabled	= false;
				} else {
					S_Shop.goBuy.SetActive (false);
					S_Shop.goPrice.GetComponent<UISprite>().color	= new Color32 (255, 255, 255, 255);
					S_Shop.goPrice.GetComponent<BoxCollider>().enabled	= true;
				}
			}
			S_Shop.goPrice.transform.FindChild ("PriceText").gameObject.SetActive (true);
			// The price text comes from PurchaseM index page-1.
			S_Shop.goPrice.transform.FindChild ("PriceText").gameObject.GetComponent<UILabel>().text			= CompleteProject.PurchaseM.Instance.getPrice(iShopPageNo-1);
			S_Shop.uisShopTitle.spriteName				= "charges_title";
			S_Shop.bmPrice.strFuncName					= "purchase";
			S_Shop.bmPrice.strArrArg					= new string[]{"2", iShopPageNo.ToString()};
			S_Shop.goUseBtn.SetActive (false);
			S_Shop.goRamainTime.SetActive (false);
			S_Shop.goObj.transform.FindChild ("SPBtns").gameObject.SetActive (true);
		}
		// Replaces the arguments set above for both shops with {shop kind, page}; buyConfirm reads
		// index 1 as the page. The early returns skip this.
		S_Shop.bmPrice.strArrArg			= new string[]{strArrArg[1], iShopPageNo.ToString()};
	}

	/// <summary>
	/// Re-schedules itself every second after cancelling any pending call, so only one countdown
	/// loop runs at a time.
	/// </summary>
	void showRemainTime(){
		if (IsInvoking ("showRemainTime")) { CancelInvoke ("showRemainTime"); }
		// The stored value under "ItemLimit_"+page is read as seconds and converted to ticks with
		// TicksPerSecond.
		EndTime					= System.DateTime.FromBinary (System.Convert.ToInt64 (PlayerPrefs.GetString ("ItemLimit_" + iShopPageNo.ToString (), "")) * TimeSpan.TicksPerSecond);
		lEndTime				= EndTime.ToBinary ();
		this.nowTicks			= gcNT.Date.Ticks;
		nowtimes				= System.DateTime.FromBinary (this.nowTicks);
		timeDiff				= EndTime - nowtimes;
		S_Shop.uilRamainTime.text = "あと";
		// Days are shown only when at least one remains; hours, minutes and seconds are always
		// shown.
		if (timeDiff.Days > 0) {
			S_Shop.uilRamainTime.text += timeDiff.Days + "日";
		}
		S_Shop.uilRamainTime.text += timeDiff.Hours + "時間" + timeDiff.Minutes + "分" + timeDiff.Seconds + "秒 使えます";
		Invoke ("showRemainTime", 1f);
	}

	void setBgItem(string[] strArrArg){
		changeBg (int.Parse (strArrArg [0]), 3f);
		S_Shop.goCheck.SetActive (true);
		this.getBgImg(ref S_Shop.goObj);
		this.getBgImg(ref goShopMain);
	}

	/// <summary>
	/// strArrArg[1] is the page number; the price lookup uses page-2, the same index as
	/// changeShopDetail.
	/// </summary>
	void buyConfirm(string[] strArrArg){
		S_Shop.goObj.SetActive (false);
		goBuyConfirm								= MyMethod.setInstantiate("Shop/BuyConfirm");
		MyMethod.setParrent (ref goBuyConfirm, ref goPanel5, Vector3.one, Vector3.zero, "Under");
		goBuyConfirm.transform.FindChild ("Item").gameObject.GetComponent<UISprite>().spriteName = "shop_interior" + strArrArg [1];
		goBuyConfirm.transform.FindChild ("MoneyTxt").gameObject.GetComponent<UILabel>().text	= this.getItemPrice (int.Parse (strArrArg [1]) - 2).ToString();
		// If money is too low, Yes and No are hidden and a warning is shown. Otherwise the Yes
		// button gets these arguments.
		if (gcPP.iHaveMoney < getItemPrice (int.Parse (strArrArg [1]) - 2)) {
			goBuyConfirm.transform.FindChild ("Yes").gameObject.SetActive (false);
			goBuyConfirm.transform.FindChild ("No").gameObject.SetActive (false);
			goBuyConfirm.transform.FindChild ("Warning").gameObject.SetActive (true);
		} else {
			goBuyConfirm.transform.FindChild ("Yes").gameObject.GetComponent<BtnMng> ().strArrArg = strArrArg;
		}
	}

	void delBuyConfirm(){
		Destroy (goBuyConfirm);
		goBuyConfirm		= null;
		S_Shop.goObj.SetActive (true);
	}

	/// <summary>
	/// Marks the item bought and subtracts its price by adding a negative amount.
	/// </summary>
	void buyShopItem(string[] strArrArg){
		gcPP.setBuyItemArr (int.Parse (strArrArg [1])-2, true);
		gcPP.setPPAddMoneyPlus ((getItemPrice (int.Parse (strArrArg [1])-2)) * -1);
		updateMoneytext();
		// Adds iItemLimit days in seconds (3600×24 per day) to the current value. The result is
		// saved under the key that showRemainTime reads.
		long itemEndTime						= gcNT.getNowMathTicks () + 3600 * iItemLimit * 24;
		PlayerPrefs.SetString ("ItemLimit_" + int.Parse (strArrArg [1]).ToString (), itemEndTime.ToString ());
		goBuyConfirm.transform.FindChild ("Mng").gameObject.GetComponent<UILabel>().text		= "以下のインテリアを購入しました！";
		goBuyConfirm.transform.FindChild ("Yes").gameObject.SetActive (false);
		goBuyConfirm.transform.FindChild ("No").gameObject.SetActive (false);
		goBuyConfirm.transform.FindChild ("Warning").gameObject.SetActive (true);
		// The confirm dialog is reused as a result: the buttons are hidden and the warning label
		// is shown blank.
		goBuyConfirm.transform.FindChild ("Warning").GetComponent<UILabel> ().text	= string.Empty;
		// bBuyFlg makes the redraw below spawn the "Buy" mark. The "Buy" action is not First, plus
		// or minus, so the current page stays.
		bBuyFlg								= true;
		this.changeShopDetail(new string[]{"Buy", "1"});
		this.setBgItem(new string[]{strArrArg [1]});
		getBgImg(ref goShopMain);
		// Reserves a local push under the same "ItemLimit_" key used for the expiry.
		gcPush.reserveMainteLocalPush ("ItemLimit_" + strArrArg [1]);
	}

}
