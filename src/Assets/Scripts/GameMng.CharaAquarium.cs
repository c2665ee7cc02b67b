/*
 * Builds the player's characters and the screens that temporarily replace the main scene. For each
 * active slot, createChara reads saved values from gcPP and PlayerPrefs into S_CharaData,
 * instantiates a prefab into S_ObjChara, caches its components with setCharaProperty and picks
 * sprites with setCharaSprite. Both arrays are indexed by slot number minus one, while gcPP and
 * the PlayerPrefs keys use the 1-based slot number. ObjOnOff hides and restores the main scene
 * around the book list, aquarium and certificate screens. chkDecreaseTime and chkDirtyEvoTime are
 * time checks that lower fullness or evolve a character, sharing the scratch fields sCharaNo,
 * tmpCharaData and tmp_S_ObjChara with the sprite code.
 */
using UnityEngine;
using System;
using System.Collections;

public partial class GameMng : GamePropertyMng {

//=================================================================
//	キャラの生成
//=================================================================
	public void createChara(){

		// createChara can run before the managers are set up, so initialiseMng is called to fill
		// gcPP before anything reads it.
		if(!gcPP){
			initialiseMng();
		}

		// Until the tutorial is finished, every call resets quality to 70 and writes 1 to the
		// Chara1Active key.
		if(!gcPP.isTutorailEnd()){
			gcPP.setQuality(70); //ちゅーとりあるがおわっていないときは70にする。
			PlayerPrefs.SetInt("Chara1Active",1);
		}

		//-----
		for(int i=0;i<gcPP.iUserGrowMax;i++){
			
			// Slot numbers passed to gcPP are 1-based, so array index i stands for slot i+1.
			if(gcPP.isCharaActive(i+1)){//アクティブだったら

				//-----
				//キャラを削除
				//-----
				if(S_ObjChara[i].goObj) {
					// Destroy only takes effect at the end of the frame, so the reference is
					// cleared by hand; this lets the following check pass in the same frame and
					// rebuild the character instead of keeping the old one.
					Destroy(S_ObjChara[i].goObj);
					S_ObjChara[i].goObj = null;
				}
				//-----
				if(!S_ObjChara[i].goObj) {
					//-----
					//データ取り出して変数に格納
					//-----
					S_CharaData[i] = new MyLibrary.MyDataType.CharaData();
					// setCharaData takes the 1-based slot number and fills the new record from
					// storage.
					setCharaData(ref S_CharaData[i],i+1); //====
					//-----
					//生成
					//-----
					if(S_CharaData[i].growingFlg){
						// The prefab path carries the slot number: when growingFlg is true, slot 3
						// loads "Chara/CharaGrow3" under strGameResPath, otherwise "Chara/Chara3".
						S_ObjChara[i].goObj		= MyLibrary.MyMethod.setInstantiate(strGameResPath+"Chara/CharaGrow"+(i+1));	//成長前のオブジェクトの生成
					}else{
						S_ObjChara[i].goObj		= MyLibrary.MyMethod.setInstantiate(strGameResPath+"Chara/Chara"+(i+1));	//おとながらのオブジェクトの生成
					}
					//-----
					MyLibrary.MyMethod.setParrent(ref S_ObjChara[i].goObj		, ref goPanel2, Vector3.one,new Vector3(UnityEngine.Random.Range(-200,200),UnityEngine.Random.Range(-200,200),0),"Under");			//親とポジションの大きさなど設定
					
					//-------------------
					//デバック用番号の表示
					//-------------------
					if(gcApp.bDebug){
						// In debug builds only, a label showing the slot number is attached 11
						// units below the character.
						S_ObjChara[i].goNumber	= MyLibrary.MyMethod.setInstantiate(strGameResPath+"Chara/Number");
						MyLibrary.MyMethod.setParrent(ref S_ObjChara[i].goNumber, ref S_ObjChara[i].goObj		, Vector3.one,new Vector3(0,-11,0),"Under");			//親とポジションの大きさなど設定
						S_ObjChara[i].goNumber.GetComponent<UILabel>().text = (i+1).ToString();
					}
						
					//-----
					//プロパティを格納
					//-----
					gcChara = S_ObjChara[i].goObj.GetComponent<CharaCtrl>();	//みんながcharactorを使いやすいように

					// This must run before setCharaSprite, which writes through the sprite and
					// animation components cached here.
					setCharaProperty(ref S_ObjChara[i]);
					
					//キャラのスプライトセット
					setCharaSprite(ref S_ObjChara[i],i + 1);
				}
				
			}
		}
	}
//-----------------------------------------------------------------
//	キャラのスプライトをセットする
//-----------------------------------------------------------------
	void setCharaSprite(ref MyLibrary.MyDataType.ObjCharaType S_ObjChara_P,int iCharaNo) {

		// As a side effect, sCharaNo and tmpCharaData are left pointing at this slot;
		// setTmpCharaObj reads sCharaNo later.
		sCharaNo = iCharaNo.ToString();
		// This reads S_CharaData, so setCharaData must already have filled this slot.
		setTmpCharaData(sCharaNo);

		if(tmpCharaData.growingFlg){
			// The ID is padded to two digits: ID 9 gives "chara_09_1", and the prefix "chara_09_"
			// set below is the name the animation uses for its frames.
			S_ObjChara_P.uisObjImgChara.spriteName = "chara_" + tmpCharaData.ID.ToString("00") + "_1";	//キャラクター画像

			//-------------------
			//口セット
			//-------------------
			setCharaMouth(ref S_ObjChara_P,tmpCharaData.ID);

			//-------
			S_ObjChara_P.uisaObjImgChara.namePrefix		= "chara_" + tmpCharaData.ID.ToString("00") +"_";	//画像のアニメーションのプレフィックスを設定

			// IDs 9, 20 and 24 get custom sizes. ID 20 leaves the mouth size alone because
			// setCharaMouth turns its mouth off.
			if(tmpCharaData.ID == 9){ //ダンプティー
				S_ObjChara_P.uisObjImgChara.width = 170;
				S_ObjChara_P.uisObjImgChara.height = 110;
				S_ObjChara_P.uisObjImgMouth.width = 170;
				S_ObjChara_P.uisObjImgMouth.height = 110;
			}else if(tmpCharaData.ID == 20){ //クジラ
				S_ObjChara_P.uisObjImgChara.width	= 330;
				S_ObjChara_P.uisObjImgChara.height	= 214;
			}else if(tmpCharaData.ID == 24){ //カモノハシ
				S_ObjChara_P.uisObjImgChara.width = 470;
				S_ObjChara_P.uisObjImgChara.height = 304;
				S_ObjChara_P.uisObjImgMouth.width = 470;
				S_ObjChara_P.uisObjImgMouth.height = 304;
			}else{
				// Every other ID uses 230 by 150 for both the body and the mouth.
				S_ObjChara_P.uisObjImgChara.width = 230;
				S_ObjChara_P.uisObjImgChara.height = 150;
				S_ObjChara_P.uisObjImgMouth.width = 230;
				S_ObjChara_P.uisObjImgMouth.height = 150;
			}
			//------

		}else{
			DebugLogger.Log("tmpCharaData.ID :: " + tmpCharaData.ID);
			// The sprite number is the ID minus iCharaKind, padded to two digits. An ID that is 3
			// above iCharaKind gives "charaKid_03_1". The mouth is not set on this branch.
			S_ObjChara_P.uisObjImgChara.spriteName = "charaKid_" + (tmpCharaData.ID-iCharaKind).ToString("00") + "_1";	//キャラクター画像
			S_ObjChara_P.uisaObjImgChara.namePrefix		= "charaKid_" + (tmpCharaData.ID-iCharaKind).ToString("00") +"_";
		}

	}
//-------------------------------------------
//	キャラの口の画像をセット
//-------------------------------------------
	public void setCharaMouth(ref MyLibrary.MyDataType.ObjCharaType S_ObjChara_P,int iCharaNo){
		// Callers pass the character ID here, not the slot number; IDs 9, 23 and 24 have their own
		// mouths, and every other ID except 20 uses the "chara_o1" set.
		switch(iCharaNo){
		case 9:
			S_ObjChara_P.uisObjImgMouth.spriteName = "chara_o2_1";	//キャラクター画像			
			S_ObjChara_P.uisaObjImgMouth.namePrefix	= "chara_o2";
			break;
		case 20:
			// ID 20 has no mouth: its object is deactivated, the sprite and animation are
			// disabled, and their names are emptied.
			S_ObjChara_P.goObjImgMouth.SetActive(false);
			S_ObjChara_P.uisObjImgMouth.enabled = false;
			S_ObjChara_P.uisObjImgMouth.spriteName = string.Empty;
			S_ObjChara_P.uisaObjImgMouth.namePrefix = string.Empty;
			S_ObjChara_P.uisaObjImgMouth.enabled = false;
			break;
		case 23:
			S_ObjChara_P.uisObjImgMouth.spriteName = "chara_o3_1";	//キャラクター画像			
			S_ObjChara_P.uisaObjImgMouth.namePrefix	= "chara_o3";
			break;
		case 24:
			S_ObjChara_P.uisObjImgMouth.spriteName = "chara_o4_1";	//キャラクター画像			
			S_ObjChara_P.uisaObjImgMouth.namePrefix	= "chara_o4";
			break;
		default:
			S_ObjChara_P.uisObjImgMouth.spriteName = "chara_o1_1";	//キャラクター画像			
			S_ObjChara_P.uisaObjImgMouth.namePrefix	= "chara_o1";
			break;
		}
	}

	
	//データの格納
	public void setCharaData(ref MyLibrary.MyDataType.CharaData CharaData,int iCharaNo) {
	
		// Each field is read from gcPP or from a PlayerPrefs key ending in the slot number; slot 2
		// reads "Manpuku2", "Name2" and so on. A missing key yields the PlayerPrefs default of 0
		// or an empty string.
		CharaData.ID					=  gcPP.getCharaID(iCharaNo);
		CharaData.fManpuku				= PlayerPrefs.GetFloat(	"Manpuku"	+iCharaNo);
		CharaData.Name					= PlayerPrefs.GetString("Name"		+iCharaNo);
		CharaData.startTime				= PlayerPrefs.GetString("startTime"	+iCharaNo);	//食べ物獲得指せた時間
		// foodTime holds a count of seconds stored as a string; chkDecreaseTime and
		// setDecreaseTime read and write it.
		CharaData.foodTime				= PlayerPrefs.GetString("foodTime"	+iCharaNo);
		CharaData.growID				= gcPP.getGrowID(iCharaNo); 
		CharaData.growingFlg			= gcPP.isGrow(iCharaNo);
	}
//--------------------------------------
//	キャラのデータをセットしなおす
//--------------------------------------
	public void setCharaData() {
		
		// Reloads the data records of active slots in place, without destroying or rebuilding
		// their objects.
		for(int i=0;i<gcPP.iUserGrowMax;i++){
			
			if(gcPP.isCharaActive(i+1)){//アクティブだったら

				//-----
				//データ取り出して変数に格納
				//-----
				setCharaData(ref S_CharaData[i],i+1); //====
			}
		}
	}
	//----------------------------
	//キャラのオン・オフ
	//----------------------------
	void charaOnOff(bool bOnOff){
		// Every slot is visited, but only slots whose object exists are switched.
		for(int i=0;i<gcPP.iUserGrowMax;i++){
			if(S_ObjChara[i].goObj){
				if(bOnOff){
					S_ObjChara[i].goObj.SetActive(bOnOff);
					// Showing a character restarts its movement through startMove.
					S_ObjChara[i].CharaScript.startMove();
				}else{
					S_ObjChara[i].goObj.SetActive(bOnOff);
					// Stopping by string name only affects coroutines that were started by name.
					// The character is then moved back under goPanel2 at its current local
					// position, and its rotation is reset so it reappears upright.
					S_ObjChara[i].CharaScript.StopCoroutine("setRotateObj");
					S_ObjChara[i].CharaScript.StopCoroutine("setBackStoroke");
					S_ObjChara[i].CharaScript.delCharaWidget();
					MyLibrary.MyMethod.setParrent(ref S_ObjChara[i].goObj		, ref goPanel2, Vector3.one,S_ObjChara[i].goObj.transform.localPosition,"Under");
					MyLibrary.MyMethod.setLocalRotate(ref S_ObjChara[i].goObj,Vector3.zero);
					MyLibrary.MyMethod.setLocalRotate(ref S_ObjChara[i].goObjImgChara,Vector3.zero);
				}
			}
		}
	}
	//-----------------------------------
	//イベント中の個オブジェクトを消す
	//-----------------------------------
	void ObjOnOff (bool bOnOff){
		// Switches the whole main scene, meaning characters, background, bubbles, header and
		// footer, for full-screen events.
		charaOnOff(bOnOff); //キャラのオン・オフ

		goBg.SetActive(bOnOff);
		goBubbleParticle.SetActive(bOnOff);
		S_Header.goObj.SetActive(bOnOff);
		S_Footer.goObj.SetActive(bOnOff);

		// The native ad is hidden in both directions; destroyBookList turns it back on explicitly.
		AdsManager.instance.NendAdNative_View(false);


		// goDirty only exists while there is dirt on screen, so it is checked first.
		if(goDirty){
			goDirty.SetActive(bOnOff);
		}

		if(bOnOff){
			// On returning to the main scene, chkDirtyTime runs again.
			chkDirtyTime();
		}
	}
//------------------------------------------
//キャラのコンポーネントを格納
//------------------------------------------
	public void setCharaProperty(ref MyLibrary.MyDataType.ObjCharaType	S_ObjChara){

		//プロパティのセット
		S_ObjChara.CharaScript				= S_ObjChara.goObj.GetComponent<CharaCtrl>();	
		// The child paths "ImgChara" and "ImgChara/ImgMouth" must exist in every character prefab;
		// if FindChild returns null, reading .gameObject throws.
		S_ObjChara.twpObj					= S_ObjChara.goObj.GetComponent<TweenPosition>();

		S_ObjChara.goObjImgChara			= S_ObjChara.goObj.transform.FindChild ("ImgChara").gameObject;
		S_ObjChara.bcObjImgChara			= S_ObjChara.goObjImgChara.GetComponent<BoxCollider>();
		S_ObjChara.twpObjImgChara			= S_ObjChara.goObjImgChara.GetComponent<TweenPosition>();
		S_ObjChara.uisObjImgChara			= S_ObjChara.goObjImgChara.GetComponent<UISprite>();
		S_ObjChara.uisaObjImgChara			= S_ObjChara.goObjImgChara.GetComponent<UISpriteAnimation>();
		S_ObjChara.uiaImgChara				= S_ObjChara.goObjImgChara.GetComponent<UIAtlas>();	

		S_ObjChara.goObjImgMouth		= S_ObjChara.goObj.transform.FindChild ("ImgChara/ImgMouth").gameObject;
		S_ObjChara.uisObjImgMouth			= S_ObjChara.goObjImgMouth.GetComponent<UISprite>();
		S_ObjChara.uiaImgMouth			= S_ObjChara.goObjImgMouth.GetComponent<UIAtlas>();	
		S_ObjChara.uisaObjImgMouth		= S_ObjChara.goObjImgMouth.GetComponent<UISpriteAnimation>();

	}


//------------------------------------------
//背景のイメージを取り出し
//------------------------------------------
	void getBgImg(ref GameObject goParrent) {

		// Any previous background is destroyed first, so repeated calls do not stack backgrounds.
		if(goBgImg){
			Destroy(goBgImg);
			goBgImg = null;
		}

		// The prefab is chosen by the background currently in use, taken from gcPP.getUseBg.
		goBgImg	= MyLibrary.MyMethod.setInstantiate(strGameResPath+"Bg/Bg"+gcPP.getUseBg());
		
		//親とポジションの大きさなど設定
		MyLibrary.MyMethod.setParrent(ref goBgImg		, ref goParrent, Vector3.one,Vector3.zero,"Middle");
		// Each colour channel is scaled to 115 of 255, which darkens the background behind the
		// list.
		goBgImg.GetComponent<UISprite>().color = new Color32(115,115,115,255);
	}

//=================================================================
//	本ロビー
//=================================================================
	void callBookList(){

		//------
		//ポップアップしていたら抜ける
		//------
		if(!popUpChk() || goMenu) {
			// Nothing opens while popUpChk reports a popup or while a menu object exists.
			return;
		}

		//-----
		//フラグセット
		//-----
		showInterS();
		offFoodSelectflg();
		// Time-based progress is paused for as long as the book list is open; destroyBookList
		// resumes it.
		gcBM.setTimeAddFlg(false);
		setBgm("Book",true);

		//-----
		//邪魔オブジェクトを消す
		//-----
		AdsManager.instance.NendAdNative_View(false);
		// The main scene is hidden here and restored by ObjOnOff(true) in destroyBookList.
		ObjOnOff(false);

		//------
		//ロビー画面のオブジェクト生成
		//------
		goBookList = MyLibrary.MyMethod.setInstantiate(strGameResPath + "Book/BookList");
		MyLibrary.MyMethod.setParrent(ref goBookList, ref goPanel4, Vector3.one, Vector3.zero,"Under");

		GameObject goCompNum	= goBookList.transform.FindChild ("Title/CompNum").gameObject;
		goCompNum.GetComponent<UILabel>().text = gcPP.returnBookGetNum().ToString();

		getBgImg(ref goBookList); //背景画像取り出し

		// FindWithTag returns a single tagged object, and only that button gets setSNSBtnCollider.
		if(!gcPP.chkTweetDate()){
			GameObject goTarget = GameObject.FindWithTag("BtnSNS");
			setSNSBtnCollider(goTarget);
			goTarget = null;
		}

		//%表示
		GameObject goComplettePer		= goBookList.transform.FindChild ("CompletePer/Text").gameObject;	
		goComplettePer.GetComponent<UILabel>().text = "コンプリート率:"+gcPP.getAquariumCompPer()+"％";

		// getBookComp values 0 to 3 show "bonus_text1" to "bonus_text4"; above 3, the reward
		// banner is hidden.
		if(gcPP.getBookComp() > 3){
			goBookList.transform.FindChild("Reward").gameObject.SetActive(false);
		}else{
			goBookList.transform.FindChild("Reward").gameObject.GetComponent<UISprite>().spriteName = "bonus_text"+(gcPP.getBookComp()+1);
		}
	}
//--------------------------------
//ロビーの破棄
//--------------------------------
	void destroyBookList() {

		// Undoes callBookList step by step: time resumes, the normal BGM returns, the list is
		// destroyed and the main scene comes back.
		gcBM.setTimeAddFlg(true);
		setBgm(getNomarlBGMName(), true); //Bgmを元に戻す

		Destroy(goBookList);
		goBookList = null;
		//チェック
		ObjOnOff(true);

		// Once the list is destroyed its assets are no longer referenced, so they can be unloaded.
		Resources.UnloadUnusedAssets(); //合間でメモリ消しとく
		
		AdsManager.instance.NendAdNative_View(true);
	}

//=================================================================
//	水槽
//=================================================================
	IEnumerator callAquarium(){

		// Coroutine: the 1 second white fade starts, and the 0.5 second wait lets the screen
		// change happen while the fade is under way.
		gcBM.setTimeAddFlg(false);

		//フェード
		startFadeInOutWhite(1f);
		yield return new WaitForSeconds(0.5f);

		setBgm("Aquarium", true);
		ObjOnOff(false);
		
		//水槽の画面のオブジェクト生成
		goAquariumMain	= MyLibrary.MyMethod.setInstantiate("Aquarium/AquariumMain");
		MyLibrary.MyMethod.setParrent(ref goAquariumMain, ref goPanel4, Vector3.one, Vector3.zero,"Under");

		//%表示
		int iCompPer = gcPP.getAquariumCompPer();
		// The same percentage that was read once into iCompPer controls both this label and which
		// figures appear below.
		GameObject goComplettePer = goAquariumMain.transform.FindChild ("CompletePer/Text").gameObject;
		goComplettePer.GetComponent<UILabel>().text = "コンプリート率:"+ iCompPer+"％";

		GameObject goHuman1 = goAquariumMain.transform.FindChild ("Human1").gameObject;//博士
		GameObject goHuman2 = goAquariumMain.transform.FindChild ("Human2").gameObject;//スイミー
		GameObject goHuman3 = goAquariumMain.transform.FindChild ("Human3").gameObject;//イワシ

		//エンドパスから来ているかどうか			
		if (PlayerPrefs.GetInt("endingShow") == 1) {

			// After the ending, all three figures, five confetti effects and the certificate are
			// shown.
			goHuman1.SetActive (true);
			goHuman2.SetActive (true);
			goHuman3.SetActive (true);
			goAquariumMain.transform.FindChild ("ConfettiParticle1").gameObject.SetActive (true);
			goAquariumMain.transform.FindChild ("ConfettiParticle2").gameObject.SetActive (true);
			goAquariumMain.transform.FindChild ("ConfettiParticle3").gameObject.SetActive (true);
			goAquariumMain.transform.FindChild ("ConfettiParticle4").gameObject.SetActive (true);
			goAquariumMain.transform.FindChild ("ConfettiParticle5").gameObject.SetActive (true);
			goAquariumMain.transform.FindChild ("Certificate").gameObject.SetActive (true);

		} else {

			//誰もいない
			goAquariumMain.transform.FindChild ("Complete").gameObject.SetActive(false);//証明書
			
			goHuman1.gameObject.SetActive (false);
			goHuman2.gameObject.SetActive (false);
			goHuman3.gameObject.SetActive (false);


			// The thresholds add up: 85% shows all three figures, 45% shows Human1 and Human2, and
			// below 10% none appear. Their tweens are disabled so they stay in place.
			if(iCompPer >= 80){
				goHuman3.SetActive (true);
				goHuman3.GetComponent<TweenPosition>().enabled = false;
			}
			if(iCompPer >= 40){
				goHuman2.SetActive (true);
				goHuman2.GetComponent<TweenPosition>().enabled = false;
			}
			if(iCompPer >= 10){
				goHuman1.SetActive (true);
				goHuman1.GetComponent<TweenPosition>().enabled = false;
			}

		}


		//さよならフラグが経ってたら
		if(bGoodByeFlg){

			// On the goodbye path, the record list opens after 1 second and the Over overlay goes
			// on goPanel5; delOver removes it.
			goAquariumMain.GetComponent<Aquarium>().Invoke("callRecordList",1);
			
			//水槽にきたことにする
			goOver	= MyLibrary.MyMethod.setInstantiate("Aquarium/Over");
			MyLibrary.MyMethod.setParrent(ref goOver, ref goPanel5, Vector3.one, Vector3.zero,"Under");
			
		}else{
			// Otherwise the aquarium was opened from the book list, so goBookList must exist; it
			// is hidden here and destroyAquarium reactivates it.
			goBookList.SetActive(false);
		}

		if(!gcPP.chkTweetDate()){
			GameObject goTarget = GameObject.FindWithTag("BtnSNS");
			setSNSBtnCollider(goTarget);
			goTarget = null;
		}

	}
	
	/// <summary>
	/// Coroutine that mirrors callAquarium: fade, wait half a second, then destroy the screen and
	/// free unused assets.
	/// </summary>
	IEnumerator destroyAquarium() {

		//フェード
		startFadeInOutWhite(1f);
		yield return new WaitForSeconds(0.5f);

		bAquarium = false;
		Destroy(goAquariumMain);
		goAquariumMain = null;
		goBubbleParticle.SetActive(false);
		if(goBookList){
			goBookList.SetActive(true);
		}
		
		Resources.UnloadUnusedAssets(); //合間でメモリ消しとく

		gcBM.setTimeAddFlg(true);
		//博士からだったら
		if(bGoodByeFlg){
			// When leaving after a goodbye, the main scene returns and the flag is cleared. If no
			// slot is active, giveFish runs so the player is not left with no characters.
			ObjOnOff(true); 
			bGoodByeFlg = false;
	
			bool bActiveExist = false;
			for(int i=0;i<gcPP.iUserGrowMax;i++){
				if(gcPP.isCharaActive(i+1)){
					bActiveExist = true;
					break;
				}
			}		
			if(!bActiveExist){
				giveFish();			
			}

			setBgm(getNomarlBGMName(), true); //Bgmを元に戻す

		}else{//入口からは
			// When entering from the book list, the book list is visible again, so its music
			// resumes.
			setBgm("Book", true);
		}

	}

	//------------------------
	//はなでるときの演出から水槽に戻る
	//------------------------
	public void continueGame(){//次の物語においかけてくれば

		DestroyCommonText();

		//記録ポップ表示
		goAquariumMain.GetComponent<Aquarium>().Invoke("charaMove",0.5f);

		// On the goodbye path, the record list is removed and bAquariumDelFlg is set before the
		// goodBye coroutine starts by name.
		if(bGoodByeFlg){
			goAquariumMain.GetComponent<Aquarium>().delRecordList();
			bAquariumDelFlg = true;


			//水槽に戻るまえに、ポップうぷ見える前にキャラ最終位置に
			StartCoroutine("goodBye");

		}

	}

//--------------------------------
//	修了証
//--------------------------------
	void callCertificate() {

		// callCertificate and delCertificate swap the Certificate button's strFuncName, so each
		// tap alternates between opening and closing.
		goComplete2 = goAquariumMain.transform.FindChild ("Complete2").gameObject;//証明書背景

		goComplete2.SetActive(true);
		goComplete2.GetComponent<TweenAlpha>().enabled = true;

		goAquariumMain.transform.FindChild ("Certificate").gameObject.GetComponent<BtnMng>().strFuncName = "delCertificate";

		//ツイートしているかしてないかで発行日時生成か取得か
		string strHakkouDate;
		// The issue date is built and saved on the first view only; later views reuse the saved
		// string. The era year is the calendar year minus 1988.
		if(!PlayerPrefs.HasKey("clearDate")){

			//発行の年月日を作成
			strHakkouDate = "平成"+(gcNT.Date.Year-1988)+"年"+gcNT.Date.Month+"月"+gcNT.Date.Day+"日";
			
			PlayerPrefs.SetString("clearDate", strHakkouDate);
			PlayerPrefs.Save();

			// On the first view the Twitter button is shown and centred horizontally, keeping its
			// height.
			GameObject goTarget = goAquariumMain.transform.FindChild ("BtnTwitter").gameObject;
			goTarget.SetActive(true);
			goTarget.transform.localPosition = new Vector3(0,goTarget.transform.localPosition.y,0);

			if(!gcPP.chkTweetDate()){
				GameObject goSNSTarget = goAquariumMain.transform.FindChild ("BtnTwitter").gameObject;
				setSNSBtnCollider(goSNSTarget);
				goSNSTarget = null;
			}

		}else{
			strHakkouDate = PlayerPrefs.GetString("clearDate");
			// On later views the certificate background gets a handler and collider, so tapping it
			// closes the certificate.
			goComplete2.GetComponent<BtnMng>().strFuncName = "delCertificate";
			goComplete2.GetComponent<BoxCollider>().enabled = true;
		}

		goComplete2.transform.FindChild ("ClearDate").GetComponent<UILabel>().text = strHakkouDate;

	}

	//------------------------------
	//修了証破棄
	//------------------------------
	void delCertificate() {
		goAquariumMain.transform.FindChild ("Certificate").gameObject.GetComponent<BtnMng>().strFuncName = "callCertificate";
		// The alpha tween is rewound so that the next callCertificate fades in from the start.
		goComplete2.GetComponent<TweenAlpha>().ResetToBeginning();
		goComplete2.SetActive(false);
	}
	
	void delOver() {
		Destroy(goOver);
		goOver = null;
	}
	
//===============================================
//	おかげ
//===============================================
	void selectFoodChara(){ //食べ物を与えるキャラの選択をする

		// foodSelectFlg blocks a second entry, which would otherwise create another FoodMsg.
		if(foodSelectFlg){
			return;
		}
		for(int i=0;i<gcPP.iUserGrowMax;i++){
			if(gcPP.isCharaActive(i+1)){

				// Every active character's image button is switched to giveFood, so the next tap
				// picks the character to feed.
				S_ObjChara[i].goObjImgChara.GetComponent<BtnMng>().strFuncName = "giveFood";	//ボタンのファンクションセット
			}
		}
		//レアの出現率のやつ		
		ctrlPopUpFood(new string[]{"0","0"});
		foodSelectFlg = true;

		//食べ物画面の説明画面を作る
		goFoodMsg		= MyLibrary.MyMethod.setInstantiate(strGameResPath+"Food/FoodMsg");
		MyLibrary.MyMethod.setParrent(ref goFoodMsg, ref goPanel5, Vector3.one,new Vector3 (0.0f,185.0f,0.0f),"Under");

	}

	public void setTmpCharaData(MyLibrary.MyDataType.CharaData CharaData_P){
		tmpCharaData = CharaData_P;
	}
	void setTmpCharaData(string CharaNo){
		// The string is a 1-based slot number; "1" reads S_CharaData[0].
		tmpCharaData = S_CharaData[int.Parse(CharaNo)-1];
	}
	public void setTmpCharaObj(MyLibrary.MyDataType.ObjCharaType ObjCharaType_P){
		tmp_S_ObjChara = ObjCharaType_P;
	}
	void setTmpCharaObj(){
		// This reads sCharaNo, so callers set sCharaNo first.
		tmp_S_ObjChara = S_ObjChara[int.Parse(sCharaNo)-1];
	}

	//-------------------------
	//ふさまでの猶予を与える
	//-------------------------
	void setDecreaseTime(){
		// The hungry notification for this slot is cancelled before foodTime moves, and it is
		// booked again at the end.
		gcPush.cancelLocalPush("hungry"+sCharaNo); //キャンセルして再登録
		
		//減る時間を設定しなおす
		long lFoodMathTicks = 0;
		// foodTime is in seconds, because chkDecreaseTime multiplies it by TicksPerSecond; with
		// decreaseInterval 8 it becomes now plus 28800.
		lFoodMathTicks		= gcNT.getNowMathTicks() + (long)(3600 * decreaseInterval);
		
		PlayerPrefs.SetString("foodTime" + sCharaNo	, lFoodMathTicks.ToString()); //減る時間を設定しなおす
		
		// Feeding clears any deadline for evolving from low fullness.
		PlayerPrefs.DeleteKey("DecreaseEvoTime" + sCharaNo); //進化可能時間を削除
		PlayerPrefs.Save();
		
		//少食トラブルをあとで知らせる            
		gcPush.reserveHungryLocalPush(int.Parse(sCharaNo));
	}
	//-------------------------
	//不満推移
	//-------------------------
	void chkDecreaseTime(){//キャラの不満推移
		TimeSpan ts;

		// Both targets are computed once: the next check after decreaseInterval hours, and a
		// low-fullness evolution deadline 24 hours (86400 seconds) away.
		long lFoodMathTicks 		= gcNT.getNowMathTicks() + (long)(3600 * decreaseInterval);
		long lDecreaseMathTicks 	= gcNT.getNowMathTicks() + 24 * 3600; // 24時間

		for(int i=0;i<gcPP.iUserGrowMax;i++){
			//食べた時間から八時間経過していたら不満推移して少食
			if(gcPP.isCharaActive(i+1) && gcPP.getManpuku(i+1) > 0){
				if(PlayerPrefs.HasKey("foodTime" + (i + 1).ToString())) {
					//保存してあるtickをＤｔにしてから比較
					DateTime nowDt 					= gcNT.Date;

					// The stored seconds are turned into ticks to rebuild a DateTime that can be
					// compared with gcNT.Date.
					DateTime foodDt					= DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("foodTime" + (i + 1).ToString())) * TimeSpan.TicksPerSecond);
                    ts = nowDt - foodDt;

					DebugLogger.Log("foodTime :: " + foodDt);

					// Only a foodTime that is already in the past lowers fullness.
					if (ts.TotalSeconds > 0 && ts.TotalHours >= 0 ) {

						// Hours are cut to whole numbers, and anything under half an hour becomes
						// 0.5. With 17.9 hours and decreaseInterval 8, this gives 17 hours, iKiesu
						// 2, and fullness falls by 2 times iDecreaseNum. When fewer hours than the
						// interval have passed, iKiesu is 0, but foodTime is still pushed forward.
						float fTotalHours	= (int)ts.TotalHours;
						if(fTotalHours < (0.5f)) {//30分未満だったら0.5
							fTotalHours = (0.5f);
						}			
						int iKiesu = Mathf.FloorToInt(fTotalHours / decreaseInterval);
						DebugLogger.Log("iKiesu :: "+iKiesu);


						gcPP.setManpuku(i+1,gcPP.getManpuku(i+1) - (iDecreaseNum * iKiesu));

						//ふまーんを減らした時間をセット
						PlayerPrefs.SetString("foodTime" + (i + 1).ToString()	, lFoodMathTicks.ToString()); 

						// The in-memory record is updated so that it matches the stored fullness.
						S_CharaData[i].fManpuku = gcPP.getManpuku(i+1);

						gcPP.setCharaDecreaseTime(i+1);

						//品質チェック
						if(gcPP.getQuality() <= 0 && gcPP.getManpuku(i+1) <= 0){
                            //死亡フラグ
                            bDieFlg = true;

							// A character dies only when both quality and its fullness are at or
							// below zero.
							charaDie(i);

						}else if(gcPP.getManpuku(i+1) <= 20){

							// The deadline is only written if none exists, so repeated checks keep
							// the earliest one.
							if (!PlayerPrefs.HasKey("DecreaseEvoTime" + (i + 1).ToString())) {

								PlayerPrefs.SetString("DecreaseEvoTime" + (i + 1).ToString(), lDecreaseMathTicks.ToString()); //減少進化フラグを立てる
								PlayerPrefs.Save();
								
							}
						}
					}
				}
			}
		}

		PlayerPrefs.Save();
	}
	//-----------------------------
	//ふあん解消できなかったら進化
	//-----------------------------
	public void chkDirtyEvoTime() {

		//フラグない
		if(!PlayerPrefs.HasKey("DirtyEvoTime")){
			// When there is no DirtyEvoTime key there is nothing to check, and iDirtyEvoNo stays
			// as it is.
			return;
		}

		// Slots are checked one at a time, starting at iDirtyEvoNo, with recursive calls. Inactive
		// slots and IDs 26 to 29 are skipped, and going past iUserGrowMax resets the counter to 1
		// and clears bDirtyEvoFlg.
		if(gcPP.isCharaActive(iDirtyEvoNo)){

			if(S_CharaData[iDirtyEvoNo-1].ID == 26 || S_CharaData[iDirtyEvoNo-1].ID == 27 ||
			   S_CharaData[iDirtyEvoNo-1].ID == 28 || S_CharaData[iDirtyEvoNo-1].ID == 29){
				iDirtyEvoNo++;
				if(gcPP.iUserGrowMax < iDirtyEvoNo){ //次がなかったら
					bDirtyEvoFlg = false;
					iDirtyEvoNo	 = 1;
					return;
				}
				
				chkDirtyEvoTime(); //関数を呼ぶ
				return;
			}

		}else{
			iDirtyEvoNo++;
			if(gcPP.iUserGrowMax < iDirtyEvoNo){ //次がなかったら
				bDirtyEvoFlg = false;
				iDirtyEvoNo	 = 1;
				return;
			}
			
			chkDirtyEvoTime(); //関数を呼ぶ
			return;
		}

		// The ID before evolution is kept for setLvUpEffect at the end.
		int iKidID				= S_CharaData[iDirtyEvoNo-1].ID;	//進化前のキッズID
		long lCurMath			= gcNT.Date.Ticks;
		DateTime dDtCur			= DateTime.FromBinary(lCurMath);

		TimeSpan ts2;
		// DirtyEvoTime is stored in seconds, like foodTime, and is converted to ticks the same
		// way.
		DateTime dDtTarget		= DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("DirtyEvoTime")) * TimeSpan.TicksPerSecond);
		ts2						= dDtCur - dDtTarget;

		if (ts2.TotalSeconds > 0 && ts2.TotalHours >= 0 && gcPP.isCharaActive(iDirtyEvoNo)){

			bDirtyEvoFlg = true;

			//キャラ紹介詳細画面をいったん破棄、進化後のを見せるため。
			if(S_CharaDetailPanel.goObj){
				Destroy(S_CharaDetailPanel.goObj);
				S_CharaDetailPanel.goObj = null;
			}
										
						

			// The integer overload of Random.Range excludes its upper bound, so the result is 26
			// or 27.
			int iRandGrowId = UnityEngine.Random.Range(26, 28);


			bEvoFlg = true;
			gcBM.setTimeAddFlg(false);

			//ふあん解消期限切れのローカルプッシュをキャンセル
			gcPush.cancelLocalPush("grow"+iDirtyEvoNo.ToString());

			//進化させる
			gcPP.setGorw(1,iDirtyEvoNo);

			//キャラNO
			sCharaNo = iDirtyEvoNo.ToString();

			//データ取り出して変数に格納
			setCharaData(ref	S_CharaData[iDirtyEvoNo-1]	,iDirtyEvoNo); //====
			// sCharaNo was set just above, so setTmpCharaObj reads this slot.
			setTmpCharaObj();	//	tmpObjCharaセット
			setTmpCharaData(sCharaNo);
			//値入れなおし
			tmpCharaData.growID			= iRandGrowId;
			S_CharaData[iDirtyEvoNo-1].growID	= iRandGrowId; //成長後IDに設定

			//次のIDをキャラIDに入れる
			tmpCharaData.ID		= tmpCharaData.growID;
			
			//IDをセットしなおす
			gcPP.setCharaID(iDirtyEvoNo,tmpCharaData.ID);
			
			//成長終了時刻を削除
			PlayerPrefs.DeleteKey("growEndTicks_"+iDirtyEvoNo);
			PlayerPrefs.Save();

			//成長から成体にする

			tmpCharaData.growingFlg = 	true; //成長終了
			// With growingFlg true, createChara loads the CharaGrow prefab and setCharaSprite uses
			// the "chara_" sprites.
			S_CharaData[iDirtyEvoNo-1].growingFlg = 	true; //成長終了

			//data再セットして
			createChara();
			
			//進化後のデータ取り出して変数に格納
			sCharaNo = iDirtyEvoNo.ToString();

			// createChara destroyed and rebuilt every object and reloaded growID from gcPP, so the
			// slot's object and data are fetched again and growID is set again.
			setTmpCharaObj();	//	tmpObjCharaセット
			setTmpCharaData(sCharaNo);
			tmpCharaData.growID			= iRandGrowId;
			S_CharaData[iDirtyEvoNo-1].growID	= iRandGrowId; //成長後IDに設定
			//親をリセットしてからムーブエフェクトをつける。

			MyLibrary.MyMethod.setParrent(ref tmp_S_ObjChara.goObj, ref goPanel4, Vector3.one,Vector3.zero,"Under");
			// The character is moved to the centre of goPanel4, and its tween and scripts are
			// stopped so it stays still for the level-up effect. gcChara is whichever CharaCtrl
			// createChara cached last.
			tmp_S_ObjChara.goObj.GetComponent<TweenPosition>().enabled = false;
			tmp_S_ObjChara.CharaScript.enabled = false;
			gcChara.enabled = false;

		}

		// bEvoFlg is not cleared here, so a flag left set from earlier also leads to
		// setLvUpEffect. Otherwise the check moves on to the next slot, or wraps back to 1.
		if(bEvoFlg){
			setLvUpEffect(iKidID);
		}else{
			//次のキャラをチェック
			iDirtyEvoNo++;
			if(iDirtyEvoNo <= gcPP.iUserGrowMax){
				chkDirtyEvoTime();					
			}else{
				iDirtyEvoNo = 1;	//次のチェックは1匹目から
			}
			
		}
		
	}

}
