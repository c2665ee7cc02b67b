/*
 * Runs the aquarium screen, which shows saved fish that swim about and a paged list of their
 * records where the player can delete one. Start and randomCharaDisplay build one swimming object
 * per chosen save through charaSet, and charaMove later starts their motion. callRecordList opens
 * the list, and changeRecordListPage fills its three rows from the saved data for the current
 * page. A delete goes delRecordConfirm, then delRecord, which shows the fish's detail panel fading
 * out, removes the save, rebuilds the swimming fish and refreshes the list. The saved data comes
 * from PPMng; the shared panels and helpers come from GameMng.
 */
using UnityEngine;
using System.Collections.Generic;

public class Aquarium : MonoBehaviour
{

	/// <summary>
	/// Current list page, counted from 1; changeRecordListPage keeps it between 1 and
	/// iRecordPageMax.
	/// </summary>
	int iRecordPage = 1;
	int iRecordPageMax = 1;
	/// <summary>
	/// Rows per list page; it matches the three row objects goRecord_1 to goRecord_3.
	/// </summary>
	int iMaxInPage = 3;
	public int iMaxShowNum = 10; //キャラ表示最大数
	public int iMaxAquariumCharaNum = 10;

	/// <summary>
	/// Indexed by save slot, so when fewer fish are shown than are saved, only the chosen slots are
	/// filled.
	/// </summary>
	MyLibrary.MyDataType.ObjCharaType[] S_ObjChara;
	MyLibrary.MyDataType.AquariumCharaData[] S_CharaData;

	GameMng gcGm;
	PPMng gcPP;

	GameObject goDetailPanel;
	GameObject goAquariumRecord;
	GameObject goRecord_1;
	GameObject goRecord_2;
	GameObject goRecord_3;

	UISprite uisRightBtn;
	UISprite uisLeftBtn;
	
	BtnMng bmRightBtn;
	BtnMng bmLeftBtn;
	
	BoxCollider bcRightBtn;
	BoxCollider bcLeftBtn;

	GameObject goDelConfirm;

	BtnMng bmDelBtn_1;
	BtnMng bmDelBtn_2;
	BtnMng bmDelBtn_3;

	GameObject goPromotion;

	GameObject goCommonText;
	UILabel uilCommonText;

	string tmpName;

	GameObject goBlack;

	TweenPosition tpHuman1;
	TweenPosition tpHuman2;
	TweenPosition tpHuman3;

	/// <summary>
	/// True only while delRecord is inside its call to showDetail, which makes the detail panel
	/// fade out into the farewell message.
	/// </summary>
	bool bDelFlg = false;

	/// <summary>
	/// Pool of save indices not yet picked, used while choosing fish at random.
	/// </summary>
	List<int> ListAquariumNo;
	int[] allIDArr;



	void Awake ()
	{
		// Both managers sit on the object tagged "Manager" and are fetched in Awake so Start and
		// the button handlers can use them.
		gcGm = GameObject.FindWithTag ("Manager").GetComponent<GameMng> ();
		gcPP = GameObject.FindWithTag ("Manager").GetComponent<PPMng> (); 
	}

	// Use this for initialization
	void Start ()
	{
		// With no saves it only shows a popup and returns, before any fish, the aquarium flag or
		// the Human tweens are set up.
		if (gcPP.iAquariumSaveNum == 0) {
			gcGm.ctrlPopUpCommonText ("水族館に送ったフグはまだいません。\r\n色々なフグがいますので、\r\n頑張って育てましょう！");
			gcGm.uilCommonText.fontSize = 20;
			return;
		}

		randomCharaDisplay ();
		gcGm.bAquarium = true;
		// Motion starts 0.1 seconds after the fish are built rather than in the same call.
		Invoke ("charaMove", 0.1f);

		tpHuman1 = gameObject.transform.FindChild ("Human1").gameObject.GetComponent<TweenPosition> (); 
		tpHuman2 = gameObject.transform.FindChild ("Human2").gameObject.GetComponent<TweenPosition> (); 
		tpHuman3 = gameObject.transform.FindChild ("Human3").gameObject.GetComponent<TweenPosition> (); 
	}

	void charaMove ()
	{
		for (int i = 0; i < S_ObjChara.Length; i++) {
			if (S_ObjChara [i].goObj) {
				S_ObjChara [i].AquariumCharaScript.setCharaAutoMove (S_ObjChara [i]);
			}
		}
	}

	void  randomCharaDisplay ()
	{
		// Arrays are sized to the full save count even when only iMaxShowNum fish are shown,
		// because charaSet uses the save index as the slot.
		S_ObjChara = new MyLibrary.MyDataType.ObjCharaType[gcPP.iAquariumSaveNum];
		S_CharaData = new MyLibrary.MyDataType.AquariumCharaData[gcPP.iAquariumSaveNum];

		int iSetNum;

		// Over the cap, it picks without repeats: each pick removes its index from the pool. For
		// example, 12 saves and a cap of 10 give 10 distinct indices in random order.
		if (iMaxShowNum < gcPP.iAquariumSaveNum) {
			ListAquariumNo = new List<int> ();

			iSetNum = iMaxShowNum;

			for (int i = 0; i < gcPP.iAquariumSaveNum; i++) {
				ListAquariumNo.Add (i);
			}

			int iRd = 0;
			for (int i = 0; i < iSetNum; i++) {
				iRd = Random.Range (0, ListAquariumNo.Count);
				int iNo = ListAquariumNo [iRd];
				ListAquariumNo.RemoveAt (iRd);
				charaSet (iNo);
			}
		} else {
			iSetNum = gcPP.iAquariumSaveNum;

			for (int i = 0; i < iSetNum; i++) {
				charaSet (i);
			}

		}
	}

	/// <summary>
	/// i is the save index; it is used as the array slot, the sprite button's argument and the draw
	/// depth.
	/// </summary>
	void charaSet(int i){
			
		S_ObjChara [i] = new MyLibrary.MyDataType.ObjCharaType ();
		S_CharaData [i] = new MyLibrary.MyDataType.AquariumCharaData ();

		S_ObjChara [i].goObj = MyLibrary.MyMethod.setInstantiate ("Aquarium/CharaGrow");
		// The save index goes into the sprite button's second argument, which showDetail later
		// parses to find the record.
		S_ObjChara [i].goObj.transform.FindChild ("ImgChara").gameObject.GetComponent<BtnMng> ().strArrArg [1] = i.ToString ();
		// Each fish starts at a random spot within ±200 horizontally and ±180 vertically.
		MyLibrary.MyMethod.setParrent (ref S_ObjChara [i].goObj, ref gcGm.goAquariumMain, Vector3.one, new Vector3 (Random.Range (-200, 200), Random.Range (-180, 180), 0), "Under");

		gcGm.setCharaProperty (ref S_ObjChara [i]);

		S_ObjChara [i].AquariumCharaScript = S_ObjChara [i].goObj.GetComponent<AquariumCharaCtrl> ();
		// Save fields by position: 0 is the fish ID, 1 to 3 the status text, 4 the date and 5 the
		// name.
		string[] strArrArg = gcPP.getAquariumData (i);

		S_CharaData [i].ID = int.Parse(strArrArg [0]);
		S_CharaData [i].Status = strArrArg [1] + " " + strArrArg [2] + " \r\n" + strArrArg [3];
		S_CharaData [i].Date = strArrArg [4];
		S_CharaData [i].Name = strArrArg [5];

		// The ID is padded to two digits, so ID 7 gives "chara_07_1" and the animation prefix
		// "chara_07_".
		S_ObjChara [i].uisObjImgChara.spriteName = "chara_" + S_CharaData [i].ID.ToString("00") + "_1";
		gcGm.setCharaMouth (ref S_ObjChara [i], S_CharaData [i].ID);

		S_ObjChara [i].uisaObjImgChara.namePrefix = "chara_" + S_CharaData [i].ID.ToString("00") + "_";

		//進化、画像サイズ指定
		if (S_CharaData [i].ID == 9) {
			S_ObjChara [i].uisObjImgChara.width = 170;
			S_ObjChara [i].uisObjImgChara.height = 110;
			S_ObjChara [i].uisObjImgMouth.width = 170;
			S_ObjChara [i].uisObjImgMouth.height = 110;
		} else if (S_CharaData [i].ID == 20) {
			S_ObjChara [i].uisObjImgChara.width = 330;
			S_ObjChara [i].uisObjImgChara.height = 214;
		} else if (S_CharaData [i].ID == 24) {
			S_ObjChara [i].uisObjImgChara.width = 470;
			S_ObjChara [i].uisObjImgChara.height = 304;
			S_ObjChara [i].uisObjImgMouth.width = 470;
			S_ObjChara [i].uisObjImgMouth.height = 304;
		} else {
			S_ObjChara [i].uisObjImgChara.width = 230;
			S_ObjChara [i].uisObjImgChara.height = 150;
			S_ObjChara [i].uisObjImgMouth.width = 230;
			S_ObjChara [i].uisObjImgMouth.height = 150;
		}

		// IDs 9, 23 and 24 get their own mouth sprites; ID 20 has its mouth switched off entirely,
		// and every other ID uses the first mouth set.
		switch (S_CharaData [i].ID) {
		case 9:
			S_ObjChara [i].uisObjImgMouth.spriteName = "chara_o2_1";
			S_ObjChara [i].uisaObjImgMouth.namePrefix = "chara_o2";
			break;
		case 20:
			S_ObjChara [i].uisObjImgMouth.spriteName = "";
			S_ObjChara [i].uisObjImgMouth.enabled = false;
			S_ObjChara [i].uisaObjImgMouth.namePrefix = "";
			S_ObjChara [i].uisaObjImgMouth.enabled = false;
			break;
		case 23:
			S_ObjChara [i].uisObjImgMouth.spriteName = "chara_o3_1";
			S_ObjChara [i].uisaObjImgMouth.namePrefix = "chara_o3";
			break;
		case 24:
			S_ObjChara [i].uisObjImgMouth.spriteName = "chara_o4_1";
			S_ObjChara [i].uisaObjImgMouth.namePrefix = "chara_o4";
			break;
		default:
			S_ObjChara [i].uisObjImgMouth.spriteName = "chara_o1_1";
			S_ObjChara [i].uisaObjImgMouth.namePrefix = "chara_o1";
			break;
		}
		// Each fish takes two depth levels, with the mouth drawn just above its body: save 0 gives
		// 9 and 10, save 1 gives 11 and 12.
		S_ObjChara [i].uisObjImgChara.depth = 9 + (i * 2);
		S_ObjChara [i].uisObjImgMouth.depth = 10 + (i * 2);
	}


	//アクアリウム キャラ選択
	public void showDetail (string[] strArrArg)
	{
		// The record is read before the open or close branch, so even a close call needs a valid
		// save index in the second element.
		int iAquariumNo = int.Parse (strArrArg [1]);
		string[] strArrArg_Aquarium = gcPP.getAquariumData (iAquariumNo);

		if (strArrArg [0] == "1") {
			// Only one detail panel can exist at a time, and none opens once the ending flag is
			// set.
			if (gcGm.bEnding || goDetailPanel) {
				return;
			}
			goDetailPanel = MyLibrary.MyMethod.setInstantiate ("Aquarium/AquariumCharaDetail");
			MyLibrary.MyMethod.setParrent (ref goDetailPanel, ref gcGm.goPanel5, Vector3.one, Vector3.zero, "Under");
			gcGm.setCharaDetail (goDetailPanel, int.Parse (strArrArg_Aquarium [0]));
			goDetailPanel.transform.FindChild ("Status").gameObject.GetComponent<UILabel> ().text = strArrArg_Aquarium [1] + " " + strArrArg_Aquarium [2] + " \r\n" + strArrArg_Aquarium [3];
			goDetailPanel.transform.FindChild ("Name").gameObject.GetComponent<UILabel> ().text = strArrArg_Aquarium [5];
			goDetailPanel.transform.FindChild ("Date").gameObject.GetComponent<UILabel> ().text = strArrArg_Aquarium [4];


			// Kept for the farewell message, which runs after the save itself is gone.
			tmpName = strArrArg_Aquarium [5];

			// In a delete, the Close button is disabled, the panel fades to 0.1 alpha over 2
			// seconds, and showDelMsg runs when the fade ends; a black overlay at depth 10 covers
			// the screen meanwhile.
			if (bDelFlg) {
				goDetailPanel.transform.FindChild ("Close").gameObject.GetComponent<BoxCollider> ().enabled = false;

				TweenAlpha.Begin (goDetailPanel, 2f, 0.1f);
				TweenAlpha tweenA = goDetailPanel.GetComponent<TweenAlpha> ();
				EventDelegate.Set (tweenA.onFinished, showDelMsg);

				goBlack = MyLibrary.MyMethod.setInstantiate (gcGm.strCommonResPath + "CommonBlack");
				MyLibrary.MyMethod.setParrent (ref goBlack, ref gcGm.goPanel5, Vector3.one, Vector3.zero, "Under");
				goBlack.gameObject.GetComponent<UISprite> ().depth = 10;
			}
		} else {//閉じる
			Destroy (goDetailPanel);
			goDetailPanel = null;
		}
			
	}

	void showDelMsg ()
	{
		// The overlay fades over one second and is destroyed at the same time; the fields are
		// cleared at once so a new panel or overlay can be made.
		TweenAlpha.Begin (goBlack, 1f, 0f);
		Destroy (goBlack, 1f);
		goBlack = null;
		Destroy (goDetailPanel);
		goDetailPanel = null;

		//フグと共通メッセージ
		gcGm.goCommonText = MyLibrary.MyMethod.setInstantiate (gcGm.strCommonResPath + "CommonText");
		MyLibrary.MyMethod.setParrent (ref gcGm.goCommonText, ref gcGm.goPanel5, Vector3.one, Vector3.zero, "Under");
		gcGm.uilCommonText = gcGm.goCommonText.transform.FindChild ("Text").gameObject.GetComponent<UILabel> ();
		string strComment = "記録を削除しました。\r\nバイバイ\r\n" +tmpName + "!";
		gcGm.uilCommonText.text = MyLibrary_CSVLoad.MyCSVLoad._TextReplacement(strComment , '@');

		// Pressing OK on the message calls "continueGame" through the button.
		gcGm.goCommonText.transform.FindChild ("OK").gameObject.GetComponent<BtnMng> ().strFuncName = "continueGame"; 
	}

	/// <summary>
	/// Sets the body and mouth sprites of a detail view by fish ID with the same ID rules as
	/// charaSet, but hides ID 20's mouth by deactivating its object.
	/// </summary>
	void setCharaDetail (GameObject goParrent, int iCharaID)
	{
		GameObject goChara = goParrent.transform.FindChild ("CharaImgEvo").gameObject;


		goChara.GetComponent<UISprite> ().spriteName = "chara_" + iCharaID.ToString ("00") + "_1";
		UISprite uisMouth = goChara.transform.FindChild ("CharaImgMouth").gameObject.GetComponent<UISprite> ();
		UISpriteAnimation uisaMouth = goChara.transform.FindChild ("CharaImgMouth").gameObject.GetComponent<UISpriteAnimation> ();
		goChara.GetComponent<UISpriteAnimation> ().namePrefix = "chara_" + iCharaID.ToString ("00") + "_";

		switch (iCharaID) {
		case 9:
			goChara.transform.FindChild ("CharaImgMouth").gameObject.SetActive (true);
			uisMouth.spriteName = "chara_o2_1";
			uisaMouth.namePrefix = "chara_o2";
			break;
		case 20:
			uisMouth.spriteName = "";
			uisaMouth.namePrefix = "";
			goChara.transform.FindChild ("CharaImgMouth").gameObject.SetActive (false);
			break;
		case 23:
			goChara.transform.FindChild ("CharaImgMouth").gameObject.SetActive (true);
			uisMouth.spriteName = "chara_o3_1";
			uisaMouth.namePrefix = "chara_o3";
			break;
		case 24:
			goChara.transform.FindChild ("CharaImgMouth").gameObject.SetActive (true);
			uisMouth.spriteName = "chara_o4_1";
			uisaMouth.namePrefix = "chara_o4";
			break;
		default:
			goChara.transform.FindChild ("CharaImgMouth").gameObject.SetActive (true);
			uisMouth.spriteName = "chara_o1_1";
			uisaMouth.namePrefix = "chara_o1";
			break;
		}
	}

	//記録リスト呼び出し
	public void callRecordList ()
	{
		// Bubble and confetti effects are turned off while the list is open; delRecordList turns
		// them back on.
		gameObject.transform.FindChild ("BubbleParticle").gameObject.SetActive (false);

		goAquariumRecord = MyLibrary.MyMethod.setInstantiate ("Aquarium/AquariumRecord");
		MyLibrary.MyMethod.setParrent (ref goAquariumRecord, ref gcGm.goPanel4, Vector3.one, Vector3.zero, "Under");

		goAquariumRecord.transform.FindChild ("GetNum").gameObject.GetComponent<UILabel> ().text = gcPP.iAquariumSaveNum.ToString ();
		goAquariumRecord.transform.FindChild ("AllNum").gameObject.GetComponent<UILabel> ().text ="/"+ gcPP.iUserAquariumMax.ToString ()+"匹";
		uisRightBtn = goAquariumRecord.transform.FindChild ("Right").gameObject.GetComponent<UISprite> ();
		uisLeftBtn = goAquariumRecord.transform.FindChild ("Left").gameObject.GetComponent<UISprite> ();
		bcRightBtn = goAquariumRecord.transform.FindChild ("Right").gameObject.GetComponent<BoxCollider> ();
		bcLeftBtn = goAquariumRecord.transform.FindChild ("Left").gameObject.GetComponent<BoxCollider> ();
		bmRightBtn = goAquariumRecord.transform.FindChild ("Right").gameObject.GetComponent<BtnMng> ();
		bmLeftBtn = goAquariumRecord.transform.FindChild ("Left").gameObject.GetComponent<BtnMng> ();

		goRecord_1 = goAquariumRecord.transform.FindChild ("Grid/Record1").gameObject;
		goRecord_2 = goAquariumRecord.transform.FindChild ("Grid/Record2").gameObject;
		goRecord_3 = goAquariumRecord.transform.FindChild ("Grid/Record3").gameObject;
		bmDelBtn_1 = goRecord_1.transform.FindChild ("DeleteBtn").gameObject.GetComponent<BtnMng> ();
		bmDelBtn_2 = goRecord_2.transform.FindChild ("DeleteBtn").gameObject.GetComponent<BtnMng> ();
		bmDelBtn_3 = goRecord_3.transform.FindChild ("DeleteBtn").gameObject.GetComponent<BtnMng> ();

		gameObject.transform.FindChild ("ConfettiParticle1").gameObject.SetActive (false);
		gameObject.transform.FindChild ("ConfettiParticle2").gameObject.SetActive (false);
		gameObject.transform.FindChild ("ConfettiParticle3").gameObject.SetActive (false);
		gameObject.transform.FindChild ("ConfettiParticle4").gameObject.SetActive (false);
		gameObject.transform.FindChild ("ConfettiParticle5").gameObject.SetActive (false);

		//広告誘導
		if (!gcPP.getPurchaseArr (2) && !gcPP.getPurchaseArr (4)) {

			for (int i = 5; i <= 10; i++) {
				goAquariumRecord.transform.FindChild ("PageDotGrid/Dot"+i).gameObject.GetComponent<UISprite> ().color = new Color32 (120, 120, 120, 255);
			}
		}

		// "First" resets the list to page 1 and fills it.
		changeRecordListPage (new string[]{ "First" });

	}

	//記録リスト削除
	public void delRecordList ()
	{
		if (goPromotion) {
			Destroy (goPromotion);
			goPromotion = null;
		}
		Destroy (goAquariumRecord);
		goAquariumRecord = null;
		// Page resets so the next opening starts from the first page.
		iRecordPage = 1;

		Resources.UnloadUnusedAssets ();
		gameObject.transform.FindChild ("BubbleParticle").gameObject.SetActive (true);
		// Confetti comes back only when the stored "endingShow" value is 1.
		if (PlayerPrefs.GetInt ("endingShow") == 1) {
			gameObject.transform.FindChild ("ConfettiParticle1").gameObject.SetActive (true);
			gameObject.transform.FindChild ("ConfettiParticle2").gameObject.SetActive (true);
			gameObject.transform.FindChild ("ConfettiParticle3").gameObject.SetActive (true);
			gameObject.transform.FindChild ("ConfettiParticle4").gameObject.SetActive (true);
			gameObject.transform.FindChild ("ConfettiParticle5").gameObject.SetActive (true);
		}
	}

	//記録リストのページ遷移
	void changeRecordListPage (string[] strArrArg)
	{
		//記録が0の時、処理を終了
		if (gcPP.iAquariumSaveNum == 0) {
			goRecord_1.SetActive (false);
			goRecord_2.SetActive (false);
			goRecord_3.SetActive (false);
			goAquariumRecord.transform.FindChild ("Non").gameObject.SetActive (true);
			return;
		}

		// Pages are rounded up: 7 saves make ceil(7 / 3) = 3 pages.
		iRecordPageMax = Mathf.CeilToInt ((float)gcPP.iAquariumSaveNum / (float)iMaxInPage);
		if (strArrArg [0] == "First") {
			iRecordPage = 1;
		} else if (strArrArg [0] == "plus") {
			// The current dot goes back to the normal sprite before the page changes; the new dot
			// is highlighted at the end.
			goAquariumRecord.transform.FindChild ("PageDotGrid/Dot" + iRecordPage).gameObject.GetComponent<UISprite> ().spriteName = "bottom_point1";
			iRecordPage++;
			// Moving past either end restores the page and returns without redrawing the rows.
			if (iRecordPage > iRecordPageMax) {
				iRecordPage = iRecordPageMax;
				return;
			}
		} else if (strArrArg [0] == "minus") {
			goAquariumRecord.transform.FindChild ("PageDotGrid/Dot" + iRecordPage).gameObject.GetComponent<UISprite> ().spriteName = "bottom_point1";
			iRecordPage--;
			if (iRecordPage <= 0) {
				iRecordPage = 1;
				return;
			}
		}

		//削除でページが減った
		if (iRecordPage > iRecordPageMax) {
			goAquariumRecord.transform.FindChild ("PageDotGrid/Dot" + iRecordPage).gameObject.GetComponent<UISprite> ().spriteName = "bottom_point1";
			iRecordPage = iRecordPageMax;
		}

		//左ボタン禁止チェック
		if (iRecordPage == 1) {
			bcLeftBtn.enabled = false;
			uisLeftBtn.color = new Color32 (120, 120, 120, 255);
		} else {
			bcLeftBtn.enabled = true;
			uisLeftBtn.color = new Color32 (255, 255, 255, 255);
		}

		if (goPromotion) {
			Destroy (goPromotion);
			goPromotion = null;
		}

		//最大
		string[] strArrArg_Aquarium;
		int iAquariumMod = 0;
		// On the last page the right button is disabled and the leftover count decides how many
		// rows show; a count divisible by 3 gives 0, which fills all three rows.
		if (iRecordPage >= iRecordPageMax) {
			goAquariumRecord.transform.FindChild ("PageDotGrid/Dot" + iRecordPage).gameObject.GetComponent<UISprite> ().spriteName = "bottom_point1";
			iRecordPage = iRecordPageMax;
			iAquariumMod = gcPP.iAquariumSaveNum % iMaxInPage;

			bcRightBtn.enabled = false;
			uisRightBtn.color = new Color32 (120, 120, 120, 255);

			// The promotion shows only on the last page, when neither purchase flag is set, the
			// save count equals iMaxShowNum and the goodbye flag is off.
			if (!gcPP.getPurchaseArr (2) && !gcPP.getPurchaseArr (4) && iRecordPage == iRecordPageMax && gcPP.iAquariumSaveNum == iMaxShowNum && !gcGm.bGoodByeFlg) {
				goPromotion = MyLibrary.MyMethod.setInstantiate ("Aquarium/Promotion");
				MyLibrary.MyMethod.setParrent (ref goPromotion, ref gcGm.goPanel4, Vector3.one, Vector3.zero, "Under");
			}
		} else {
			bcRightBtn.enabled = true;
			uisRightBtn.color = new Color32 (255, 255, 255, 255);
		}

		goAquariumRecord.transform.FindChild ("PageDotGrid/Dot" + iRecordPage).gameObject.GetComponent<UISprite> ().spriteName = "bottom_point2";

		int iNo = 0;
		GameObject goTarget;
		for (int i = 0; i < iMaxInPage; i++) {
			// Stops once the leftover rows are filled and hides the unused ones. With 7 saves on
			// page 3 the leftover is 1, so only row 1 shows.
			if (iAquariumMod > 0 && i > iAquariumMod - 1) {
				if (iAquariumMod == 1) {
					goRecord_2.SetActive (false);
					goRecord_3.SetActive (false);
				} else if (iAquariumMod == 2) {
					goRecord_3.SetActive (false);
				}
				break;
			}

			// Save index for the row: page 3, row 0 gives 0 + 2 × 3 = 6.
			iNo = i + ((iRecordPage - 1) * iMaxInPage);

			//1から記録を読み込む
			if (i == 0) {
				goTarget = goRecord_1;
				// Each delete button carries its row's save index, which delRecordConfirm passes
				// on.
				bmDelBtn_1.strArrArg = new string[]{"" + iNo};
			} else if (i == 1) {
				goRecord_2.SetActive (true);
				goTarget = goRecord_2;
				bmDelBtn_2.strArrArg = new string[]{"" + iNo};
			} else if (i == 2) {
				goRecord_3.SetActive (true);
				goTarget = goRecord_3;
				bmDelBtn_3.strArrArg = new string[]{"" + iNo}; 
			} else {
				goTarget = goRecord_1;
			}
			strArrArg_Aquarium = gcPP.getAquariumData (iNo);

			gcGm.setCharaDetail (goTarget, int.Parse (strArrArg_Aquarium [0]));
			goTarget.transform.FindChild ("Status").gameObject.GetComponent<UILabel> ().text = strArrArg_Aquarium [1] + " " + strArrArg_Aquarium [2] + " \r\n" + strArrArg_Aquarium [3];
			goTarget.transform.FindChild ("Name").gameObject.GetComponent<UILabel> ().text = strArrArg_Aquarium [5];
			goTarget.transform.FindChild ("Date").gameObject.GetComponent<UILabel> ().text = strArrArg_Aquarium [4];
		}

		goTarget = null;
	}

	//デリート判定
	public void delRecordConfirm (string[] strArrArg_P)
	{
		goDelConfirm = MyLibrary.MyMethod.setInstantiate ("Aquarium/DelConfirm");
		MyLibrary.MyMethod.setParrent (ref goDelConfirm, ref gcGm.goPanel5, Vector3.one, Vector3.zero, "Under");
		// The OK button takes the delete button's arguments, so delRecord receives the save index
		// as its first element.
		goDelConfirm.transform.FindChild ("OK").gameObject.GetComponent<BtnMng> ().strArrArg = strArrArg_P;
	}

	public void delConfirm ()
	{
		Destroy (goDelConfirm);
		goDelConfirm = null;
	}

	//記録削除確定
	public void delRecord (string[] strArrArg)
	{
		if (goPromotion) {
			Destroy (goPromotion);
			goPromotion = null;
		}

		// The detail panel is shown before the save is removed, so it still reads the fish being
		// deleted; the flag must be set only for that call.
		bDelFlg = true;
		showDetail (new string[]{ "1", strArrArg [0] });
		gcPP.delAquariumData (int.Parse (strArrArg [0]));
		delConfirm ();
		bDelFlg = false;
		// Old fish are destroyed before the arrays are rebuilt at the new, smaller save count,
		// since save indices after the deleted one shift.
		delChara ();
		S_ObjChara = new MyLibrary.MyDataType.ObjCharaType[gcPP.iAquariumSaveNum];
		S_CharaData = new MyLibrary.MyDataType.AquariumCharaData[gcPP.iAquariumSaveNum];
		randomCharaDisplay ();
		Invoke ("charaMove", 0.1f);


		// The count label and the current page are refreshed last, after the data and the fish are
		// rebuilt.
		goAquariumRecord.transform.FindChild ("GetNum").gameObject.GetComponent<UILabel> ().text = gcPP.iAquariumSaveNum.ToString ();
		changeRecordListPage (new string[]{ "Delete" });
	}

	//記録削除後
	void endDelRecord ()
	{
		// Closes the detail panel; "1" is only the save index that showDetail reads before
		// closing.
		showDetail (new string[]{ "0", "1" });
	}

	//キャラ消去
	public void delChara ()
	{	
		// Only slots that hold an object are destroyed, since unchosen slots have none.
		for (int i = 0; i < S_ObjChara.Length; i++) {
			if (S_ObjChara [i].goObj) {
				Destroy (S_ObjChara [i].goObj);
				S_ObjChara [i].goObj = null;
			}
		}
	}

	void OnDestroy ()
	{
		iRecordPage = 1;
	}

	public void randomHumanJump ()
	{
		// The jump starts 0.25 seconds after the call.
		Invoke ("execRandomHumanJump", 0.25f);
	}

	public void execRandomHumanJump ()
	{
		tpHuman1.enabled = false;
		tpHuman2.enabled = false;
		tpHuman3.enabled = false;
		// The integer range excludes the upper bound, so this picks 1, 2 or 3: all three tweens
		// stop and only the chosen one restarts from its start.
		int iRd = Random.Range (1, 4);
		switch (iRd) {
		case 1:
			tpHuman1.ResetToBeginning ();
			tpHuman1.enabled = true;
			break;
		case 2:
			tpHuman2.ResetToBeginning ();
			tpHuman2.enabled = true;
			break;
		case 3:
			tpHuman3.ResetToBeginning ();
			tpHuman3.enabled = true;
			break;
		}
	}
}
