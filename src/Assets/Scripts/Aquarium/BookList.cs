/*
 * Drives the lower half of the character book: a paged grid of six slots showing which characters
 * are registered, plus a detail panel for one character. Start wires the slot sprites, buttons,
 * colliders and name labels from the CharaGrid1–3 children, then draws page 1 through
 * changeListPage. changeListPage gives each registered slot the arguments {"1", id}. showDetail
 * treats a first argument of "1" as opening the detail view for that id and anything else as
 * closing it. Registration is read from gcPP.getBookDataArr with a zero-based index, while ids
 * shown in sprite names and arrow arguments start at one.
 */
using UnityEngine;

/// @class BookList
/// @brief 図鑑リスト下ゾーン担当
public class BookList : MonoBehaviour {

	/// 単体キャラ詳細データ
	MyLibrary.MyDataType.ObjCharaType[] S_ObjChara;
	
	/// 状態を保存するための
	MyLibrary.MyDataType.AquariumCharaData[] S_CharaData;
	
	/// GameMng取得用
	GameMng gcGm;
	
	/// PPMng取得用
	PPMng gcPP;
	
	/// CharaGridの親
	GameObject goParrentCharaGrid;
	
	///　CharaGridの親の子０
	GameObject goCharaGrid_1;
	
	///　CharaGridの親の子１
	GameObject goCharaGrid_2;
	
	///　CharaGridの親の子２
	GameObject goCharaGrid_3;
	
	/// CharaGridの親の子の子６枚のスプライト
	UISprite[] uisChara;
	
	/// CharaGridの親の子の子６枚のスプライトのボタン
	BtnMng[] bmChara;
	
	/// キャラ名前配列　改変用
	UILabel[] uilCharaName;
	
	/// キャラ６種ボックスコライダー
	BoxCollider[] bcChara;
	
	/// つぎへ
	UISprite uisRightBtn;
	
	/// もどる
	UISprite uisLeftBtn;

    /// つぎへのボタン
    BtnMng bmRightBtn;

    /// もどるのボタン
    BtnMng bmLeftBtn;

    /// つぎへのコライダー
    BoxCollider bcRightBtn;

    /// もどるのコライダー
    BoxCollider bcLeftBtn;
	
	/// 「削除しますか」ゾーン
	GameObject goDelConfirm;

    /// キャラ図鑑Detail　アトラス
    public UIAtlas[] uiaDetail;

    /// キャラ　アトラス
    UIAtlas uiaChara;

	/// DetailPanel
	GameObject goDetailPanel;

    /// 右矢印
    UISprite uisDetailRightBtn;

    /// 左矢印
    UISprite uisDetailLeftBtn;

    /// 右矢印
    BtnMng bmDetailRightBtn;

    /// 左矢印
    BtnMng bmDetailLeftBtn;

    /// 右矢印
    BoxCollider bcDetailRightBtn;

    /// 左矢印
    BoxCollider bcDetailLeftBtn;

	/// 現在いるページ
	private int iBookPage = 1;

	/// 最大ページ数
	private int iBookPageMax = 5;

	/// 1ページの表示数
	private int iMaxInPage = 6;

	/// すべてのチャラデータ
	public int iMaxShowNum = 10;

	/// 水槽表示用のキャラ分データ
	public int iMaxAquariumCharaNum = 10;
	
	
	private void Awake()
	{
		gcGm = GameObject.FindWithTag("Manager").GetComponent<GameMng>();
		gcPP = GameObject.FindWithTag("Manager").GetComponent<PPMng>();
	}

	// Use this for initialization
	void Start () 
	{
		//初期設定
		uisChara = new UISprite[iMaxInPage];
		// Arrays are sized by iMaxInPage (6); the switch below fills exactly six slots.
		bmChara = new BtnMng[iMaxInPage];
		bcChara = new BoxCollider[iMaxInPage];
		uilCharaName = new UILabel[iMaxInPage];
		
		goParrentCharaGrid = gameObject.transform.FindChild("CharaGrid").gameObject;
		goCharaGrid_1 = goParrentCharaGrid.transform.FindChild("CharaGrid1").gameObject;
		goCharaGrid_2 = goParrentCharaGrid.transform.FindChild("CharaGrid2").gameObject;
		goCharaGrid_3 = goParrentCharaGrid.transform.FindChild("CharaGrid3").gameObject;
		
		bcRightBtn = gameObject.transform.FindChild("Right").gameObject.GetComponent<BoxCollider>();
		bcLeftBtn = gameObject.transform.FindChild("Left").gameObject.GetComponent<BoxCollider>();
        uisRightBtn = gameObject.transform.FindChild("Right").gameObject.GetComponent<UISprite>();
        uisLeftBtn = gameObject.transform.FindChild("Left").gameObject.GetComponent<UISprite>();
		
		for (int i = 0; i < this.iMaxInPage; i++) 
		{
			// Slots sit two per row: indices 0–1 under CharaGrid1, 2–3 under CharaGrid2, 4–5 under
			// CharaGrid3, each named Chara plus the 1-based slot number with a Name label beneath
			// it.
			switch (i) 
			{
			case 0:
			case 1:
				uisChara[i] = goCharaGrid_1.transform.FindChild("Chara"+(i+1).ToString()).gameObject.GetComponent<UISprite>();
				bmChara[i] = goCharaGrid_1.transform.FindChild("Chara"+(i+1).ToString()).gameObject.GetComponent<BtnMng>();
				bcChara[i] = goCharaGrid_1.transform.FindChild("Chara"+(i+1).ToString()).gameObject.GetComponent<BoxCollider>();
				uilCharaName[i] = goCharaGrid_1.transform.FindChild("Chara"+(i+1).ToString()+"/Name").gameObject.GetComponent<UILabel>();
				break;
			case 2:
			case 3:
				uisChara[i] = goCharaGrid_2.transform.FindChild("Chara"+(i+1).ToString()).gameObject.GetComponent<UISprite>();
				bmChara[i] = goCharaGrid_2.transform.FindChild("Chara"+(i+1).ToString()).gameObject.GetComponent<BtnMng>();
				bcChara[i] = goCharaGrid_2.transform.FindChild("Chara"+(i+1).ToString()).gameObject.GetComponent<BoxCollider>();
				uilCharaName[i] = goCharaGrid_2.transform.FindChild("Chara"+(i+1).ToString()+"/Name").gameObject.GetComponent<UILabel>();
				break;
			case 4:
			case 5:
				uisChara[i] = goCharaGrid_3.transform.FindChild("Chara"+(i+1).ToString()).gameObject.GetComponent<UISprite>();
				bmChara[i] = goCharaGrid_3.transform.FindChild("Chara"+(i+1).ToString()).gameObject.GetComponent<BtnMng>();
				bcChara[i] = goCharaGrid_3.transform.FindChild("Chara"+(i+1).ToString()).gameObject.GetComponent<BoxCollider>();
				uilCharaName[i] = goCharaGrid_3.transform.FindChild("Chara"+(i+1).ToString()+"/Name").gameObject.GetComponent<UILabel>();
				break;
			default: break;
			}

		}
		// Must run after the lookups above, since it writes to every slot array.
		changeListPage(new string[]{"First"});
	}
	
	/// @fn void showDetail()
	/// @brief 魚詳細画面
	public void showDetail(string[] strArrArg)
	{
        //前の画面が残っている恐れがある場合は消しておく
        if (uiaChara)
        {
            // Clears any atlas left from an earlier detail view before building the new one.
            Destroy(uiaChara);
            uiaChara = null;
        }
		string strId = strArrArg[1];
		// strArrArg[1] is the 1-based character id; int.Parse throws if it is not a number.
		int iId = int.Parse(strId);
        int iAtlasNum = 0;
		if (strArrArg[0] == "1")
		{
			if (!goDetailPanel)
			{
				// The panel is built once and reused while it exists; closing destroys it and
				// nulls the field, so the next open rebuilds it.
				goDetailPanel = MyLibrary.MyMethod.setInstantiate(gcGm.strGameResPath+"Book/CharaBookDetail");
				MyLibrary.MyMethod.setParrent(ref goDetailPanel, ref gcGm.goPanel5, new Vector3(1f, 1f, 1f), new Vector3(0f, 0f, 0f), "Under");
				
				bcDetailRightBtn = goDetailPanel.transform.FindChild("Right").gameObject.GetComponent<BoxCollider>();
				bcDetailLeftBtn = goDetailPanel.transform.FindChild("Left").gameObject.GetComponent<BoxCollider>();
				
				uisDetailRightBtn = goDetailPanel.transform.FindChild("Right").gameObject.GetComponent<UISprite>();
				uisDetailLeftBtn = goDetailPanel.transform.FindChild("Left").gameObject.GetComponent<UISprite>();
				bmDetailRightBtn = goDetailPanel.transform.FindChild("Right").gameObject.GetComponent<BtnMng>();
				bmDetailLeftBtn = goDetailPanel.transform.FindChild("Left").gameObject.GetComponent<BtnMng>();
			}


            //2013/11/05 キャラクタ画像切り替え
            if (1 <= iId && iId <= 6)
            {
                // Each detail atlas holds six pages: ids 1–6 use atlas 0, 7–12 atlas 1, up to
                // 25–29 in atlas 4. For example, id 14 selects atlas 2 and sprite
                // book_charapage14. Any other id keeps atlas 0.
                goDetailPanel.transform.FindChild("Detail").gameObject.GetComponent<UISprite>().spriteName = "book_charapage" + iId.ToString("00");
            }
            else if (7 <= iId && iId <= 12) { iAtlasNum = 1; }
            else if (13 <= iId && iId <= 18) { iAtlasNum = 2; }
            else if (19 <= iId && iId <= 24) { iAtlasNum = 3; }
            else if (25 <= iId && iId <= 29) { iAtlasNum = 4; }

            //アトラス設定
            goDetailPanel.transform.FindChild("Detail").gameObject.GetComponent<UISprite>().atlas = uiaDetail[iAtlasNum];

			//スプライト設定
			goDetailPanel.transform.FindChild("Detail").gameObject.GetComponent<UISprite>().spriteName = "book_charapage"+iId.ToString("00");

			
			//右矢印のボタンのボックスコライダー検索して、
			//コライダーが有効な魚を調べる
			
			bool bKeepRight = false;
			DebugLogger.Log("iCharaNO :: "+iId);
			// Right arrow target: scans ids from iId up to gcGm.iCharaKind and takes the first
			// registered one other than iId. For example, iId 3 with id 4 unregistered and id 5
			// registered sets "5".
			if (gcGm.iCharaKind >= iId)
			{
				for (int i = iId; i <= gcGm.iCharaKind; i++) 
				{
					if (gcPP.getBookDataArr(i-1))
					{
						if (i != iId)
						{
							// Writes into the button's existing argument array, so that array must
							// already hold at least two entries.
							bmDetailRightBtn.strArrArg[1] = i.ToString();
							bKeepRight = true;
							break;
						}
					}
				}
			}
			if (!bKeepRight) 
			{
				// With no later registered id, the arrow cannot be tapped and is dimmed to grey
				// (120,120,120).
				bcDetailRightBtn.enabled = false;
				uisDetailRightBtn.color = new Color32(120,120,120,255);
			}
			else
			{
				bcDetailRightBtn.enabled = true;
				uisDetailRightBtn.color = new Color32(255,255,255,255);
			}
			
			//左矢印のボタンのボックスコライダー検索して、
			//コライダーが有効な魚を調べる
			bool bKeepLeft = false;
			if (iId > 1)
			{
				// Left target: i from 2 to iId tests zero-based index iId-i, i.e. ids iId-1 down
				// to 1, and keeps the nearest registered one. For iId 5, i=2 tests id 4 and i=3
				// tests id 3.
				for (int i = 2; i <= iId; i++) 
				{
					if (gcPP.getBookDataArr(iId-i))
					{
						DebugLogger.Log("i :: "+i);
						bmDetailLeftBtn.strArrArg[1] = (iId-i+1).ToString();
						bKeepLeft = true;
						break;
					}
				}
			}
			if (!bKeepLeft) 
			{
				bcDetailLeftBtn.enabled = false;
				uisDetailLeftBtn.color = new Color32(120,120,120,255);
			}
			else
			{
				bcDetailLeftBtn.enabled = true;
				uisDetailLeftBtn.color = new Color32(255,255,255,255);
			}
		}
		else
		{
            //メモリ開放 前の画面が残っている恐れがある場合は消しておく
            if (uiaChara)
            {
                Destroy(uiaChara);
                uiaChara = null;
            }

            //魚単体を示す画面の存在を消しておく
            Destroy(goDetailPanel);

            // Nulling the field makes the next open instantiate a fresh panel; UnloadUnusedAssets
            // then frees assets nothing references any more.
            goDetailPanel = null;
            Resources.UnloadUnusedAssets();
		}
	}
	/// <summary>
	/// Sets the evolution sprite chara_NN_1 under CharaImgEvo and picks the mouth animation set:
	/// ids 9, 23 and 24 use o2, o3 and o4, and every other id uses o1.
	/// </summary>
	private void setCharaDetail(GameObject goParrent, int iCharaID)
	{
		GameObject goChara = goParrent.transform.FindChild("CharaImgEvo").gameObject;
		goChara.GetComponent<UISprite>().spriteName = "chara_"+iCharaID.ToString("00")+"_1";
		
		UISprite uisCharaMouth = goChara.transform.FindChild("CharaImgMouth").gameObject.GetComponent<UISprite>();
		UISpriteAnimation uisaCharaMouth = goChara.transform.FindChild("CharaImgMouth").gameObject.GetComponent<UISpriteAnimation>();
		
		switch (iCharaID) {
		case 9:		
			uisCharaMouth.spriteName = "chara_o2_1";
			uisaCharaMouth.namePrefix = "chara_o2";
			break;
		case 23:		
			uisCharaMouth.spriteName = "chara_o3_1";
			uisaCharaMouth.namePrefix = "chara_o3";
			break;
		case 24:		
			uisCharaMouth.spriteName = "chara_o4_1";
			uisaCharaMouth.namePrefix = "chara_o4";
			break;
			
		default:
			uisCharaMouth.spriteName = "chara_o1_1";
			uisaCharaMouth.namePrefix = "chara_o1";
			break;
		}
	}
	
	/// @fn void changeListPage(string[] strArrArg)
	/// @brief ページ画面を切り替えたときに行う処理
	/// @param strArrArg 何ページに行くか
	private void changeListPage(string[] strArrArg)
	{
		// "First" jumps to page 1, "plus" and "minus" step one page, and any other value redraws
		// the current page.
		if (strArrArg[0] == "First")
		{
			iBookPage = 1;
		}
		else if (strArrArg[0] == "plus")
		{
			// The current page's dot is reset before the page number changes, so only the new
			// page's dot is highlighted below.
			gameObject.transform.FindChild("PageDotGrid/Dot" + iBookPage.ToString()).gameObject.GetComponent<UISprite>().spriteName = "bottom_point1";
			iBookPage++;
			// Stepping past the last page restores iBookPage and returns without redrawing the
			// slots or arrows.
			if (iBookPage > this.iBookPageMax) 
			{
				iBookPage = this.iBookPageMax;
				return;
			}
		}
		else if (strArrArg[0] == "minus")
		{
			gameObject.transform.FindChild("PageDotGrid/Dot" + iBookPage.ToString()).gameObject.GetComponent<UISprite>().spriteName = "bottom_point1";
			iBookPage--;
			if (iBookPage <= 0) 
			{
				iBookPage = 1;
				return;
			}
		}


		//左右へ行くボタンの活性状態をみて終端　終点の場合は無効化
		if (this.iBookPage == 1)
		{
			//左へボタン無効化
			bcLeftBtn.enabled = false;
            // Page 1 has nothing before it, so the left arrow is disabled and dimmed; the right
            // arrow is treated the same way at iBookPageMax.
            uisLeftBtn.color = new Color32(120, 120, 120, 255);
		}
		else
		{
			//左へボタン有効化
			bcLeftBtn.enabled = true;
            uisLeftBtn.color = new Color32(255, 255, 255, 255);
		}
		
		if (this.iBookPage >= this.iBookPageMax)
		{
			//右へボタン無効化
			bcRightBtn.enabled = false;
            uisRightBtn.color = new Color32(120, 120, 120, 255);
		}
		else
		{
			//右へボタン有効化
			bcRightBtn.enabled = true;
            uisRightBtn.color = new Color32(255, 255, 255, 255);
		}
		
		// Highlights the dot of the page now shown.
		gameObject.transform.FindChild("PageDotGrid/Dot" + iBookPage.ToString()).gameObject.GetComponent<UISprite>().spriteName = "bottom_point2";
		
		int iAddOrdinaryNum = 0;

        for (int i = 0; i < this.iMaxInPage; i++) 
		{
			//一枚でも今見えるかやあげるので
			uilCharaName[i].enabled = true;
			
			// The last page shows five slots, so the book lists 4×6+5 = 29 entries; slot 5 there
			// is hidden and the loop stops.
			if (iBookPage >= iBookPageMax)
			{
                // 最終ページの空表示部分の処理
				if (i == this.iMaxInPage-1)
				{
					uisChara[i].enabled = false;
					uilCharaName[i].enabled = false;
					bcChara[i].enabled = false;
					break;
				}
			}

			// Re-enables a sprite hidden by an earlier visit to the last page.
			if (!uisChara[i].enabled)
			{
				uisChara[i].enabled = true;
			}

            //ページ内の位置から通し番号を求める
            iAddOrdinaryNum = i + (iBookPage - 1) * this.iMaxInPage;
            
			// The zero-based index is the slot plus six per earlier page. For example, page 3 slot
			// 2 gives 14, so the sprite is book_chara15_1 when registered or book_chara15_2 when
			// not.
			if (gcPP.getBookDataArr(iAddOrdinaryNum))
			{
				uisChara[i].spriteName = "book_chara" + (iAddOrdinaryNum + 1).ToString("00") + "_1";
				{
					// These are the arguments showDetail reads: "1" opens the detail view, and the
					// second entry is the 1-based id.
					bmChara[i].strArrArg = new string[]{"1", (iAddOrdinaryNum+1).ToString()};
					bcChara[i].enabled = true;
                    // Two TextChange entries for this index, the first after "No." and the second
                    // on the next line.
                    uilCharaName[i].text = "No." + TextChange.Instance.getCharaDetail(iAddOrdinaryNum, 0) + "\r\n" + TextChange.Instance.getCharaDetail(iAddOrdinaryNum, 1);
				}
			}
			else {
				// Unregistered characters show the _2 sprite and cannot be tapped. They keep their
				// number line but show ??? as the name.
				uisChara[i].spriteName = "book_chara" + (iAddOrdinaryNum + 1).ToString("00") + "_2";
				bcChara[i].enabled = false;
				uilCharaName[i].text = "No."+TextChange.Instance.getCharaDetail(iAddOrdinaryNum, 0)+"\r\n???";
			}
		}
	}
}
