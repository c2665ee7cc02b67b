/*
 * Declares the shared enums and plain structs the game passes around. These cover save data for
 * fish in the tank and the aquarium, movement bounds, and bundles of cached references to scene
 * objects and their components. The global using lets every file name the namespace as MyDataType.
 * All the structs are value types, so assigning one copies its fields.
 */
global using MyDataType = MyLibrary.MyDataType;
using UnityEngine;

//=============================================================================
// ゲーム共通の構造体・列挙型
//=============================================================================
namespace MyLibrary.MyDataType
{
	// ボタンの送り先（先頭のManagerが既定値）
	public enum EnumBtnTarget { Manager, Chara, MainPanel, Other, Self, Parrent }

	// キャラの状態（0 = 状態なし）
	public enum EnumCharaState { Idol = 1, Idoling, Move, MoveEat, Eat, Serif }

	// 水槽のキャラのデータ（PlayerPrefsから）
	public struct CharaData
	{
		/// <summary>
		/// A CharaData held in an array element can be changed in place. One taken from a List or a
		/// property is a copy and must be assigned back.
		/// </summary>
		public int		ID;
		public string	Name;
		public float	fManpuku;
		public string	startTime;
		public string	foodTime;
		public int		growID;
		/// <summary>
		/// growingFlg is a bool here, while PP_KEY.GROW in MyMethod names the saved growingFlg_N
		/// value as the number CHILD = 0.
		/// </summary>
		public bool		growingFlg;
	}

	// 水族館に送ったキャラの記録
	public struct AquariumCharaData
	{
		public int		ID;
		public string	Status;
		public string	Date;
		public string	Name;
	}

	// キャラの移動範囲
	public struct CharaPosDataType
	{
		public float	fXposMin;
		public float	fXposMax;
		public float	fYposMin;
		public float	fYposMax;
		public float	fXPosEatDiff;
		public float	fYPosEatDiff;
		public float	fYPosPivotDiff;
		public float	fYPosDepth;
		public Vector3	v3LvUpPos;
	}

	// キャラのオブジェクトとコンポーネント
	public struct ObjCharaType
	{
		/// <summary>
		/// Copying an ObjCharaType copies the references, so both copies point at the same
		/// GameObject and components. Only reassigning a field makes them differ.
		/// </summary>
		public GameObject			goObj;
		public GameObject			goNumber;
		public CharaCtrl			CharaScript;
		public AquariumCharaCtrl	AquariumCharaScript;
		public TweenPosition		twpObj;
		public GameObject			goObjImgChara;
		public BoxCollider			bcObjImgChara;
		public TweenPosition		twpObjImgChara;
		public UISprite				uisObjImgChara;
		public UISpriteAnimation	uisaObjImgChara;
		public UIAtlas				uiaImgChara;
		public GameObject			goObjImgMouth;
		public UISprite				uisObjImgMouth;
		public UISpriteAnimation	uisaObjImgMouth;
		public UIAtlas				uiaImgMouth;
	}

	// ヘッダー
	public struct ObjHeaderType
	{
		public GameObject		goObj;
		/// <summary>
		/// S_Status nests a second struct. header.S_Status.goObj = x compiles on a local or a
		/// field, but not through a List indexer or a property, which return copies.
		/// </summary>
		public ObjHeaderStatus	S_Status;
	}

	public struct ObjHeaderStatus
	{
		public GameObject	goObj;
		public GameObject	goQualityText;
		public UILabel		uilQualityText;
		public GameObject	goMoneyBg;
		public GameObject	goMoneyText;
		public UILabel		uilMoneyText;
		public GameObject	goLoginDayTxt;
		public UILabel		uilLoginDayTxt;
		public GameObject	goClearMode;
		public GameObject	goClearModeBtnOn;
		public GameObject	goClearModeBtnOff;
		public BtnMng		bmClearModeBg;
	}

	public struct ObjHeaderBtn
	{
		public GameObject	goObj;
		public BtnMng		bmObj;
		public TweenScale	twsObj;
	}

	// フッター
	public struct ObjFooterType
	{
		public GameObject	goObj;
		/// <summary>
		/// The five food buttons are separate fields rather than an array, so code picking one by
		/// number needs a switch.
		/// </summary>
		public ObjFooterBtn	S_Food1;
		public ObjFooterBtn	S_Food2;
		public ObjFooterBtn	S_Food3;
		public ObjFooterBtn	S_Food4;
		public ObjFooterBtn	S_Food5;
		public ObjFooterBtn	S_Help;
		public ObjFooterBtn	S_PictureBook;
		public ObjFooterBtn	S_Shop;
	}

	public struct ObjFooterBtn
	{
		public GameObject	goObj;
		/// <summary>
		/// bObj is the button's BoxCollider. Program.Show marks the object (off) when such a
		/// collider is disabled.
		/// </summary>
		public BoxCollider	bObj;
		public BtnMng		bmObj;
		public TweenScale	twsObj;
	}

	// ヘルプ
	public struct ObjPopUpHelp
	{
		public GameObject	goObj;
		public UISprite		uisLeftBtn;
		public UISprite		uisRightBtn;
		public BoxCollider	bcLeftBtn;
		public BoxCollider	bcRightBtn;
		public GameObject	goDetail;
		public GameObject	goTitle;
		public UILabel		uilTitle;
		public GameObject	goDescription;
		public UILabel		uilDescription;
		public BoxCollider	bcDetailLeftBtn;
		public BoxCollider	bcDetailRightBtn;
		public UISprite		uisDetailLeftBtn;
		public UISprite		uisDetailRightBtn;
	}

	// ショップ・課金アイテム
	public struct ObjPopUpItemAndShop
	{
		public GameObject	goObj;
		public GameObject	goItem;
		public UISprite		uisItem;
		public GameObject	goPrice;
		public UISprite		uisPrice;
		public BtnMng		bmPrice;
		public BoxCollider	bcPrice;
		public UISprite		uisShopTitle;
		public GameObject	goRightBtn;
		public BtnMng		bmRightBtn;
		public UISprite		uisRightBtn;
		public BoxCollider	bcRightBtn;
		public GameObject	goLeftBtn;
		public BtnMng		bmLeftBtn;
		public UISprite		uisLeftBtn;
		public BoxCollider	bcLeftBtn;
		public GameObject	goBuy;
		public UISprite		uisBuy;
		public GameObject	goUseBtn;
		public BtnMng		bmUseBtn;
		public GameObject	goCheck;
		public GameObject	goRamainTime;
		public UILabel		uilRamainTime;
		public GameObject	goMaintenance;
		public GameObject	goDebugbtn;
	}

	// 購入完了（中身を参照するコードはない）
	public struct ObjPopUpItemBuyEnd
	{
	}

	// 設定
	public struct ObjPopUpSetting
	{
		public GameObject	goObj;
		public GameObject	goObjSetting;
		public GameObject	goObjSettingSound;
	}

	// エサ選択
	public struct ObjPopUpFoodPanel
	{
		public GameObject	goObj;
		public GameObject	goObjFoodImg;
		public UISprite		uisFoodImg;
	}

	// キャラ詳細
	public struct ObjPopUpCharaDetail
	{
		public GameObject	goObj;
		public UILabel		uilKind;
		public UISprite		uisRare;
		public GameObject	goCharaimgEvo;
		public UISprite		uisCharaimgEvo;
		public GameObject	goCharaimgKid;
		public UISprite		uisCharaimgKid;
		public UISprite		uisGuage2;
		public UISprite		uisOnaka;
		public UILabel		uilName;
		public UILabel		uilTime;
		public GameObject	goCharaDetailMark;
		public UISprite		uisCharaDetailMark;
	}

	// データリセット
	public struct ObjReset
	{
		public GameObject	goObj;
		public GameObject	goObjNo;
		public GameObject	goObjYes;
	}
}
