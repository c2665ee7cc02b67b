/*
 * Holds the shared state of the game scene and a few popup, link and debug actions that work on
 * it. GamePropertyMng is a MonoBehaviour base class whose fields hold scene objects, script
 * references, resource paths, flags and tuning numbers. Its public fields without [NonSerialized]
 * get their values from the scene or prefab; the rest are set from code. The partial GameMng
 * derives from it: it instantiates popup prefabs from strCommonResPath under goPanel5, removes
 * them with a matching delete method, and writes debug data through gcPP, gcNT and PlayerPrefs.
 * setCharaPosData must run after goWallTop and goWallDown are assigned, because it copies their Y
 * positions.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MyLibrary;

//=============================================================================
public partial class GameMng : GamePropertyMng
{

    //=============================================================================
    public void callTwitterResult()      // 
    {   // リザルトポップアップ 
        // Loads the "SNS" prefab from the common resource path and makes it a child of goPanel5 at
        // unit scale and zero position, passing "Under" through to setParrent. The instance is
        // kept in goSNS so DestroySNS can remove it later.
        goSNS = MyLibrary.MyMethod.setInstantiate(strCommonResPath + "SNS");
        MyLibrary.MyMethod.setParrent(ref goSNS, ref goPanel5, Vector3.one, Vector3.zero, "Under");
        // When gcPP.chkTweetDate() returns false, the "Img" child gets the window_SNS2 sprite in
        // place of the prefab's own. If the prefab has no child named "Img", FindChild returns
        // null and the chained .gameObject access throws a NullReferenceException.
        if (gcPP.chkTweetDate() == false)
        {
            goSNS.transform.FindChild("Img").gameObject.GetComponent<UISprite>().spriteName = "window_SNS2";
        }

    }

    public void DestroySNS()
    {
        // Destroy only marks the object for removal at the end of the frame, so goSNS is cleared
        // right away and later null checks treat the popup as already gone.
        Destroy(goSNS);
        goSNS = null;

        // UnloadUnusedAssets runs asynchronously and frees assets that nothing references any
        // more, such as textures used only by the destroyed popup.
        Resources.UnloadUnusedAssets();
    }

    public void snsComp()
    {
        // Reuses the GiveTicket prefab for this popup and stores it in goCMCompPopUp. The "Img"
        // sprite is swapped to window_SNSpresent and the "Item" child is hidden, so only the
        // window shows.
        goCMCompPopUp = MyLibrary.MyMethod.setInstantiate(strCommonResPath + "GiveTicket");
        MyLibrary.MyMethod.setParrent(ref goCMCompPopUp, ref goPanel5, Vector3.one, Vector3.zero, "None");
        goCMCompPopUp.transform.FindChild("Img").gameObject.GetComponent<UISprite>().spriteName = "window_SNSpresent";
        goCMCompPopUp.transform.FindChild("Item").gameObject.SetActive(false);
    }

    private void delSnsComp()
    {
        // Destroys whatever goSNSCompPopUp holds, clears the field and releases unreferenced
        // assets, in the same steps as DestroySNS.
        Destroy(goSNSCompPopUp);
        goSNSCompPopUp = null;

        Resources.UnloadUnusedAssets();
    }


    //=============================================================================

    private void goWebPage(string[] strArrArg)
    {
        // Only the first element is used as the URL. Extra elements are ignored, and an empty
        // array throws IndexOutOfRangeException.
        Application.OpenURL(strArrArg[0]);
    }

    private void callReview()
    {
        // Hands the request to the SocialConnectorManager singleton; nothing is returned or
        // checked here.
        SocialConnectorManager.Instance.call_ReviewURL();
    }

    private void upMailer()
    {
        // Opens the platform mail client through a mailto URI with a fixed subject and an empty
        // body.
        Application.OpenURL("mailto:contact@mail.example?subject=「フグさん育成キット」お問い合わせ&body=");
    }

    //=============================================================================
    private void bebugSetAquarium()
    {
        // Builds one random aquarium record as a pipe-separated string and stores it at slot
        // gcPP.iAquariumIndex. Nothing is added once gcPP reports that the aquarium data is full.
        if (gcPP.isAquariumDataMax() == true)
        {
            return;
        }

        string strRes;

        // Random.Range with int arguments excludes the upper bound, so the kind is 1 to 14. For
        // example, kind 7 starts the record as "7|".
        int iRndKind = UnityEngine.Random.Range(1, 15);
        strRes = iRndKind.ToString() + "|";

        string[] strTmp = TextChange.Instance.getRandomAttitude();
        // Every attitude string is followed by '|'. With two values a and b, the record so far
        // reads "7|a|b|".
        for (int i = 0; i < strTmp.Length; i++)
        {
            strRes = strRes + strTmp[i] + "|";
        }
        // The date comes from gcNT.Date and has no zero padding: month 3, day 5 of year Y appends
        // "Y/3/5|".
        strRes = strRes + gcNT.Date.Year.ToString() + "/" + gcNT.Date.Month.ToString() + "/" + gcNT.Date.Day.ToString() + "|";

        // The name is appended last with no trailing separator, so the full record reads
        // kind|attitudes...|date|name.
        strRes = strRes + TextChange.Instance.getRandomCharaName();
        gcPP.isAquariumDataMax();
        gcPP.setAquariumData(gcPP.iAquariumIndex, strRes);

        gcPP.getAquariumData();
    }


    /// <summary>
    /// Overwrites the ItemLimit_ key for the background number returned by getUseBg with
    /// gcNT.getNowMathTicks() as a string. It does this only when the key already exists, so no new
    /// limit entry is created.
    /// </summary>
    private void debugItemLimit()
    {
        if (PlayerPrefs.HasKey("ItemLimit_" + gcPP.getUseBg().ToString()) == true)
        {
            PlayerPrefs.SetString("ItemLimit_" + gcPP.getUseBg().ToString(), gcNT.getNowMathTicks().ToString());
        }
    }
    /// <summary>
    /// Works like the parameterless overload, but takes the key suffix from strArrArg[0] and stores
    /// the current time in whole seconds rather than the value of getNowMathTicks.
    /// </summary>
    private void debugItemLimit(string[] strArrArg)
    {
        if (PlayerPrefs.HasKey("ItemLimit_" + strArrArg[0]) == true)
        {
            long lTmp = gcNT.Date.Ticks;
            // Integer division by TicksPerSecond (10,000,000) drops the fraction, so 25,000,000
            // ticks store "2".
            long lTmp2 = lTmp / TimeSpan.TicksPerSecond;
            PlayerPrefs.SetString("ItemLimit_" + strArrArg[0], lTmp2.ToString());
        }
    }
}



//=============================================================================
/// <summary>
/// ゲームオブジェクトの初期化を行ったり、各種スクリプトオブジェクトの定義をまとめて行うスクリプト
/// </summary>
public class GamePropertyMng : MonoBehaviour
{
    // 各種ゲームオブジェクト
    [NonSerialized]
    public GameObject goUIRoot;

    //----------------
    // 各種スクリプト
    protected AppMng gcApp;
	/// <summary>
	/// These protected references are not serialized by Unity, so they must be filled from code
	/// rather than from the scene.
	/// </summary>
	protected PPMng gcPP;
	protected SocialMng gcSm;
    protected AdsManager gcAds;
    protected BonusManager gcBM;
    protected PushManager gcPush;
    protected NtpTimeManager gcNT;

    // キャラクタースクリプト
    protected CharaCtrl gcChara;
	protected CharaCtrl gcChara_2;
	protected CharaCtrl gcChara_3;
	
	/// <summary>
	/// Also protected and not serialized, so it too has to be assigned from code.
	/// </summary>
	protected NGUIUtilScalableUIRoot gcNGUIScalable;
	
	[NonSerialized]
	public Animation CharaAm;                               // キャラクターアニメーションクリップ

    //iTween 広告モード用
    protected int iIntersCnt;

	/// <summary>
	/// Public fields without [NonSerialized], like these, are serialized by Unity, so their values
	/// come from the scene or prefab.
	/// </summary>
	public int iOpeningNum;
	public int iHaveMaxMoney;		

	/// <summary>
	/// GameMng and LoginBonusManager append prefab names such as "SNS", "GiveTicket" or
	/// "LoginBonus" to this prefix and pass the result to MyMethod.setInstantiate.
	/// </summary>
	public string strCommonResPath;			    // 画面共通データのパス
	public string strOpeningResPath;			// オープニング画面共通データのパス
	public string strGameResPath;				// ゲーム画面共通データのパス
    protected bool bEndNowFlg;

    protected AudioSource asUIRoot;

	// ギャラリーオン
	public bool bGalleryOn = false;

    [NonSerialized]
    public bool bFishing = false;
    protected bool bFishingNow = false;

    [NonSerialized]
    public bool bFoodFeaverFlg = false;
    [NonSerialized]
    public bool bAdModeFlg = false;

    [NonSerialized]
    public bool isStart = false;

    // メニューポップアップ
    public GameObject goPanel1;
	public GameObject goPanel2;
	public GameObject goPanel3;
	public GameObject goPanel4;
	/// <summary>
	/// Every popup created in this document (SNS, GiveTicket and LoginBonus) is parented under this
	/// panel.
	/// </summary>
	public GameObject goPanel5;
	protected GameObject goBg;
	protected GameObject goNextBg;
    protected GameObject goCommonBlack;
	public GameObject goBubbleParticle;
	public GameObject goMenu;
	public GameObject goHint;

    protected GameObject goBgImg;
	protected GameObject goBookList;
	protected GameObject goBottle;
	protected GameObject goGoodByeResult;
	protected GameObject goCompBonus;
	[NonSerialized]
	public GameObject goAquariumMain;
    [NonSerialized]
    public GameObject goOver;
    protected GameObject goDieMessage;
    public GameObject goFood;
    protected UISprite uisFood;
    protected TweenPosition twpFood;

    public GameObject goDebugBtns;
    public GameObject goDebugOpen;

    protected GameObject goTwitterBoostBtn;
    protected BoxCollider bcTwitterBoostBtn;
    protected UISprite uisTwitterBoostBtn;

    protected GameObject goTutoArrow;
    protected GameObject goTutoPanel;
    protected UISprite uisTutoPanel;

    [NonSerialized]
    public GameObject goDirty;
    protected UISprite uisDirty;
	
	[NonSerialized]
	public GameObject goCMCompPopUp;

    public TextAsset taTextCSV1;
	public TextAsset taTextCSV2;
	public TextAsset taTextCSV3;
	public TextAsset taTextCSVLvUp;	
	[NonSerialized]
	public GameObject goWallTop;
	[NonSerialized]
	public GameObject goWallDown;
	public GameObject goWallRight;
	protected GameObject goWallLeft;
	
	// 餌とキャラクターのサウンド
	[NonSerialized]
	public AudioSource asBgm;
	[NonSerialized]
	public AudioSource asOneShot;

    /// <summary>
    /// Protected, so Unity neither serializes it nor shows it in the Inspector; it starts as false.
    /// </summary>
    protected bool bScreenTransition;                        // 画面遷移フラグ


    //============================================================================
    // キャラクター共通
    [NonSerialized]
	public MyDataType.EnumCharaState E_CharaState;
	[NonSerialized]
	public MyDataType.EnumCharaState E_CharaState_2;
	[NonSerialized]
	public MyDataType.EnumCharaState E_CharaState_3;
	[NonSerialized]
	public MyDataType.ObjCharaType[] S_ObjChara;
	[NonSerialized]
	public MyDataType.ObjCharaType S_ObjChara_2;
	[NonSerialized]
	public MyDataType.ObjCharaType S_ObjChara_3;
	[NonSerialized]
	public MyDataType.ObjCharaType S_ObjBonusChara;
    
	[NonSerialized]
	public MyDataType.ObjCharaType tmp_S_ObjChara;

	[NonSerialized]
	public int iNeedExpNextLv;
	[NonSerialized]
	public int	iNeedExpGetStory;
	
	[NonSerialized]
	public AudioSource asCharaVoice;
	
	public UIAtlas uiaChara;							// キャラクターのフグ画像のアトラス			
	[NonSerialized]
	public GameObject goCharaWidget;					// キャラクターのフグ画像のゲームオブジェクト			
	
	[NonSerialized]
	public bool bEvoFlg;								// キャラクターの進化フラグ
	[NonSerialized]
	public bool bDirtyEvoFlg;							// キャラクターの汚れ進化チェンジ用フラグ
	[NonSerialized]
	public bool bDecreaseEvoFlg;						// キャラクターの汚れ進化チェンジ用フラグ

	[NonSerialized]
	public MyDataType.ObjCharaType[] S_FishingObjChara;
	
	
	//============================================================================
	// 演出関連
	// レベルアップ
	[NonSerialized]
	public bool bLvUp;
	
	[NonSerialized]
	public GameObject goLvUpBeforeBg;
	[NonSerialized]
	public GameObject goLvUpBeforeWhite;
	[NonSerialized]
	public GameObject goLvUpBeforeWhite2;
	[NonSerialized]
	public GameObject goLvUpEvoChara;
	[NonSerialized]
	public GameObject goLvUpResult;
	[NonSerialized]
	public GameObject goLvUpResultGrow;

    [NonSerialized]
    public bool foodGive;

    [NonSerialized]
    public bool foodEating;

    [NonSerialized]
    public GameObject goFoodMsg;
	
	[NonSerialized]
	public bool foodSelectFlg;
	
	[NonSerialized]
	public GameObject goOption;
	

    // 画面の序列番号管理
    public static int iScreenNo = 0;
    // ==================================================================================================
    // ゲームオープニング
    protected GameObject goOPEDBg;
	protected GameObject goOpening;
	protected GameObject goOPTap;
	
	protected BtnMng bmOPTap;
	protected TweenScale twsOPTap;
	
	
	// ==================================================================================================
	// ゲーム土台
	
	protected MyDataType.ObjHeaderType S_Header;
    protected MyDataType.ObjFooterType S_Footer;
	
	
	// ==================================================================================================
	// ポップアップ
	// エサヤリ演出
	[NonSerialized]
    public GameObject goFoodEffect;
	
	//----------------------
	// ヘルプ
	[NonSerialized]
	public MyDataType.ObjPopUpHelp S_Help;

	//----------------------
	// ショップ
	[NonSerialized]
	public GameObject goShopMain;
	
	[NonSerialized]
	public MyDataType.ObjPopUpItemAndShop S_Shop;

    //----------------------
    [NonSerialized]
    public MyDataType.ObjPopUpItemBuyEnd S_ItemBuyEnd;

    //-----------------------
    [NonSerialized]
	public GameObject goBuyConfirm;
	
	[NonSerialized]
	public GameObject goBuyFinish;
	
	[NonSerialized]
	public GameObject goBuyMark;
	
	[NonSerialized]
	public bool bLoginBonusFlg;
	
	[NonSerialized]
	public bool bBuyFlg;
	
	
	//----------------------
    // 設定
    [NonSerialized]
	public MyDataType.ObjPopUpSetting S_Setting;
	
	
	//----------------------
	// メンテコンファーム
	[NonSerialized]
	public GameObject	goItemUseBg;
	
	//----------------------
	// エサ選択パネル
    [NonSerialized]
    public MyDataType.ObjPopUpFoodPanel S_FoodPanel;

    //----------------------
    // キャラクター図鑑
    [NonSerialized]
	public MyDataType.ObjPopUpCharaDetail S_CharaDetailPanel;

    //----------------------
    // ガチャフグ
    [NonSerialized]
    public GameObject goFishing;

    [NonSerialized]
	public GameObject goFishingConfirm;

    [NonSerialized]
    public UISprite uisDescription;

    [NonSerialized]
	public UISprite uisButtonTicket;

    [NonSerialized]
    public BtnMng bmButtonTicket;
	
	[NonSerialized]
	public UISprite uisButtonMoney;
	
	[NonSerialized]
	public BtnMng bmButtonMoney;
	
	[NonSerialized]
	public GameObject goFishingEffect;
	
	[NonSerialized]
	public GameObject goNamePlate;
	
	[NonSerialized]
	public UILabel uilName;
	
	[NonSerialized]
	public GameObject goFishingLack;
	
	[NonSerialized]
	public GameObject goFishingMax;
	
	[NonSerialized]
	public GameObject goFishingRod;
	
	[NonSerialized]
	public GameObject goMainteConfirm;

    [NonSerialized]
    public bool bEndingEnd = false;
    
    [NonSerialized]
	public MyDataType.ObjReset S_Reset;
	
	[NonSerialized]
	public bool bEnding;
	
	[NonSerialized]
	public int iEndingType;
	
	[NonSerialized]
	public GameObject goTrueEndTitle;
	
	[NonSerialized]
	public GameObject goTrueEndReset;
	
	[NonSerialized]
	public bool bTrueEndFlg;
	
	[NonSerialized]
	public bool bAquarium;						// アクアリウム初回フラグ
	
	// 全体非アクティブ化ボタン
	public GameObject goAllNoneActive;			// 全体非アクティブ化ソフトリセット
	public GameObject goAllNoneActiveHalf;		// 全体非アクティブ化ソフトリセット
	protected GameObject goFadeInOut;			// フェード
	[NonSerialized]
	public GameObject goPopUpBgBlack;			// ポップアップ時フェードイン

	protected TweenAlpha twaFadeInOut;				// アルはのアニメ	
	
	// 画面用ダートメッセージ
	[NonSerialized]
	public GameObject goWarning;
	[NonSerialized]
	public UISprite uisWarning;
	[NonSerialized]
	public GameObject goCommonText;
	[NonSerialized]
	public UILabel uilCommonText;
	
	[NonSerialized]
	public GameObject goGiveTicket;
	
	public GameObject goTouchBubbleObj;
	public GameObject goTouchRippleObj;
	
	[NonSerialized]
	public int iBubbleNum = 0;
	[NonSerialized]
	public int iBubbleMoveNum;                                             // Ripple,Bubbleへの仲介変数

    //-----------------------------------------------
    // Androidストアリンク
    [NonSerialized]
    public GameObject goSNS;

    public string storeURL;

    //=======================================
    [NonSerialized]
    public MyDataType.CharaData[] S_CharaData;
    [NonSerialized]
    public MyDataType.CharaData S_CharaData_1;
    [NonSerialized]
    public MyDataType.CharaData S_CharaData_2;
    [NonSerialized]
    public MyDataType.CharaData S_CharaData_3;

    
	[NonSerialized]
	public GameObject goCharaMark;

    //-----------------------
    [NonSerialized]
    public bool bGoodByeFlg;
	
	[NonSerialized]
	public bool bAquariumDelFlg;
	
	
	[NonSerialized]
	public GameObject goStartUp;
	
	protected bool bDieFlg;
	
	[NonSerialized]
	public GameObject goBonusSlot;
    protected GameObject goTmp;

    //---------------------------------
    public AdfurikunMovieRewardUtility aur;

#region Debug
    //==============================================================================
    //　　　　 ゲーム設定共通変数
    public float         fBonusTime = 180.0f;                                                  // ボーナスタイム(秒)
    /// <summary>
    /// Unity neither saves nor restores [NonSerialized] public fields, so these keep their code
    /// initializers at runtime.
    /// </summary>
    [NonSerialized]
    public int           iQualityMax = 100;                // 品質の上限
    [NonSerialized]
    public long          lQualityDecrease = 24;		// 品質の低下データX時間
    // キャラクター系
    [NonSerialized]
    public int           iCharaNum = 3;							// 使用中キャラ数
    /// <summary>
    /// These values are fixed in code at 3 characters in use out of 29 kinds.
    /// </summary>
    [NonSerialized]
    public int           iCharaKind = 29;							// キャラクター総種類
    // アクアリウム
    [NonSerialized]
    public int           iDefaultAquariumNum = 10;					// アクアリウム初期残量
    [NonSerialized]
    public int           iMaxAquariumNum = 30;						// アクアリウムMAX残量
    // タマゴ
    [NonSerialized]
    public int           iDefaultGrowNum = 2;						// 成長タマゴ初期数
    [NonSerialized]
    public int           iMaxGrowNum = 3;							// 成長タマゴ最大数
    // 図鑑達成率
    [NonSerialized]
    public float[]       iBookCompPer = new float[4] { 10, 30, 60, 80 };					// 達成率境目
    // ログインボーナス
    [NonSerialized]
    public int           iLoginBonusNum = 29;						// ログインボーナス総数
    // ゲームシステムデータ
    public int           fishingUseTicket_1 = 1;				// 通常ガチャフグ使用チケット
    /// <summary>
    /// These ticket and money costs are serialized. They default to 1, 3, 500 and 3500 in code, but
    /// a value set on the scene object replaces the initializer.
    /// </summary>
    public int           fishingUseTicket_2 = 3;				// 強化ガチャフグ使用チケット
    public int           fishingUseMoney_1 = 500;				// 通常ガチャフグ使用お金
    public int           fishingUseMoney_2 = 3500;				// 強化ガチャフグ使用お金

    //============================================================================
    // 共通変数３
    [NonSerialized]
    public float         fSEVolume = 0.25f;						// SE共通音量

    /// <summary>
    /// Has twelve slots, one for each case of setCharaPosData, which writes every slot. The size
    /// must stay in step with that loop bound of 12.
    /// </summary>
    [NonSerialized]
    public MyDataType.CharaPosDataType[]      arrS_CPDT = new MyDataType.CharaPosDataType[12];
																				
    //============================================================================
    // エサ選択
    [NonSerialized]
    public List<string>  listFoodEat = new List<string>();

    // 図鑑情報セーブ用
    [NonSerialized]
    public int           iBookSaveNo = 1;

    [NonSerialized]
    public int           iDirtyEvoNo = 1;
    [NonSerialized]
    public int           iDecreaseEvoNo = 1;

    [NonSerialized]
    public int           iShopPageNo = 1;									// ポップアップショップのページ番号
    /// <summary>
    /// Protected, so Unity does not serialize them; derived code reads the values 4 and 6 as set
    /// here.
    /// </summary>
    protected int                 iShopPageNoMax_1 = 4;
    protected int                 iShopPageNoMax_2 = 6;
    //============================================================================
    // 確率的なもの
    public int           iInitManpuku = 20;

    // ヘルプページ番号
    [NonSerialized]
    public int           iHelpPage = 1;
    [NonSerialized]
    public int           iHelpDetailPage = 1;

    // ヘルプ項目数カウント
    [NonSerialized]
    public int           iHelpNumInPage = 5;							// ヘルプ項目数

    [NonSerialized]
    public int           iHelpPageMax = 1;
    [NonSerialized]
    public int           iHelpDetailPageMax = 1;

    // ショップ値段

    // エサ
    [NonSerialized]
    public int           iBuyItem = 3;
    /// <summary>
    /// Read by getItemPrice, so valid indices are 0 to 2, matching iBuyItem = 3.
    /// </summary>
    [NonSerialized]
    public int[]         iBuyItemPrice = new int[3] { 1000, 6000, 8000 };			// エサ値段
    /// <summary>
    /// Holds five food prices, and the one at index 0 is free.
    /// </summary>
    [NonSerialized]
    public int[]        iFooodPrice = new int[5] { 0, 150, 200, 400, 600 };
    
    // 課金アイテム
    [NonSerialized]
    public int           iPurchaseItem = 6;
    /// <summary>
    /// Read by getPurchasePrice, so valid indices are 0 to 4.
    /// </summary>
    [NonSerialized]
    public int[]         iPurchaseItemPrice = new int[5] { 240, 240, 240, 600, 360 };	// 課金アイテム初期値情報

    /// <summary>
    /// Serialized, so the 999 cap can be changed on the scene object.
    /// </summary>
    public int           iTicketMax = 999;						// 最大所持数

    // アイテム制限
    [NonSerialized]
    public int           iItemLimit = 7;							// フグ部屋の制限時間(単位:h)
    [NonSerialized]
    public int			iItemMaintePrice = 1000;                 // メンテ費用

    // タッチ演出
    [NonSerialized]
    public GameObject[] goTouchBubble = new GameObject[7];
    /// <summary>
    /// Both touch arrays have seven slots, the same as iTouchBubbleMax.
    /// </summary>
    [NonSerialized]
    public GameObject[] goTouchRipple = new GameObject[7];
    /// <summary>
    /// This is a serialized field, while the two arrays are fixed at seven slots in code. A larger
    /// value set on the scene object would not resize them.
    /// </summary>
    public int			iTouchBubbleMax = 7;                         // 表示する最大数

    // Update
    [NonSerialized]
    public float         fManpukuMax = 100.0f;									// 満腹度の上限
    /// <summary>
    /// The working interval and BaseDecreaseInterval both start at 0.5.
    /// </summary>
    [NonSerialized]
    public float         decreaseInterval = 0.5f;						// 満腹度減少のインターバル
    [NonSerialized]
    public float         BaseDecreaseInterval = 0.5f;					// 基礎値
    [NonSerialized]
    public long          iDecreaseKeisu = 2;							// 変わり方
    [NonSerialized]
    public int           iDecreaseNum = 4;								// 減る分、餌によって変化

    /// <summary>
    /// This dirt interval and fBaseDtiryTime both start at 1.6.
    /// </summary>
    [NonSerialized]
    public float         fDtiryTime = 1.6f;						// 満腹度50ごとに 汚れインターバル(単位分に移行)
    [NonSerialized]
    public long          lDtiryTime = 1;						// 汚れ時間軸の変数
    [NonSerialized]
    public float         fBaseDtiryTime = 1.6f;						// 基礎値
    [NonSerialized]
    public int           iDtiryNum = 1;							// 汚れる数

#endregion

    protected MyDataType.CharaData tmpCharaData;


	//=============================================================================
    // 各種変数の初期化処理
    void Awake()
    {
	}
	
	
	//=============================================================================
	// エサのページデータを返す
	//-----------------------------------------------------------------------------
	public int getItemPrice(int index){
		// There is no bounds check, so an index outside 0 to 2 throws IndexOutOfRangeException.
		return iBuyItemPrice[index];
	}
	
	public int getPurchasePrice(int index){
		// There is no bounds check, so an index outside 0 to 4 throws IndexOutOfRangeException.
		return iPurchaseItemPrice[index];
	}

	public bool getTrueEndFlg(){
		// Reads the saved int with a default of 0, so the result is true only when the stored
		// value is exactly 1. Any other value, or a missing key, gives false. The bTrueEndFlg
		// field is not consulted.
		if(PlayerPrefs.GetInt("bTrueEndFlg",0) == 1){
			return true;
		}
		return false;
	}
	
	public bool getbEnding(){
		// Returns the in-memory field, unlike getTrueEndFlg, which reads PlayerPrefs.
		return bEnding;
	}


    //=================================================================
    // フグパラメータ登録
    public void setCharaPosData()
    {
        // Fills all twelve entries of arrS_CPDT. Each pass first writes that entry's X range, eat
        // offsets, pivot offset, depth and level-up position, then the Y range that all entries
        // share.
        for (int i = 0; i < 12; i++)
        {
            // Switches on i + 1, so the case labels run 1 to 12 while the array indices run 0 to
            // 11; for example, case 4 fills arrS_CPDT[3].
            switch (i + 1)
            {
                // Z域4
                case 1://OP
                    // Every X range is symmetric around 0. Case 1 spans -234 to 234, 468 units
                    // wide.
                    arrS_CPDT[i].fXposMin                = -234.0f;
                    arrS_CPDT[i].fXposMax				 =  234.0f;
                    arrS_CPDT[i].fXPosEatDiff            =  131.0f;
                    arrS_CPDT[i].fYPosEatDiff            =  119.0f;
                    arrS_CPDT[i].fYPosPivotDiff          = -151.0f;
                    arrS_CPDT[i].fYPosDepth              =  100.0f;
                    arrS_CPDT[i].v3LvUpPos               = new Vector3(-10.0f,-15.0f,0);
                    break;
                case 2:
                    arrS_CPDT[i].fXposMin                = -230.0f;
                    arrS_CPDT[i].fXposMax				 =  230.0f;
                    arrS_CPDT[i].fXPosEatDiff            =  151.7f;
                    arrS_CPDT[i].fYPosEatDiff            =  122.6f;
                    arrS_CPDT[i].fYPosPivotDiff          = -146.1f;
                    arrS_CPDT[i].fYPosDepth              =  100.0f;
                    arrS_CPDT[i].v3LvUpPos               = new Vector3(-10.0f,-15.0f,0);
                    break;
                case 3:
                    arrS_CPDT[i].fXposMin                = -230.0f;
                    arrS_CPDT[i].fXposMax				 =  230.0f;
                    arrS_CPDT[i].fXPosEatDiff            =  137.9f;
                    arrS_CPDT[i].fYPosEatDiff            =  149.43f;
                    arrS_CPDT[i].fYPosPivotDiff          = -143.0f;
                    arrS_CPDT[i].fYPosDepth              =  100.0f;
                    arrS_CPDT[i].v3LvUpPos               = new Vector3(-11.15f,-16.33f,0);
                    break;
                // Z域3
                case 4:
                    // From this case on the X ranges are narrower. Case 4 spans -200 to 200, 400
                    // units wide.
                    arrS_CPDT[i].fXposMin                = -200.0f;
                    arrS_CPDT[i].fXposMax				 =  200.0f;
                    arrS_CPDT[i].fXPosEatDiff            =  198.30f;
                    arrS_CPDT[i].fYPosEatDiff            =  156.79f;
                    arrS_CPDT[i].fYPosPivotDiff          = -121.4f;
                    arrS_CPDT[i].fYPosDepth              =  115.0f;
                    arrS_CPDT[i].v3LvUpPos               = new Vector3(1.0f,-40.0f,0.0f);
                    break;
                case 5:
                    arrS_CPDT[i].fXposMin                = -200.0f;
                    arrS_CPDT[i].fXposMax				 =  200.0f;
                    arrS_CPDT[i].fXPosEatDiff            =  209.4f;
                    arrS_CPDT[i].fYPosEatDiff            =   99.3f;
                    arrS_CPDT[i].fYPosPivotDiff          = -190.0f;
                    arrS_CPDT[i].fYPosDepth              =  122.0f;
                    arrS_CPDT[i].v3LvUpPos               = new Vector3(0.0f,-23.0f,0.0f);
                    break;
                case 6:
                    arrS_CPDT[i].fXposMin                = -212.0f;
                    arrS_CPDT[i].fXposMax				 =  212.0f;
                    arrS_CPDT[i].fXPosEatDiff            =  174.80f;
                    arrS_CPDT[i].fYPosEatDiff            =  120.4f;
                    arrS_CPDT[i].fYPosPivotDiff          = -127.0f;
                    arrS_CPDT[i].fYPosDepth              =  126.0f;
                    arrS_CPDT[i].v3LvUpPos               = new Vector3(-1.0f,-37.0f,0.0f);
                    break;
                case 7:
                    arrS_CPDT[i].fXposMin                = -200.0f;
                    arrS_CPDT[i].fXposMax				 =  200.0f;
                    arrS_CPDT[i].fXPosEatDiff            =  104.4f;
                    arrS_CPDT[i].fYPosEatDiff            =  122.70f;
                    arrS_CPDT[i].fYPosPivotDiff          = -127.6f;
                    arrS_CPDT[i].fYPosDepth              =  118.80f;
                    arrS_CPDT[i].v3LvUpPos               = new Vector3(0.0f,-20.0f,0.0f);
                    break;
                case 8:
                    arrS_CPDT[i].fXposMin                = -200.0f;
                    arrS_CPDT[i].fXposMax				 =  200.0f;
                    arrS_CPDT[i].fXPosEatDiff            =  159.90f;
                    arrS_CPDT[i].fYPosEatDiff            =  134.7f;
                    arrS_CPDT[i].fYPosPivotDiff          =  -81.5f;
                    arrS_CPDT[i].fYPosDepth              =   93.540f;
                    arrS_CPDT[i].v3LvUpPos               = new Vector3(0.0f,-58.2f,0.0f);
                    break;
                case 9:
                    arrS_CPDT[i].fXposMin                = -200.0f;
                    arrS_CPDT[i].fXposMax				 =  200.0f;
                    arrS_CPDT[i].fXPosEatDiff            =  133.20f;
                    // Among all twelve entries, only entries 9 and 10 have a negative
                    // fYPosEatDiff; entries 11 and 12 use 0.
                    arrS_CPDT[i].fYPosEatDiff            =  -92.7f;
                    arrS_CPDT[i].fYPosPivotDiff          = -191.0f;
                    arrS_CPDT[i].fYPosDepth              =  185.40f;
                    arrS_CPDT[i].v3LvUpPos               = new Vector3(0.0f,0.0f,0.0f);
                    break;
                // Z域2
                case 10:
                    arrS_CPDT[i].fXposMin                = -197.0f;
                    arrS_CPDT[i].fXposMax				 =  197.0f;
                    arrS_CPDT[i].fXPosEatDiff            = 24.07f;
                    arrS_CPDT[i].fYPosEatDiff            = -25.4f;
                    arrS_CPDT[i].fYPosPivotDiff          = -191.0f;
                    arrS_CPDT[i].fYPosDepth              =  181.0f;
                    arrS_CPDT[i].v3LvUpPos               = new Vector3(-9.0f,-47.0f,0.0f);
                    break;
                case 11:
                    arrS_CPDT[i].fXposMin                = -219.0f;
                    arrS_CPDT[i].fXposMax				 =  219.0f;
                    arrS_CPDT[i].fXPosEatDiff            =  205.7f;
                    arrS_CPDT[i].fYPosEatDiff            =  0.0f;
                    arrS_CPDT[i].fYPosPivotDiff          = -232.6f;
                    arrS_CPDT[i].fYPosDepth              =  248.7f;
                    arrS_CPDT[i].v3LvUpPos               = new Vector3(72.0f,-21.0f,0.0f);
                    break;
                case 12:
                    arrS_CPDT[i].fXposMin                = -206.0f;
                    arrS_CPDT[i].fXposMax				 =  206.0f;
                    arrS_CPDT[i].fXPosEatDiff            =  100.0f;
                    arrS_CPDT[i].fYPosEatDiff            =  0.0f;
                    arrS_CPDT[i].fYPosPivotDiff          = -232.6f;
                    arrS_CPDT[i].fYPosDepth              =  169.0f;
                    arrS_CPDT[i].v3LvUpPos               = new Vector3(12.10f,-9.64f,0.0f);
                    break;
            }

            // The Y bounds come from the local Y of the bottom and top wall objects at call time.
            // goWallDown and goWallTop must already be assigned, and later wall moves are not
            // reflected until this method runs again.
            arrS_CPDT[i].fYposMin = goWallDown.transform.localPosition.y;
            arrS_CPDT[i].fYposMax = goWallTop.transform.localPosition.y;
        }

    }


    public void debugParamSet()
    {
	}

}
