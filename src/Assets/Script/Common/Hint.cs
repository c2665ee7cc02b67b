/*
 * Shows a paged grid of six hint cells driven by login-bonus progress. Start caches the cells in
 * HintGrid1 to HintGrid3, loads both login-bonus arrays from PPMng, and has setHintIndex fill page
 * 1. Unlocked entries show their number and name, are clickable, and carry ["1", number] as BtnMng
 * arguments, the form showDetail reads. Locked entries are greyed out and show "???". showDetail
 * opens a detail panel under goPanel5 and marks the entry as seen, or closes the panel. The PPMng
 * arrays use 1-based entry numbers, while TextChange hint rows are 0-based.
 */
using UnityEngine;
using MyLibrary;
using MyLibrary.MyDataType;

public class Hint : MonoBehaviour {
	private GameMng gcGm;
	private PPMng gcPP;
	private bool[] bLoginBonusGetArr;
	private bool[] bLoginBonusShowArr;
	private int iHintPage = 1;
	private int iHintPageMax = 5;
	/// <summary>
	/// With 6 cells per page over 5 pages, and the last page showing only 5 cells, the list covers
	/// 29 hints (4·6 + 5).
	/// </summary>
	private int iMaxInPage = 6;

	private UISprite uisRightBtn;
	private UISprite uisLeftBtn;
	private BtnMng bmRightBtn;
	private BtnMng bmLeftBtn;
	private BoxCollider bcRightBtn;
	private BoxCollider bcLeftBtn;

	private UISprite[] uisHint;
	private UILabel[] uilHint;
	private BoxCollider[] bcHint;
	private GameObject[] goNew;
	private GameObject[] goHint;
	private BtnMng[] bmHint;

	private GameObject goHintDetail;
	private GameObject[] goDescription;
	private UILabel[] uilDescription;

	private GameObject goParrentGrid;
	private GameObject goGrid_1;
	private GameObject goGrid_2;
	private GameObject goGrid_3;
	
	//復数行に表示されるのに対応
	private int iDescriptionNum = 7;

	//詳細表示/非表示フラグ
	[System.NonSerialized] public bool bHintDetailOpenFlg  = false;

	void Awake(){
		gcGm = GameObject.FindWithTag("Manager").GetComponent<GameMng>();
		gcPP = GameObject.FindWithTag("Manager").GetComponent<PPMng>();
	}
	// Use this for initialization
	void Start () {

		uisHint = new UISprite[iMaxInPage];
		uilHint = new UILabel[iMaxInPage];
		bcHint = new BoxCollider[iMaxInPage];
		goNew = new GameObject[iMaxInPage];
		goHint  = new GameObject[iMaxInPage];
		bmHint = new BtnMng[iMaxInPage];
		// Sized iDescriptionNum+1 because showDetail fills indexes 1 to 7 and leaves index 0
		// unused.
		goDescription = new GameObject[iDescriptionNum+1];
		uilDescription = new UILabel[iDescriptionNum+1];

		goParrentGrid= this.gameObject.transform.FindChild ("Grid").gameObject;
		goGrid_1 = goParrentGrid.transform.FindChild ("HintGrid1").gameObject;
		goGrid_2 = goParrentGrid.transform.FindChild ("HintGrid2").gameObject;
		goGrid_3 = goParrentGrid.transform.FindChild ("HintGrid3").gameObject;
		bcRightBtn = this.gameObject.transform.FindChild ("Right").gameObject.GetComponent<BoxCollider> ();
		bcLeftBtn = this.gameObject.transform.FindChild ("Left").gameObject.GetComponent<BoxCollider> ();
		uisRightBtn = this.gameObject.transform.FindChild ("Right").gameObject.GetComponent<UISprite> ();
		uisLeftBtn = this.gameObject.transform.FindChild ("Left").gameObject.GetComponent<UISprite> ();

		//ヒント文字読み込み
		TextChange.Instance.readHintText ();

		//ログインボーナス取得状況の読み込み
		bLoginBonusGetArr = gcPP.getLoginBonusArr ();

		//ログインボーナス取得時に最初に表示したかどうか
		bLoginBonusShowArr =  gcPP.getLoginBonusShowArr ();

		// Cells 0–1 sit in HintGrid1, 2–3 in HintGrid2 and 4–5 in HintGrid3, and they are named
		// Hint1 to Hint6.
		for (int num = 0; num < iMaxInPage; num++) {

			switch (num) {

			case 0:
			case 1:
				goHint [num] = goGrid_1.transform.FindChild ("Hint" + (num + 1).ToString()).gameObject;
				break;
			case 2:
			case 3:
				goHint [num] = goGrid_2.transform.FindChild ("Hint" + (num + 1).ToString()).gameObject;
				break;
			case 4:
			case 5:
				goHint [num] = goGrid_3.transform.FindChild ("Hint" + (num + 1).ToString()).gameObject;
				break;
			default:
				break;
			}

			goNew [num] = goHint [num].transform.FindChild ("New").gameObject;
			uilHint[num] =  goHint [num].transform.FindChild ("Name").gameObject.GetComponent<UILabel> ();
			bcHint [num] = goHint [num].GetComponent<BoxCollider> ();
			bmHint [num] = goHint [num].GetComponent<BtnMng> ();
			uisHint [num] = goHint [num].GetComponent<UISprite> ();
		}

		setHintIndex (new string[]{ "First" });
	}

	void setHintIndex(string[] strArrArg){

		//ナンバリング初期化
		if(strArrArg[0] == "First"){
			iHintPage = 1;
			//アイテムナンバー加算
		}else if(strArrArg[0] == "plus"){
			// Resets the current page dot before the page changes. At a bound the page is clamped
			// and the method returns before redrawing anything.
			this.gameObject.transform.FindChild ("PageDotGrid/Dot" + iHintPage.ToString ()).gameObject.GetComponent<UISprite> ().spriteName = "bottom_point1";
			iHintPage++;
			if(iHintPage > iHintPageMax){
				iHintPage = iHintPageMax;
				return;
			}
			//アイテムナンバー減算
		}else if(strArrArg[0] == "minus"){
			this.gameObject.transform.FindChild ("PageDotGrid/Dot" + iHintPage.ToString ()).gameObject.GetComponent<UISprite> ().spriteName = "bottom_point1";
			iHintPage--;
			if(iHintPage <= 0){
				iHintPage = 1;
				return;
			}
		}

		//最初のページだったら
		//「<」ボタンを無効化
		if(iHintPage == 1){
			// Turning off the collider blocks clicks, and the grey 120 tint marks the button as
			// disabled.
			bcLeftBtn.enabled = false;
			uisLeftBtn.color = new Color32 (120, 120, 120, 255);
		}else{
			bcLeftBtn.enabled = true;
			uisLeftBtn.color = new Color32 (255, 255, 255, 255);
		}
		//最後のページだったら
		//「>」ボタンを無効化
		if(iHintPage >= iHintPageMax){
			bcRightBtn.enabled = false;
			uisRightBtn.color = new Color32 (120, 120, 120, 255);
		}else{
			bcRightBtn.enabled = true;
			uisRightBtn.color = new Color32 (255, 255, 255, 255);
		}

		//現在のページスプライト変更
		this.gameObject.transform.FindChild ("PageDotGrid/Dot" + iHintPage.ToString ()).gameObject.GetComponent<UISprite> ().spriteName = "bottom_point2";

		//データ表示
		int iMemory = 0;
		for (int num = 0; num < iMaxInPage; num++) {

			//最終ページだったら
			if(iHintPage >= iHintPageMax){

				// On the last page the sixth cell is hidden and the loop stops. The
				// SetActive(true) below shows it again on earlier pages.
				if(num== iMaxInPage -1){
					goGrid_3.transform.FindChild ("Hint" + (num + 1).ToString ()).gameObject.SetActive (false);
					break;
				}
			}

			if(!goHint [num].activeSelf){
				goHint [num].SetActive (true);
			}
			// This is the 0-based index across all pages. Example: page 2, cell 3 gives 3 + 6 = 9,
			// so the login-bonus arrays are read at 10 and text row 9 is shown.
			iMemory = num + (iHintPage - 1) * iMaxInPage;

			//取得済みならtrue
			if(bLoginBonusGetArr[iMemory + 1]){

				// The second argument is the 1-based hint number that showDetail parses.
				bmHint [num].strArrArg = new string[]{ "1", (iMemory + 1).ToString () };

				bcHint [num].enabled = true;
				//番号と名称
				uilHint [num].text = TextChange.Instance.getHintDetail(iMemory , 0) + "\r\n" + TextChange.Instance.getHintDetail(iMemory , 1);
				//New処理 表示済みならfalse、未表示ならtrue
				if(!bLoginBonusShowArr[iMemory + 1]){
					goNew [num].SetActive (true);
				}else{
					goNew [num].SetActive (false);
				}
				//表示色を変更
				uisHint [num].color = new Color32 (255, 255, 255, 255);
				//取得してない場合
			}else{
				goNew [num].SetActive (false);
				bcHint [num].enabled = false;
				// A locked entry shows only its number column (column 0).
				uilHint [num].text = TextChange.Instance.getHintDetail (iMemory,0) + "\r\n???";
				uisHint [num].color = new Color32 (120, 120, 120, 255);
			}
		}
	}

	//詳細画面を表示
	void showDetail(string[] strArrArg){

		//メニューを開いた場合
		if (strArrArg [0] == "1") {

			// Opening is ignored while a detail panel is already open or the shop object exists.
			if ((goHintDetail) || (gcGm.S_Shop.goObj)){
				return;
			}

			bHintDetailOpenFlg = true;
			goHintDetail = MyMethod.setInstantiate (gcGm.strCommonResPath + "HintDetail");
			MyMethod.setParrent (ref goHintDetail, ref gcGm.goPanel5, Vector3.one, Vector3.zero, "Under");

			//名前・番号設定
			goHintDetail.transform.FindChild ("Name").gameObject.GetComponent<UILabel> ().text = TextChange.Instance.getHintDetail (int.Parse (strArrArg [1]) - 1, 0);
			// Column 1 is appended right after column 0, with no line break, unlike the grid
			// labels.
			goHintDetail.transform.FindChild ("Name").gameObject.GetComponent<UILabel> ().text += TextChange.Instance.getHintDetail (int.Parse (strArrArg [1]) - 1, 1);

			//詳細表示
			for (int num = 1; num <= iDescriptionNum; num++) {
				goDescription [num] = goHintDetail.transform.FindChild ("Disp" + num.ToString ()).gameObject;
				uilDescription [num] = goDescription [num].GetComponent<UILabel> ();
				// Labels Disp1 to Disp7 receive text columns 2 to 8.
				uilDescription [num].text = TextChange.Instance.getHintDetail (int.Parse (strArrArg [1]) - 1, num+1);
			}

			//まだ見てなければログインボーナス画面を表示した際にNewを消す
			if (!gcPP.getLoginBonusShowArr (int.Parse (strArrArg [1]))) {

				//既読をtrue
				gcPP.setLoginBonusShowArr (int.Parse (strArrArg [1]), true);

				//Newを削除
				int iHintMemory = int.Parse (strArrArg [1]) - (iHintPage - 1) * iMaxInPage - 1;
				goNew[iHintMemory].SetActive(false);
			}

		//閉じた場合
		}else{

			bHintDetailOpenFlg  = false;
			//背景と詳細を削除
			Destroy(goHintDetail);
			// Cleared so the check at the top allows the panel to open again.
			goHintDetail = null;
		}
	}

	void delHintDetail(){

	}
}
