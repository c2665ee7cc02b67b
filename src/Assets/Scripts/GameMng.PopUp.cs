/*
 * Opens and closes the game's pop-up panels (menu, hint, option, shop, fishing, help, food,
 * warning and common text) as one part of GameMng. A typical open path instantiates a prefab,
 * parents it under goPanel4 or goPanel5, turns off the bubble particles, calls
 * gcBM.setTimeAddFlg(false) and NendAdNative_View(false); the close path turns those back on,
 * destroys the object and nulls its field. popUpChk reads several of those same fields and state
 * flags, so a field left non-null blocks the pop-ups that check it. Button handlers receive string
 * arrays from BtnMng, where "1" in the first slot usually means open and any other value means
 * close.
 */
using UnityEngine;
using System.Collections;
using MyLibrary.MyDataType;
using MyLibrary_CSVLoad;
using System;
using MyLibrary;

public partial class GameMng : GamePropertyMng
{
	//BackgroundImg差し替え
	private void setMoneyBg(GameObject goParrent,bool bForward)
	{
		// Forward mode moves the money background into the given pop-up at depth 170/175 so it
		// draws above that panel. Turning it off and then on after reparenting makes Unity run its
		// disable and enable callbacks again.
		if(bForward)
		{
			S_Header.S_Status.goMoneyBg.gameObject.GetComponent<UISprite>().depth = 170;
			S_Header.S_Status.uilMoneyText.depth = 175;
			MyMethod.setParrent(ref S_Header.S_Status.goMoneyBg, ref goParrent, Vector3.one, new Vector3(208.8f, 443.0f, 0.0f), "Under");
			S_Header.S_Status.goMoneyBg.SetActive(false);
			S_Header.S_Status.goMoneyBg.SetActive(true);
		}else{
			// Back mode returns the money background to the status header at the lower depths
			// 12/15 and re-enables its sprite.
			S_Header.S_Status.goMoneyBg.gameObject.GetComponent<UISprite>().depth = 12;
			S_Header.S_Status.uilMoneyText.depth = 15;
			MyMethod.setParrent(ref S_Header.S_Status.goMoneyBg, ref S_Header.S_Status.goObj, Vector3.one, new Vector3(190.7f, 267.7f, 0.0f), "Under");
			S_Header.S_Status.goMoneyBg.gameObject.GetComponent<UISprite>().enabled = true;
		}
	}

	/// <summary>
	/// Does nothing unless a food selection is pending. Character slots are 1-based in gcPP but
	/// 0-based in S_ObjChara, so with iUserGrowMax 3 it checks charas 1..3 and resets
	/// S_ObjChara[0..2].
	/// </summary>
	public void offFoodSelectflg ()
	{
		if(foodSelectFlg == true)
		{
			foodSelectFlg = false;
			Destroy(goFoodMsg);
			goFoodMsg = null;
			for (int i = 0; i < gcPP.iUserGrowMax; i++) 
			{
				if (gcPP.isCharaActive(i + 1) == true) 
				{
					//マウスオーバー用のスクリプトは、selectfoodの残骸のため、仕方なくunderの関数を呼んでいる。
					S_ObjChara[i].goObjImgChara.GetComponent<BtnMng>().strFuncName = "ctrlPopUpCharaDetail";
				}
			}
		}
	}
	
	//他のPOPが出ていない場合にTrueを返す。
	public bool popUpChk()
	{
		// Only some pop-up fields are checked here (goMenu, goHint and goFishing are not), which
		// is why ctrlMenu and ctrlPopUpShopMain also test goMenu themselves.
		if(
			foodEating ||
			!gcPP.isTutorailEnd() ||
			bEvoFlg ||
			S_Help.goObj != null ||
			goShopMain != null ||
			goOption != null ||
			goBookList != null
		)
		{
			return false;
		}

		return true;
	}
	
	/// <summary>
	/// ポップアップメニューの表示・消去
	/// - strFuncName に指定して使用する
	/// </summary>
	/// <param name="strArg">StrArr既定.</param>
	private void ctrlMenu(string[] strArg)
	{
		// "1" opens the menu; any other value closes it. Opening is refused while another pop-up
		// is up or a menu already exists, so at most one menu instance is kept in goMenu.
		if(strArg[0] == "1")
		{
			if(!popUpChk() || goMenu != null){
				return;
			}
			
			goMenu = MyMethod.setInstantiate(strCommonResPath + "Menu");
			MyMethod.setParrent(ref goMenu, ref goPanel4, Vector3.one, Vector3.zero, "Under");

			showInterS();

			offFoodSelectflg();
			AdsManager.instance.NendAdNative_View(false);
			goBubbleParticle.SetActive(false);
		}
		else
		{
			goBubbleParticle.SetActive(true);
			gcBM.setTimeAddFlg(true);
			AdsManager.instance.NendAdNative_View(true);

			Destroy(goMenu);
			goMenu = null;
		}
	}
	
	// *******  追加・ヒント  *******
	private void ctrlHint(string[] strArg)
	{
		// Opening the hint does not go through popUpChk. Characters and scene objects are hidden
		// while it is shown and restored on close.
		if(strArg[0] == "1")
		{
			goHint = MyMethod.setInstantiate(strCommonResPath + "Hint");
			MyMethod.setParrent(ref goHint, ref goPanel5, Vector3.one, Vector3.zero, "Under");
			charaOnOff(false);
			ObjOnOff(false);
			
			showInterS();	
			
			offFoodSelectflg();
			
			AdsManager.instance.NendAdNative_View(false);
			goBubbleParticle.SetActive(false);
			getBgImg(ref goHint);
			
			// When purchase slot 5 is owned, the hint's Shop button is greyed out and its collider
			// disabled so it can no longer be pressed.
			if(gcPP.getPurchaseArr(5)==true)
			{
				goHint.transform.FindChild("Shop").gameObject.GetComponent<UISprite>().color = new Color32(125,125,125,255);
				goHint.transform.FindChild("Shop").gameObject.GetComponent<BoxCollider>().enabled = false;
			}
		}
		else
		{
			ObjOnOff(true);
			charaOnOff(true);
			goBubbleParticle.SetActive(true);
			gcBM.setTimeAddFlg(true);
			AdsManager.instance.NendAdNative_View(true);

			Destroy(goHint);
			goHint = null;
		}
	}
	
	//海ガメに乗り込みます。
	private IEnumerator callTsuribori()
	{
		// Runs as a coroutine. bFishing is set before the panel exists, and destroyTsuribori
		// clears it. The shop main panel is only hidden, not destroyed, so closing fishing can
		// show it again.
		bFishing = true;

		goBubbleParticle.SetActive(false);
		gcBM.setTimeAddFlg(false);
		//--START:BgImage隠し 2014.4.24
		goShopMain.SetActive(false);
		//--E.N.D
		goFishing = MyMethod.setInstantiate("Shop/Fishing") ;
		MyMethod.setParrent(ref goFishing, ref goPanel4, Vector3.one, Vector3.zero, "Under");
		goFishing.transform.FindChild("TicketNum").gameObject.GetComponent<UILabel>().text = gcPP.getTicketNum().ToString();
		// Holds the five fishing character slots; the loop below fills every index 0..4.
		S_FishingObjChara = new ObjCharaType[5];	//最大5体をここに入れる。
		getBgImg(ref goFishing);
		
		// The money objects are looked up lazily and cached in S_Header.S_Status, so setMoneyBg
		// below has a non-null object to move even when no earlier screen cached it.
		if(S_Header.S_Status.goMoneyBg==null)	//ステータスextentionにアクセス＆変数展開されているかは、このif文でやるべき
		{										//これをしないとfoodextentionの前に使用された際にエラーが起きる
			S_Header.S_Status.goMoneyBg = S_Header.S_Status.goObj.transform.FindChild("MoneyBg").gameObject;
			S_Header.S_Status.goMoneyText = S_Header.S_Status.goMoneyBg.transform.FindChild("MoneyTxt").gameObject;
			S_Header.S_Status.uilMoneyText = S_Header.S_Status.goMoneyText.GetComponent<UILabel>();
			S_Header.S_Status.uilMoneyText.text = gcPP.iHaveMoney.ToString();
		}
		setMoneyBg(goFishing, true);
		
		// Each slot caches its child components, then gets sprite depths 175+i*2 for the body and
		// 176+i*2 for the mouth: i=0 gives 175/176 and i=4 gives 183/184, so each mouth draws just
		// above its own body.
		for(int i=0;i<5;i++)
		{
			S_FishingObjChara[i].goObj = goFishing.transform.FindChild("Chara" + (i+1).ToString()).gameObject;
			S_FishingObjChara[i].AquariumCharaScript = S_FishingObjChara[i].goObj.GetComponent<AquariumCharaCtrl>();
			S_FishingObjChara[i].twpObj = S_FishingObjChara[i].goObj.GetComponent<TweenPosition>();
			S_FishingObjChara[i].goObjImgChara = S_FishingObjChara[i].goObj.transform.FindChild("ImgChara").gameObject;
			S_FishingObjChara[i].bcObjImgChara = S_FishingObjChara[i].goObjImgChara.GetComponent<BoxCollider>();
			S_FishingObjChara[i].twpObjImgChara = S_FishingObjChara[i].goObjImgChara.GetComponent<TweenPosition>();
			S_FishingObjChara[i].uisObjImgChara = S_FishingObjChara[i].goObjImgChara.GetComponent<UISprite>();
			S_FishingObjChara[i].uisaObjImgChara = S_FishingObjChara[i].goObjImgChara.GetComponent<UISpriteAnimation>();
			S_FishingObjChara[i].uiaImgChara = S_FishingObjChara[i].goObjImgChara.GetComponent<UIAtlas>();
			
			S_FishingObjChara[i].goObjImgMouth = S_FishingObjChara[i].goObj.transform.FindChild("ImgChara/ImgMouth").gameObject;
			S_FishingObjChara[i].uisObjImgMouth = S_FishingObjChara[i].goObjImgMouth.GetComponent<UISprite>();
			S_FishingObjChara[i].uiaImgMouth = S_FishingObjChara[i].goObjImgMouth.GetComponent<UIAtlas>();
			S_FishingObjChara[i].uisaObjImgMouth = S_FishingObjChara[i].goObjImgMouth.GetComponent<UISpriteAnimation>();
			
			S_FishingObjChara[i].uisObjImgChara.depth = 175+i*2;
			S_FishingObjChara[i].uisObjImgMouth.depth = 176+i*2;
			
			// A 0.1 s wait between slots spreads the five setups over about half a second. The
			// panel can be destroyed during a wait, so the check right after stops the coroutine
			// before it touches a missing object.
			yield return new WaitForSeconds(.1f);
			if(goFishing == null){yield break;}	//準備中につりぼりが閉じられた
			S_FishingObjChara[i].AquariumCharaScript.setCharaAutoMove(S_FishingObjChara[i]);
		}
		
		// When the grown count has reached iUserGrowMax, a FishingMax dialog is laid over
		// goPanel5.
		if(gcPP.iUserGrowMax <= gcPP.getGrowNum())
		{
			goFishingMax = MyMethod.setInstantiate("Shop/FishingMax");
			MyMethod.setParrent(ref goFishingMax, ref goPanel5, Vector3.one, Vector3.zero, "Under");
			
			// If neither purchase slot 2 nor 4 is owned, the dialog's shop button is shown.
			// Otherwise the message is replaced with fixed text, left-aligned at size 30, and the
			// button switches to the OK sprite.
			if(!gcPP.getPurchaseArr(2) && !gcPP.getPurchaseArr(4)){//FUGU_WAITとFUGU_MAXをチェック。両方してされていないときには、FUGU_SHOP購入導線を開く
				goFishingMax.transform.FindChild("ShopBtn").gameObject.SetActive(true);
			}else{
				GameObject goMng = goFishingMax.transform.FindChild("Mng").gameObject;
				UILabel uilMng = goMng.GetComponent<UILabel>();
				
				uilMng.text = "水槽がいっぱいになってしまいました。\r\nフグは最大3匹までしか飼えないので今いるフグを育てましょう！";
				
				goFishingMax.transform.FindChild("ButtonOK").gameObject.GetComponent<UISprite>().spriteName = "button_ok";
				uilMng.fontSize = 30;
				uilMng.alignment = NGUIText.Alignment.Left;
				MyMethod.setLocalPosition(ref goMng, new Vector3(0f,40f,0f));
			}
		}
		
		AdsManager.instance.NendAdNative_View(false);
	}
	
	/// <summary>
	/// Removes the full-tank dialog first, then tears down the fishing panel and reapplies the shop
	/// main background.
	/// </summary>
	private void delFishingMax()
	{
		Destroy(goFishingMax);
		goFishingMax = null;
		destroyTsuribori();
		getBgImg(ref goShopMain);
	}
	
	// *******  OPTION  *******
	private void ctrlOption(string[] strArg)
	{
		// Opening is gated by popUpChk. The option panel goes on goPanel5 and hides characters and
		// scene objects until it is closed.
		if(strArg[0] == "1")
		{
			if(!popUpChk()){
				return;
			}
			showInterS();	
			
			offFoodSelectflg();
			
			AdsManager.instance.NendAdNative_View(false);
			goBubbleParticle.SetActive(false);
			gcBM.setTimeAddFlg(false);
			
			goOption = MyMethod.setInstantiate(strCommonResPath + "Option");
			MyMethod.setParrent(ref goOption, ref goPanel5, Vector3.one, Vector3.zero, "Under");
			charaOnOff(false);
			ObjOnOff(false);
			getBgImg(ref goOption);
			
			// Audio setting 1 is treated as sound on. The Sound button's argument is set to the
			// opposite value, so the next press sent to setAudio toggles the setting.
			if(gcPP.getPPAudioSetting() == 1)
			{
				goOption.transform.FindChild("Sound").gameObject.GetComponent<BtnMng>().strArrArg[0] = "0";
				goOption.transform.FindChild("Sound/Check").gameObject.SetActive(true); //あらわれてくるマルのことね
			}
			else
			{
				goOption.transform.FindChild("Sound").gameObject.GetComponent<BtnMng>().strArrArg[0] = "1";
				goOption.transform.FindChild("Sound/Check").gameObject.SetActive(false); //あらわれてくるマルのことね

			}
		}
		else
		{
			ObjOnOff(true);
			charaOnOff(true);
			goBubbleParticle.SetActive(true);
			gcBM.setTimeAddFlg(true);
			AdsManager.instance.NendAdNative_View(true);
			
			Destroy(goOption);
			goOption = null;
		}
	}
	
	/// <summary>
	/// Int32.Parse throws on a non-numeric argument, so the button argument must be a number. "0"
	/// stops and destroys all audio and unloads unused assets; any other value restarts the normal
	/// BGM. Either way the button argument flips for the next press.
	/// </summary>
	private void setAudio(string[] strArg)
	{
		gcPP.setPPAudioSetting(System.Int32.Parse(strArg[0]));
		if(strArg[0]=="0")
		{
			AudioManager.instance._Audio_StopALL();
			AudioManager.instance._Audio_DestroyALL();
			Resources.UnloadUnusedAssets();
			goOption.transform.FindChild("Sound").gameObject.GetComponent<BtnMng>().strArrArg[0] = "1";
			goOption.transform.FindChild("Sound/Check").gameObject.SetActive(false);
		}
		else
		{
			goOption.transform.FindChild("Sound").gameObject.GetComponent<BtnMng>().strArrArg[0] = "0";
			goOption.transform.FindChild("Sound/Check").gameObject.SetActive(true);
			setBgm(getNomarlBGMName(), true);
		}
	}
	
	/// <summary>
	/// strArg[1] names where the call came from: "1" closes the full-tank dialog and fishing, and
	/// "2" closes the hint unless its detail view is open. strArg[0] is the target shop page
	/// number.
	/// </summary>
	private void goShopDetail(string[] strArg)
	{
		if(strArg[1] == "1")
		{
			delFishingMax();
			destroyTsuribori();
		}else if(strArg[1] == "2"){
			if(GameObject.FindWithTag("Hint").GetComponent<Hint>().bHintDetailOpenFlg == true){
				return;
			}
			ctrlHint(new string[]{"2"});
		}
		
		// The item panel is built and shown for category "2" first. Then iShopPageNo is
		// overwritten and changeShopDetail runs again with "plus", and the first page dot sprite
		// is reset.
		setBgm("Shop", true);
		if(goShopMain == null)
		{
			ctrlPopUpShopMain();
		}
		ctrlPopUpItem(new string[]{"1","2"});
		iShopPageNo = System.Int32.Parse(strArg[0]);
		changeShopDetail(new string[]{"plus","2"});
		S_Shop.goObj.transform.FindChild("PageDotGrid/Dot1").gameObject.GetComponent<UISprite>().spriteName = "bottom_point1";
		
		AdsManager.instance.NendAdNative_View(false);
	}
	
	//海ガメからしまいます。
	private void destroyTsuribori()
	{
		// While bFishingNow is true the fishing panel cannot be closed, and none of the state
		// below is restored.
		if(bFishingNow == true){
			return;
		}
		
		// The money background goes back to the header before the fishing panel that holds it is
		// destroyed, so it is not destroyed along with its parent.
		setMoneyBg(S_Header.S_Status.goObj, false);		//BackgroundImg差し替え
		if(goFishing != null)
		{
			Destroy(goFishing);
			goFishing = null;
		}
		if(goShopMain != null)	//--START:BgImage隠し 2014.4.24
		{
			goShopMain.SetActive(true);
		}
		getBgImg(ref goShopMain);//--E.N.D
		
		goBubbleParticle.SetActive(true);
		gcBM.setTimeAddFlg(true);
		bFishing = false;
	}
	
	private void ctrlPopUpShopMain()
	{
		// Like ctrlMenu, this refuses to open over another pop-up or an open menu. It also
		// switches the BGM to the shop track.
		if(!popUpChk() || goMenu != null){
			return;
		}
		charaOnOff(false);
		ObjOnOff(false);
		showInterS();
		
		offFoodSelectflg();
		
		AdsManager.instance.NendAdNative_View(false);
		goBubbleParticle.SetActive(false);
		gcBM.setTimeAddFlg(false);
		goShopMain = MyMethod.setInstantiate("Shop/ShopMain");
		MyMethod.setParrent(ref goShopMain, ref goPanel4, Vector3.one, Vector3.zero, "Under");
		getBgImg(ref goShopMain);
		setBgm("Shop", true);
	}
	
	private void ctrlPopUpHelp(string[] strArg)
	{
		// An already open help panel skips popUpChk, because popUpChk itself returns false while
		// S_Help.goObj exists. Without this, page turns would be rejected.
		if(S_Help.goObj == null && !popUpChk()){	//開いているヘルプのページ送りは通す
			return;
		}
		offFoodSelectflg();
		showInterS();
		AdsManager.instance.NendAdNative_View(false);

		goBubbleParticle.SetActive(false);
		gcBM.setTimeAddFlg(false);
		
		
		// The help prefab and its arrow buttons are built and cached only once; later calls just
		// repaginate.
		if(S_Help.goObj == null)
		{
			S_Help.goObj = MyMethod.setInstantiate(strCommonResPath + "Help");
			MyMethod.setParrent(ref S_Help.goObj, ref goPanel4, Vector3.one, Vector3.zero, "Under");
			
			S_Help.uisLeftBtn = S_Help.goObj.transform.FindChild("Left").gameObject.GetComponent<UISprite>();
			S_Help.uisRightBtn = S_Help.goObj.transform.FindChild("Right").gameObject.GetComponent<UISprite>();
			S_Help.bcLeftBtn = S_Help.goObj.transform.FindChild("Left").gameObject.GetComponent<BoxCollider>();
			S_Help.bcRightBtn = S_Help.goObj.transform.FindChild("Right").gameObject.GetComponent<BoxCollider>();
			getBgImg(ref S_Help.goObj);
		}
		
		TextChange.Instance.readHelpText();
		
		// The entry two before the end holds the total entry count in its first field. With 13
		// entries and iHelpNumInPage 6, iHelpPageMax = ceil(13/6.0) = 3.
		string[] sArr = TextChange.Instance.getHelpDetail(TextChange.Instance.getHelpRength()-2);
		iHelpPageMax = Mathf.CeilToInt(int.Parse(sArr[0]) / (float)iHelpNumInPage);
		
		// "First" resets to page 1, while "plus" and "minus" step the page. A step past either end
		// is clamped and returns early, leaving the shown page unchanged.
		if(strArg[0] == "First")
		{
			iHelpPage = 1;
		}else if(strArg[0] == "plus")
		{
			iHelpPage++;
			if(iHelpPage > iHelpPageMax)
			{
				iHelpPage = iHelpPageMax;
				return;
			}
		}else if(strArg[0] == "minus"){
			iHelpPage--;
			if(iHelpPage <= 0)
			{
				iHelpPage = 1;
				return;
			}
		}
		
		
		// The left arrow is greyed and disabled on page 1, and the right arrow on the last page or
		// when there is only one page.
		if(iHelpPage == 1)
		{
			S_Help.bcLeftBtn.enabled = false;
			S_Help.uisLeftBtn.color = new Color32(120,120,120,255);
		}else{
			S_Help.bcLeftBtn.enabled = true;
			S_Help.uisLeftBtn.color = new Color32(255,255,255,255);
		}
		
		if(iHelpPage==iHelpPageMax || iHelpPageMax == 1)
		{
			S_Help.bcRightBtn.enabled = false;
			S_Help.uisRightBtn.color = new Color32(120,120,120,255);
		}else{
			S_Help.bcRightBtn.enabled = true;
			S_Help.uisRightBtn.color = new Color32(255,255,255,255);
		}
		
		

		int icnt = 1;
		
		// The scan starts at row 1+(page-1)*iHelpNumInPage, so page 2 with 6 per page starts at
		// row 7. Only rows marked START fill the slots Help1, Help2 and so on, and the loop stops
		// once iHelpNumInPage slots are filled.
		for(int i=1 + (iHelpPage-1)*iHelpNumInPage;i<TextChange.Instance.getHelpRength()-1;i++)
		{
			sArr = TextChange.Instance.getHelpDetail(i);
			if(sArr[3] == "START")
			{
				S_Help.goObj.transform.FindChild("BtnGrid/Help" + icnt.ToString()).gameObject.GetComponent<BtnMng>().strArrArg = new string[]{"First", sArr[0]};
				S_Help.goObj.transform.FindChild("BtnGrid/Help" + icnt.ToString() + "/Text").gameObject.GetComponent<UILabel>().text = sArr[1];
				icnt ++;
				if(iHelpNumInPage < icnt)break;
			}
		}
	}
	
	private void destroyHelp()
	{
		// The help panel stays open while its detail view exists.
		if(S_Help.goDetail != null){
			return;
		}
		
		Destroy(S_Help.goObj);
		S_Help.goObj = null;
		goBubbleParticle.SetActive(true);
		gcBM.setTimeAddFlg(true);
		AdsManager.instance.NendAdNative_View(true);
	}
	
	public void ctrlPopUpItem(string[] strArrArg)
	{
		// "1" hides shop main and builds the Shop1 item panel on goPanel5, caching its children in
		// S_Shop. Both arrow buttons receive strArrArg[1] as their second argument so paging stays
		// in the same category.
		if (strArrArg[0] == "1") {
			if (goShopMain != null) {	//--START:BgImage隠し 2014.4.24
				goShopMain.SetActive (false);
			}//--E.N.D
			S_Shop.goObj = MyMethod.setInstantiate ("Shop/Shop1");
			MyMethod.setParrent (ref S_Shop.goObj, ref goPanel5, Vector3.one, Vector3.zero, "Under");
			setMoneyBg (S_Shop.goObj, true);	//BackgroundImg差し替え

			S_Shop.goItem = S_Shop.goObj.transform.FindChild("Item").gameObject;
			S_Shop.uisItem = S_Shop.goItem.GetComponent<UISprite>();
			S_Shop.goPrice = S_Shop.goObj.transform.FindChild("Price").gameObject;
			S_Shop.uisPrice = S_Shop.goPrice.GetComponent<UISprite>();
			S_Shop.bmPrice = S_Shop.goPrice.GetComponent<BtnMng>();
			S_Shop.bcPrice = S_Shop.goPrice.GetComponent<BoxCollider>();
			S_Shop.uisShopTitle = S_Shop.goObj.transform.FindChild ("ShopTitle").gameObject.GetComponent<UISprite> ();

			getBgImg (ref S_Shop.goObj);
			S_Shop.goRightBtn = S_Shop.goObj.transform.FindChild ("Right").gameObject;
			S_Shop.bmRightBtn = S_Shop.goRightBtn.GetComponent<BtnMng> ();
			S_Shop.bmRightBtn.strArrArg [1] = strArrArg [1];
			S_Shop.uisRightBtn = S_Shop.goRightBtn.GetComponent<UISprite> ();
			S_Shop.bcRightBtn = S_Shop.goRightBtn.GetComponent<BoxCollider> ();
			S_Shop.goLeftBtn = S_Shop.goObj.transform.FindChild ("Left").gameObject;
			S_Shop.bmLeftBtn = S_Shop.goLeftBtn.GetComponent<BtnMng> ();
			S_Shop.bmLeftBtn.strArrArg [1] = strArrArg [1];
			S_Shop.uisLeftBtn = S_Shop.goLeftBtn.GetComponent<UISprite> ();
			S_Shop.bcLeftBtn = S_Shop.goLeftBtn.GetComponent<BoxCollider> ();
			S_Shop.goBuy = S_Shop.goObj.transform.FindChild ("Buy").gameObject;
			S_Shop.uisBuy = S_Shop.goBuy.GetComponent<UISprite> ();
			S_Shop.goUseBtn = S_Shop.goObj.transform.FindChild ("UseBtn").gameObject;
			S_Shop.bmUseBtn = S_Shop.goUseBtn.GetComponent<BtnMng> ();
			S_Shop.goCheck = S_Shop.goUseBtn.transform.FindChild ("Check").gameObject;
			S_Shop.goRamainTime = S_Shop.goObj.transform.FindChild ("RamainTime").gameObject;
			S_Shop.uilRamainTime = S_Shop.goRamainTime.GetComponent<UILabel> ();
			S_Shop.goMaintenance = S_Shop.goObj.transform.FindChild ("Maintenance").gameObject;
			S_Shop.goDebugbtn = S_Shop.goObj.transform.FindChild ("DebugBtn").gameObject;

			changeShopDetail (new string[]{"First",strArrArg[1]});
		
		}	else {
			// Closing brings shop main back, creating it if needed. It cancels the pending
			// showRemainTime invoke and hands destruction of the item panel to the scDestroyShop
			// coroutine.
			if (goShopMain == null) {
				AdsManager.instance.NendAdNative_View (false);
				goBubbleParticle.SetActive (false);
				gcBM.setTimeAddFlg (false);
				goShopMain = MyMethod.setInstantiate ("Shop/ShopMain");
				MyMethod.setParrent (ref goShopMain, ref goPanel4, Vector3.one, Vector3.zero, "Under");
			}

			getBgImg (ref goShopMain);

			//destory timer
			if (IsInvoking ("showRemainTime")) {		//get remain-time
				CancelInvoke ("showRemainTime");
			}

			//destroy shop panel
			if (S_Shop.goObj != null) {
				StartCoroutine ("scDestroyShop");
			}
		}
	}
	
	public void ctrlPopUpFood(string[] strArrArg)
	{
		// Before the tutorial ends, this returns unless iTutorialStep is 1 and the call is either
		// a close or a request for food "1".
		if(!gcPP.isTutorailEnd() && strArrArg[1] != "1" &&
		   strArrArg[0] == "1" 											||
		   
		   !gcPP.isTutorailEnd() && gcPP.iTutorialStep != 1)
		{
			return;
		}
		
		// The panel cannot open or close during eating, evolution or the good-bye sequence.
		if(foodEating || bEvoFlg || bGoodByeFlg){
			return;
		}
		
		if(foodSelectFlg){
			foodSelectFlg = false;
			Destroy(goFoodMsg);
			goFoodMsg = null;
		}
		
		bool bArg = false;
		
		// "0" closes the panel and stops and destroys all voices; any other value opens it.
		if(strArrArg[0] == "0")
		{
			bArg = false;
			AudioManager.instance._VOICE_StopALL(false);
			AudioManager.instance._VOICE_DestroyALL(false);
		}else{
			bArg = true;
		}
		
#region 餌の選択項目を表示させる
		if(bArg == true)
		{
			for(int i=0;i<gcPP.iUserGrowMax;i++)
			{
				if(gcPP.isCharaActive(i+1) == true){
					//マウスオーバー用のスクリプトは、selectfoodの残骸のため、仕方なくunderの関数を呼んでいる。
					S_ObjChara[i].goObjImgChara.GetComponent<BtnMng>().strFuncName = "ctrlPopUpCharaDetail";
				}
			}
			
			AdsManager.instance.NendAdNative_View(false);
			gcBM.setTimeAddFlg(false);
			if(!gcPP.isTutorailEnd())
			{
				Destroy(goTutoArrow);
				goTutoArrow = null;
			}
			
			sFoodNo = strArrArg[1];
			S_FoodPanel.goObj = MyMethod.setInstantiate(strGameResPath + "Food/FoodPanel") ;
			MyMethod.setParrent(ref S_FoodPanel.goObj, ref goPanel4, Vector3.one, Vector3.zero, "Under");
			S_FoodPanel.goObjFoodImg = S_FoodPanel.goObj.transform.FindChild("FoodImg").gameObject;
			S_FoodPanel.uisFoodImg = S_FoodPanel.goObjFoodImg.GetComponent<UISprite>();
#endregion
			S_FoodPanel.uisFoodImg.spriteName = "window_food" + strArrArg[1];
			S_FoodPanel.goObj.transform.FindChild("Use").gameObject.GetComponent<BtnMng>().strArrArg = new string[]{strArrArg[1]};
			
			goTmp = null;
			
			// Food numbers are 1-based, so food "2" reads iFooodPrice[1]. When that price is above
			// the money held, the Use button is disabled and greyed.
			if(iFooodPrice[System.Int32.Parse(sFoodNo)-1] > gcPP.iHaveMoney)
			{
				S_FoodPanel.goObj.transform.FindChild("Use").gameObject.GetComponent<BoxCollider>().enabled = false;
				S_FoodPanel.goObj.transform.FindChild("Use").gameObject.GetComponent<UISprite>().color = new Color32(120,120,120,255);
			}
		}
		
		else if(S_FoodPanel.goObj != null)
		{
			offFoodSelectflg();
			AdsManager.instance.NendAdNative_View(true);

			StartCoroutine("scDestroyFoodPanel");
		}
	}
	
	/// <summary>
	/// The warning opens with no popUpChk gate. The Img sprite is cached in uisWarning for other
	/// code to set.
	/// </summary>
	private void ctrlPopUpWarning()
	{

		goWarning = MyMethod.setInstantiate(strCommonResPath + "Warning");
		MyMethod.setParrent(ref goWarning, ref goPanel5, Vector3.one, Vector3.zero, "Under");
		
		uisWarning = goWarning.transform.FindChild("Img").gameObject.GetComponent<UISprite>();
	}
	
	private void DestroyWarning()
	{
		Destroy(goWarning);
		goWarning = null;
		AdsManager.instance.NendAdNative_View(true);
	}
	
	/// <summary>
	/// The text object is created once and reused, so repeated calls only replace the label text.
	/// The string passes through _TextReplacement with '@' as its marker.
	/// </summary>
	public void ctrlPopUpCommonText(string str="")
	{
		if(goCommonText == null)
		{
			goCommonText = MyMethod.setInstantiate(strCommonResPath + "CommonText");
			MyMethod.setParrent(ref goCommonText, ref goPanel5, Vector3.one, Vector3.zero, "Under");
			uilCommonText = goCommonText.transform.FindChild("Text").gameObject.GetComponent<UILabel>();
		}
		
		uilCommonText.text = MyCSVLoad._TextReplacement(str,'@');
	}
	
	/// <summary>
	/// Clearing the field lets the next ctrlPopUpCommonText call build a fresh object.
	/// </summary>
	public void DestroyCommonText()
	{
		Destroy(goCommonText);
		goCommonText = null;
	}
	
}
