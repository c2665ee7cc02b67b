/*
 * Keeps the game's saved player state in Unity PlayerPrefs and mirrors part of it in public fields
 * that other components read. Awake loads the collection, shop, purchase and login-bonus flag
 * arrays, uses purchase flags to choose the aquarium and growth caps, and builds GameMng's
 * character arrays once the tutorial flag is set. Start then applies the effects of purchase flags
 * to ads and login bonuses. Most setters write a key and call PlayerPrefs.Save, while getters
 * either return a cached field or read the key directly. Times are stored as strings built from
 * NtpTimeManager, and the debug methods rewrite keys to force game states for testing.
 */
using UnityEngine;
using System.Collections;
using MyLibrary;
using MyLibrary.MyDataType;
using UnityEngine.UI;

/// <summary>
/// Awake fetches SocialMng, GameMng and NtpTimeManager from the same GameObject with GetComponent,
/// and the array sizes it uses are whatever GameMng holds at that moment.
/// </summary>
public class PPMng : MonoBehaviour
{

	SocialMng gcSmng;
	AppMng gcApp;
	GameMng	gmMng;
	NtpTimeManager gcNT;
	
	/// <summary>
	/// Starts at 20, but getQuality overwrites it with the stored value, which is 0 when the key is
	/// missing.
	/// </summary>
	[System.NonSerialized] public int iQuality = 20;
	[System.NonSerialized] public int iUseBg = 1;
	[System.NonSerialized] public int iOpeningState;
	[System.NonSerialized] public int iHaveMoney;
	public int iAudioSetting;
	public int iReview;
	
	[System.NonSerialized] public bool isTalking;
	[System.NonSerialized] public int iCompCM;
	private int iNowEND;
	/// <summary>
	/// The is*Active methods read PlayerPrefs directly, so these fields do not affect what those
	/// methods return.
	/// </summary>
	[System.NonSerialized] public int Chara1Active = 1;
	[System.NonSerialized] public int Chara2Active;
	[System.NonSerialized] public int Chara3Active;
	/// <summary>
	/// Indexed by character kind from 0 to iCharaKind-1; true marks a kind recorded in the
	/// collection, and the array is saved under "bBookDataArr".
	/// </summary>
	[System.NonSerialized] public bool[] bBookDataArr;	

	/// <summary>
	/// Holds one string per aquarium slot, read from "AquariumData_&lt;index&gt;"; an empty string
	/// means a free slot. delAquariumData keeps the saved slots packed at the front.
	/// </summary>
	[System.NonSerialized] public string[] AquariumDataArr;
	[System.NonSerialized] public int iUserAquariumMax;
	[System.NonSerialized] public int iAquariumIndex;
	[System.NonSerialized] public int iAquariumSaveNum;
	
	[System.NonSerialized] public int iTicketNum;
	
	[System.NonSerialized] public int iUserGrowMax;
	[System.NonSerialized] public int iUserGrowNum;

	[System.NonSerialized] public bool bEvoShort;
	[System.NonSerialized] public bool[] bBuyItemArr;	
	/// <summary>
	/// Allocated one slot longer than gmMng.iPurchaseItem, so indices up to iPurchaseItem are
	/// valid, which debugPurchaseOFF's inclusive loop relies on.
	/// </summary>
	[System.NonSerialized] public bool[] bPurchaseArr;	
	[System.NonSerialized] public bool[] bLoginBonusArr;	
	[System.NonSerialized] public bool[] bLoginBonusShowArr;	

	[System.NonSerialized] public int iTutorialStep;
	
    void Awake()
    {
		gcSmng = this.gameObject.GetComponent<SocialMng>();
		gmMng = this.gameObject.GetComponent<GameMng>();
		gcNT = this.GetComponent<NtpTimeManager>();
		
		// Each array is allocated before its loader runs because the loader fills it with false
		// when the key is absent. When the key exists, the loader replaces the field with the
		// array PlayerPrefsX returns.
		bBookDataArr = new bool[gmMng.iCharaKind];
		this.getBookDataArr();
		bBuyItemArr = new bool[gmMng.iBuyItem];
		this.getBuyItemArr();
		bPurchaseArr = new bool[gmMng.iPurchaseItem + 1];
		this.getPurchaseArr();
		bLoginBonusArr = new bool[gmMng.iLoginBonusNum + 1];
		this.getLoginBonusArr();
		bLoginBonusShowArr = new bool[gmMng.iLoginBonusNum + 1];
		this.getLoginBonusShowArr();

		// Purchase flag 2 or 4 raises both the aquarium and growth caps to GameMng's maxima;
		// otherwise the defaults apply. This has to come before the character and aquarium arrays
		// below, because both are sized from these caps.
		if(this.getPurchaseArr(2) || this.getPurchaseArr(4)){
			iUserAquariumMax = gmMng.iMaxAquariumNum;
			iUserGrowMax = gmMng.iMaxGrowNum;
		} else {
			iUserAquariumMax = gmMng.iDefaultAquariumNum;
			iUserGrowMax = gmMng.iDefaultGrowNum;
		}
		
		// Character slots are built only once the tutorial flag is set: one CharaData and one
		// ObjCharaType per growth slot, after which GameMng creates and fills them.
		if(this.isTutorailEnd()){
			gmMng.S_CharaData = new CharaData[iUserGrowMax];
			gmMng.S_ObjChara = new ObjCharaType[iUserGrowMax];
			for(int i = 0; i < iUserGrowMax; i++){
				gmMng.S_CharaData[i] = new CharaData();
				gmMng.S_ObjChara[i] = new ObjCharaType();
			}
			gmMng.createChara();
			gmMng.setCharaData();
		}
		AquariumDataArr = new string[iUserAquariumMax];
		this.getAquariumData();
	}
	
	// Use this for initialization
	void Start ()
	{
		// Purchase flag 5 marks every login bonus as received. Flag 6 switches off the three ad
		// displays that AdsManager controls.
		if(this.getPurchaseArr(5)){
			this.setAllLoginBonusArr(true);
		}
		
		if (this.getPurchaseArr(6)) {
			AdsManager.instance.Set_AdsView(false);
			AdsManager.instance.ctrlShowBanner(1, false);
			AdsManager.instance.NendAdNative_View(false);
		}
	}
	
	public bool getLoginBonusArr(int index){
		return bLoginBonusArr[index];
	}

	/// <summary>
	/// On first run this writes an all-false array, so later HasKey checks find the key. The
	/// inclusive loop to iLoginBonusNum matches the extra slot allocated in Awake.
	/// </summary>
	public bool[] getLoginBonusArr(){
		if(!PlayerPrefs.HasKey("bLoginBonusArr")){
			for(int i = 0; i <= gmMng.iLoginBonusNum; i++){
				this.bLoginBonusArr[i] = false;
			}
			this.setLoginBonusArr();
		} else {
			this.bLoginBonusArr = PlayerPrefsX.GetBoolArray("bLoginBonusArr");
		}
		return this.bLoginBonusArr;
	}

	public void setLoginBonusArr(){
		PlayerPrefsX.SetBoolArray("bLoginBonusArr", this.bLoginBonusArr);
		PlayerPrefs.Save();
	}

	public void setLoginBonusArr(int index, bool bFlg){
		this.bLoginBonusArr[index] = bFlg;
		this.setLoginBonusArr();
	}

	/// <summary>
	/// When clearing, each show flag is also cleared and saved in turn; setting true leaves the
	/// show flags as they are. Both arrays are saved at the end.
	/// </summary>
	public void setAllLoginBonusArr(bool bFlg){
		for(int i = 0; i <= gmMng.iLoginBonusNum; i++){
			this.bLoginBonusArr[i] = bFlg;
			if(!bFlg){
				this.setLoginBonusShowArr(i, bFlg);
			}
		}
		this.setLoginBonusArr();
		this.setLoginBonusShowArr();
	}

	public bool getLoginBonusShowArr(int index){
		return bLoginBonusShowArr[index];
	}

	/// <summary>
	/// Follows the same first-run pattern as getLoginBonusArr, but under the "bLoginBonusShowArr"
	/// key.
	/// </summary>
	public bool[] getLoginBonusShowArr(){
		if(!PlayerPrefs.HasKey("bLoginBonusShowArr")){
			for(int i = 0; i <= gmMng.iLoginBonusNum; i++){
				this.bLoginBonusShowArr[i] = false;
			}
			this.setLoginBonusShowArr();
		} else {
			this.bLoginBonusShowArr = PlayerPrefsX.GetBoolArray("bLoginBonusShowArr");
		}
		return this.bLoginBonusShowArr;
	}

	public void setLoginBonusShowArr(){
		PlayerPrefsX.SetBoolArray("bLoginBonusShowArr", this.bLoginBonusShowArr);
		PlayerPrefs.Save();
	}

	public void setLoginBonusShowArr(int index, bool bFlg){
		this.bLoginBonusShowArr[index] = bFlg;
		this.setLoginBonusShowArr();
	}

	public string getLoginDate(){
		return PlayerPrefs.GetString("LoginDate");
	}

	public void setLoginDate(){
		
		// Builds the year followed by a two-digit month and day, so a later day always parses to a
		// larger integer in chkLoginDate.
		string strTemp = gcNT.Date.Year.ToString() + gcNT.Date.Month.ToString("00") + gcNT.Date.Day.ToString("00");
		
		PlayerPrefs.SetString("LoginDate", strTemp);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Returns true when no date is stored or the stored day is earlier than today's NTP day, and
	/// false for today or later. int.Parse throws if the stored string is not numeric.
	/// </summary>
	public bool chkLoginDate(){
		
		string strTemp = this.getLoginDate();
		
		DebugLogger.Log("sLoginDate :: " + strTemp);
		
		if(strTemp == string.Empty){
			return true;
		} else {
			string strLoginDay = gcNT.Date.Year.ToString() + gcNT.Date.Month.ToString("00") + gcNT.Date.Day.ToString("00");
			if(int.Parse(strTemp) >= int.Parse(strLoginDay)){
				return false;
			} else {
				return true;
			}
		}
	}

	public int getLoginDayCnt(){
		return PlayerPrefs.GetInt("LoginDayCnt", 0);
	}

	/// <summary>
	/// Adds one to the stored count without calling Save, so the value reaches disk on the next
	/// PlayerPrefs.Save or when the application quits.
	/// </summary>
	public void setLoginDayCnt(){
		int iDayCnt = this.getLoginDayCnt();
		iDayCnt += 1;
		PlayerPrefs.SetInt("LoginDayCnt", iDayCnt);
	}

	/// <summary>
	/// Counts collected kinds and converts them to a rounded percentage. For example, 7 of 20 gives
	/// 0.35 × 100 = 35, and 1 of 8 gives 12.5, which Mathf.RoundToInt rounds to the even value 12.
	/// </summary>
	public int getAquariumCompPer(){
		int iHaveCnt = 0;
		for(int i = 0; i < gmMng.iCharaKind; i++){
			if(this.bBookDataArr[i]){
				iHaveCnt++;
			}
		}
		
		return Mathf.RoundToInt(((float)iHaveCnt/(float)gmMng.iCharaKind)*100);
	}
	
	public int returnBookGetNum(){
		int iNum = 0;
		for(int i = 0; i < gmMng.iCharaKind; i++){
			if(this.bBookDataArr[i]){
				iNum++;
			}
		}
		return iNum;
	}
	
	/// <summary>
	/// Loads or initialises the collection flags as described for the other array loaders; Awake
	/// calls it before anything reads bBookDataArr.
	/// </summary>
	public bool[] getBookDataArr(){
		if(!PlayerPrefs.HasKey("bBookDataArr")){
			for(int i = 0; i < gmMng.iCharaKind; i++){
				this.bBookDataArr[i] = false;
			}
			this.setBookDataArr();
		} else {
			this.bBookDataArr = PlayerPrefsX.GetBoolArray("bBookDataArr");
		}
		
		return this.bBookDataArr;
	}

	public bool getBookDataArr(int index){
		return bBookDataArr[index];
	}

	public void setBookDataArr(){
		PlayerPrefsX.SetBoolArray("bBookDataArr", this.bBookDataArr);
		PlayerPrefs.Save();
	}

	public void setBookDataArr(int index, bool bFlg){
		this.bBookDataArr[index] = bFlg;
		this.setBookDataArr();
	}

	public int getBookComp(){
		return PlayerPrefs.GetInt("BookComp", 0);
	}

	public void setBookComp(int iBookComp){
		PlayerPrefs.SetInt("BookComp", iBookComp);
	}
	
	/// <summary>
	/// Each step has its own key, "BookComp" followed by the step number, so step 3 reads
	/// "BookComp3". setBookCompBonus only ever writes 1, so for keys written here this returns 0 or
	/// 1.
	/// </summary>
	public int getBookCompBonus(int iStep){
		return PlayerPrefs.GetInt("BookComp" + iStep.ToString(), 0);
	}
	
	public void setBookCompBonus(int iStep){
		PlayerPrefs.SetInt("BookComp" + iStep.ToString(), 1);
	}

	public bool[] getBuyItemArr(){
		if(!PlayerPrefs.HasKey("bBuyItemArr")){
			for(int i = 0; i < gmMng.iBuyItem; i++){
				this.bBuyItemArr[i] = false;
			}
			this.setBuyItemArr();
		} else {
			this.bBuyItemArr = PlayerPrefsX.GetBoolArray("bBuyItemArr");
		}
		return this.bBuyItemArr;
	}

	public bool getBuyItemArr(int index){
		return bBuyItemArr[index];
	}
	
	public void setBuyItemArr(){
		PlayerPrefsX.SetBoolArray("bBuyItemArr", this.bBuyItemArr);
	}

	public void setBuyItemArr(int index, bool bFlg){
		this.bBuyItemArr[index] = bFlg;
		this.setBuyItemArr();
	}

	/// <summary>
	/// The first-run loop stops before index iPurchaseItem, leaving that last slot at its default
	/// false from the allocation.
	/// </summary>
	public bool[] getPurchaseArr(){
		if(!PlayerPrefs.HasKey("bPurchaseArr")){
			for(int i = 0; i < gmMng.iPurchaseItem; i++){
				this.bPurchaseArr[i] = false;
			}
			this.setPurchaseArr();
		} else {
			this.bPurchaseArr = PlayerPrefsX.GetBoolArray("bPurchaseArr");
		}
		return this.bPurchaseArr;
	}

	public bool getPurchaseArr(int index){
		return bPurchaseArr[index];
	}
	
	public void setPurchaseArr(){
		PlayerPrefsX.SetBoolArray("bPurchaseArr", this.bPurchaseArr);
	}

	public void setPurchaseArr(int index, bool bFlg){
		this.bPurchaseArr[index] = bFlg;
		this.setPurchaseArr();
	}

	/// <summary>
	/// Returns true when purchase flag 1 or 4 is set; flag 4 also raises the caps in Awake.
	/// </summary>
	public bool isEvoShort(){
		if(this.getPurchaseArr(1) || this.getPurchaseArr(4)){
			return true;
		} else {
			return false;
		}
	}

	public bool isDirtyAndHungerLong(){
		if(PlayerPrefs.GetInt("isDirtyAndHungerLong", 0) == 1){
			return true;
		} else {
			return false;
		}
	}
	
	public void setDirtyAndHungerLong(int iOnOff){
		PlayerPrefs.SetInt("isDirtyAndHungerLong", iOnOff);
	}
	
	/// <summary>
	/// Checks the same flag 6 that Start uses to switch off ads.
	/// </summary>
	public bool isHideAD(){
		if(this.getPurchaseArr(6)){
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Reloads every slot and recounts the non-empty ones into iAquariumSaveNum; a missing key
	/// reads back as an empty string.
	/// </summary>
	public string[] getAquariumData(){
		iAquariumSaveNum = 0;
		for(int i = 0; i < iUserAquariumMax; i++){
			AquariumDataArr[i] = PlayerPrefs.GetString("AquariumData_" + i);
			if(AquariumDataArr[i].Length > 0){
				iAquariumSaveNum++;
			}
		}
		return AquariumDataArr;
	}

	/// <summary>
	/// Splits the slot on '|'. An empty slot gives a one-element array holding an empty string.
	/// </summary>
	public string[] getAquariumData(int index){
		return AquariumDataArr[index].Split('|');
	}

	/// <summary>
	/// Returns the slot capacity (iUserAquariumMax), not the number of saved entries; that count is
	/// iAquariumSaveNum.
	/// </summary>
	public int getAquariumDataCnt(){
		return AquariumDataArr.GetLength(0);
	}

	/// <summary>
	/// When not full, it also sets iAquariumIndex to iAquariumSaveNum. Because saved slots are
	/// packed, that is the first free slot for a new entry.
	/// </summary>
	public bool isAquariumDataMax(){
		if(iAquariumSaveNum >= iUserAquariumMax){
			return true;
		} else {
			iAquariumIndex = iAquariumSaveNum;
			return false;
		}
	}

	/// <summary>
	/// Updates the cache and the key without calling PlayerPrefs.Save.
	/// </summary>
	public void setAquariumData(int index, string strParam){
		AquariumDataArr[index] = strParam;
		PlayerPrefs.SetString("AquariumData_" + index, strParam);
	}

	/// <summary>
	/// Deletes one key, then packs the remaining entries to the front and removes the leftover
	/// keys. For example, with a cap of 3 and slots A, B, C, deleting index 1 copies A to slot 0
	/// and C to slot 1, then deletes key 2, leaving a count of 2.
	/// </summary>
	public void delAquariumData(int index){
		PlayerPrefs.DeleteKey("AquariumData_" + index);

		AquariumDataArr = new string[iUserAquariumMax];
		
		string strData;
		iAquariumSaveNum = 0;
		for(int i = 0; i < iUserAquariumMax; i++){
			strData = PlayerPrefs.GetString("AquariumData_" + i);
			if(strData.Length > 0){
				PlayerPrefs.SetString("AquariumData_" + iAquariumSaveNum, strData);
				AquariumDataArr[iAquariumSaveNum] = strData;
				iAquariumSaveNum++;
			}
		}
		
		if(iAquariumSaveNum < iUserAquariumMax){
			for(int i = iAquariumSaveNum; i < iUserAquariumMax; i++){
				PlayerPrefs.DeleteKey("AquariumData_" + i);
			}
		}
		
		PlayerPrefs.Save();
	}

	public void setManpuku(int iCharaNo, float fManpuku){
		PlayerPrefs.SetFloat("Manpuku" + iCharaNo, fManpuku);
	}

	public float getManpuku(int iCharaNo){
		return PlayerPrefs.GetFloat("Manpuku" + iCharaNo);
	}

	public void setCharaDataFoodGive(int iCharaNo){
		switch(iCharaNo){
			case 1:
				break;
		}
	}

	/// <summary>
	/// Resets this character's fullness, name, time and growth keys to zero or empty; its CharaID_
	/// and Chara&lt;n&gt;Active keys are left as they are.
	/// </summary>
	public void clearCharaData(int iCharaNo){
		PlayerPrefs.SetFloat("Manpuku"+ iCharaNo,0);
		PlayerPrefs.SetString("Name"+ iCharaNo,null);
		PlayerPrefs.SetString("startTime"+ iCharaNo,string.Empty);
		PlayerPrefs.SetString("foodTime" + iCharaNo,string.Empty);
		PlayerPrefs.SetString("CharaDecreaseTime" + iCharaNo,string.Empty);
		PlayerPrefs.SetInt("GrowID_" + iCharaNo,0);
		PlayerPrefs.SetInt("growingFlg_"+ iCharaNo, 0);
	}

	public void getNowEND(){
		iNowEND = PlayerPrefs.GetInt("NowEND",0);
	}

	public void setNowEND(bool flg){
		if(flg){
			PlayerPrefs.SetInt("NowEND",1);
			iNowEND = 1;
		}else{
			PlayerPrefs.SetInt("NowEND",0);
			iNowEND = 0;
		}
		PlayerPrefs.Save();
	}

	public bool isTutorailEnd(){
		if(PlayerPrefs.GetInt("isTutorailEnd",0) == 0){
			return false;
		} else {
			return true;
		}
	}

	/// <summary>
	/// Any nonzero value stored by setGorw counts as growing.
	/// </summary>
	public bool isGrow(int iCharaNo){
		if(PlayerPrefs.GetInt("growingFlg_" + iCharaNo, 0) == 0){
			return false;
		} else {
			return true;
		}
	}

	public void setGorw(int iActive, int iCharaNo){
		PlayerPrefs.SetInt("growingFlg_" + iCharaNo, iActive);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// For character 1 this builds "Chara1Active", the same key that isChara1Active and
	/// setChara1Active use.
	/// </summary>
	public bool isCharaActive(int iCharaNO){
		if(PlayerPrefs.GetInt("Chara"+ iCharaNO +"Active",0) == 0){
			return false;
		}else{
			return true;
		}
	}

	public void setCharaActive(int iCharaNO, int iActive){
		PlayerPrefs.SetInt("Chara"+ iCharaNO +"Active",iActive);
		PlayerPrefs.Save();
	}

	public bool isChara1Active(){
		if(PlayerPrefs.GetInt("Chara1Active",0) == 0){
			return false;
		} else {
			return true;
		}
	}
	
	public void setChara1Active(int iActive){
		PlayerPrefs.SetInt("Chara1Active",iActive);
		PlayerPrefs.Save();
	}
	
	public bool isChara2Active(){
		if(PlayerPrefs.GetInt("Chara2Active",0) == 0){
			return false;
		} else {
			return true;
		}
	}
	
	public void setChara2Active(int iActive){
		PlayerPrefs.SetInt("Chara2Active",iActive);
		PlayerPrefs.Save();
	}
	
	public bool isChara3Active(){
		if(PlayerPrefs.GetInt("Chara3Active",0) == 0){
			return false;
		} else {
			return true;
		}
	}
	
	public void setChara3Active(int iActive){
		PlayerPrefs.SetInt("Chara3Active",iActive);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Checks character numbers 1 to iUserGrowMax (1-based) and caches the count in iUserGrowNum as
	/// well as returning it.
	/// </summary>
	public int getGrowNum(){
		iUserGrowNum = 0;
		for(int i = 1; i <= iUserGrowMax; i++){
			if(this.isCharaActive(i)){
				iUserGrowNum++;
			}
		}
		
		return iUserGrowNum;
	}
	
	public string getCharaName(int iCharaNo){
		return PlayerPrefs.GetString("Name" + iCharaNo);
	}

	public int getCharaID(int iCharaNo){
		return PlayerPrefs.GetInt("CharaID_" + iCharaNo,0);
	}

	public void setCharaID(int iCharaNo, int charaID){
		PlayerPrefs.SetInt("CharaID_" + iCharaNo,charaID);
		PlayerPrefs.Save();
	}

	public int getGrowID(int iCharaNo){
		return PlayerPrefs.GetInt("GrowID_" + iCharaNo,0);
	}

	public void setGrowID(int iCharaNo, int GrowID){
		PlayerPrefs.SetInt("GrowID_" + iCharaNo,GrowID);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// A per-character flag keyed by a string, kept separately from bBookDataArr.
	/// </summary>
	public bool chkBookData(string charaNo){
		if(PlayerPrefs.GetInt("BookSave_" + charaNo,0)== 0){
			return false;
		}else{
			return true;
		}
	}
	
	public void saveBookData(string charaNo){
		PlayerPrefs.SetInt("BookSave_" + charaNo,1);
	}
	
	/// <summary>
	/// Adds to the stored count and clamps it at the cap. With a cap of 5, a stored 4 plus 3 stores
	/// 5. If the stored value already exceeds the cap, nothing is written.
	/// </summary>
	public void setTicketNum(int iPlusNum){
		int iMax = PlayerPrefs.GetInt("iTicketNum", 0);
		if(iMax > gmMng.iTicketMax){
			return;
		}
		PlayerPrefs.SetInt("iTicketNum", Mathf.Min(iMax + iPlusNum, gmMng.iTicketMax));
	}
	
	public int getTicketNum(){
		return PlayerPrefs.GetInt("iTicketNum", 0);
	}

	/// <summary>
	/// Wipes every key, purchase and collection flags included. resetALLPP below removes only its
	/// listed keys, so the collection, purchase, login-bonus, aquarium and character keys survive
	/// it.
	/// </summary>
	public void deleteAllPP(){
		Debug.Log("All PP Delete!!!!!!!");
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
	}
	
	public void resetALLPP(){
		PlayerPrefs.DeleteKey("GameLaps");
		PlayerPrefs.DeleteKey("NowLv");
		PlayerPrefs.DeleteKey("NowEND");
		PlayerPrefs.DeleteKey("CompCM");
		PlayerPrefs.DeleteKey("Opening");
		PlayerPrefs.DeleteKey("Help");
		PlayerPrefs.DeleteKey("Help2");
		PlayerPrefs.DeleteKey("Item");
		PlayerPrefs.DeleteKey("StoryBall");
		PlayerPrefs.DeleteKey("StoryBallScreen");
		PlayerPrefs.DeleteKey("DropBallLv");
		PlayerPrefs.DeleteKey("DropBallNo");
		PlayerPrefs.DeleteKey("Lv1Ball1");
		PlayerPrefs.DeleteKey("Lv1Ball2");
		PlayerPrefs.DeleteKey("Lv1Ball3");
		PlayerPrefs.DeleteKey("Lv2Ball1");
		PlayerPrefs.DeleteKey("Lv2Ball2");
		PlayerPrefs.DeleteKey("Lv2Ball3");
		PlayerPrefs.DeleteKey("Lv3Ball1");
		PlayerPrefs.DeleteKey("Lv3Ball2");
		PlayerPrefs.DeleteKey("Lv3Ball3");
		PlayerPrefs.DeleteKey("Lv4Ball1");
		PlayerPrefs.DeleteKey("Lv4Ball2");
		PlayerPrefs.DeleteKey("Lv4Ball3");
		PlayerPrefs.DeleteKey("Lv5Ball1");
		PlayerPrefs.DeleteKey("Lv5Ball2");
		PlayerPrefs.DeleteKey("Lv5Ball3");
		PlayerPrefs.DeleteKey("Lv6Ball1");
		PlayerPrefs.DeleteKey("Lv6Ball2");
		PlayerPrefs.DeleteKey("Lv6Ball3");
		PlayerPrefs.DeleteKey("Lv7Ball1");
		PlayerPrefs.DeleteKey("Lv7Ball2");
		PlayerPrefs.DeleteKey("Lv7Ball3");
		PlayerPrefs.DeleteKey("Lv8Ball1");
		PlayerPrefs.DeleteKey("Lv8Ball2");
		PlayerPrefs.DeleteKey("Lv8Ball3");
		PlayerPrefs.DeleteKey("Lv9Ball1");
		PlayerPrefs.DeleteKey("Lv9Ball2");
		PlayerPrefs.DeleteKey("Lv9Ball3");
		PlayerPrefs.DeleteKey("Lv10Ball1");
		PlayerPrefs.DeleteKey("Lv10Ball2");
		PlayerPrefs.DeleteKey("Lv10Ball3");
		PlayerPrefs.DeleteKey("Lv11Ball1");
		PlayerPrefs.DeleteKey("Lv11Ball2");
		PlayerPrefs.DeleteKey("Lv11Ball3");
		PlayerPrefs.DeleteKey("Money");
		PlayerPrefs.DeleteKey("Food");
		PlayerPrefs.DeleteKey("TwitterLv");
		PlayerPrefs.DeleteKey("LineLv");
		PlayerPrefs.DeleteKey("Exp");
		PlayerPrefs.DeleteKey("LastFoorAppearTime");
		PlayerPrefs.DeleteKey("ItemRestTime");
		PlayerPrefs.DeleteKey("Audio");
		PlayerPrefs.DeleteKey("EndingState");
		PlayerPrefs.DeleteKey("EndingCmp01");
		PlayerPrefs.DeleteKey("EndingCmp02");
		PlayerPrefs.DeleteKey("EndingCmp03");
		PlayerPrefs.DeleteKey("Review");
		PlayerPrefs.DeleteKey("CompEnd01");
		PlayerPrefs.DeleteKey("CompEnd02");
		PlayerPrefs.DeleteKey("CompEnd03");
		PlayerPrefs.DeleteKey("JustReview");
		PlayerPrefs.DeleteKey("BonusRemainTime");
		PlayerPrefs.DeleteKey("BonusEndTime");
		PlayerPrefs.DeleteKey("PreBonusFlg");
	}
	
	public int getQuality(){
		iQuality = PlayerPrefs.GetInt("iQuality");
		return iQuality;
	}
	
	/// <summary>
	/// Clamps to the range 0 to gmMng.iQualityMax before saving. With a maximum of 100, an input of
	/// 130 stores 100 and an input of -5 stores 0.
	/// </summary>
	public void setQuality(int iParam){
		iQuality = iParam;
		if(iQuality < 0){
			iQuality = 0;
		} else if(iQuality > gmMng.iQualityMax){
			iQuality = gmMng.iQualityMax;
		}
		PlayerPrefs.SetInt("iQuality", iQuality);
		PlayerPrefs.Save();
	}
	
	public int getUseBg(){
		iUseBg = PlayerPrefs.GetInt("iUseBg", 1);
		return iUseBg;
	}
	
	public void setUseBg(int iUseBgParam){
		iUseBg = iUseBgParam;
		PlayerPrefs.SetInt("iUseBg", iUseBg);
		PlayerPrefs.Save();
	}

	public void getPPCompCMState(){
		iCompCM = PlayerPrefs.GetInt("CompCM",0);
	}
	
	public void setPPCompCMState(bool flg){
		if(flg){
			PlayerPrefs.SetInt("CompCM",1);
			iCompCM = 1;
		}else{
			PlayerPrefs.SetInt("CompCM",0);
			iCompCM = 0;
		}
		PlayerPrefs.Save();
	}

	public void getPPOpeningState(){
		iOpeningState = PlayerPrefs.GetInt("Opening",0);
	}
	
	public void setPPOpeningState(){
		PlayerPrefs.SetInt("Opening",1);
		iOpeningState = 1;
		PlayerPrefs.Save();
	}
	
	public void getPPHaveMoney(){
		iHaveMoney = PlayerPrefs.GetInt("Money",0);
	}
	
	public void setPPHaveMoney(int iMoney){
		PlayerPrefs.SetInt("Money",iMoney);
		iHaveMoney = iMoney;
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Adds to the cached iHaveMoney rather than re-reading the key, so getPPHaveMoney or
	/// setPPHaveMoney must have run first for the sum to start from the saved amount.
	/// </summary>
	public void setPPAddMoneyPlus(int iPlus){
		PlayerPrefs.SetInt("Money", iHaveMoney + iPlus);
		iHaveMoney = iHaveMoney + iPlus;
		PlayerPrefs.Save();
	}
	
	public int getPPHaveTicket(){
		iTicketNum = PlayerPrefs.GetInt("iTicketNum",0);
		return iTicketNum;
	}
	
	/// <summary>
	/// Re-reading before the pre-increment means the stored count goes up by one even if iTicketNum
	/// was stale.
	/// </summary>
	public void setPPHaveTicket(){
		getPPHaveTicket();	//保存された枚数に足す
		PlayerPrefs.SetInt("iTicketNum",++iTicketNum);
		PlayerPrefs.Save();
	}

	public void setPPHaveTicket(int iNum){
		PlayerPrefs.SetInt("iTicketNum",iNum);
		iTicketNum = iNum;
		PlayerPrefs.Save();
	}
	
	public int getPPAudioSetting(){
		iAudioSetting = PlayerPrefs.GetInt("Audio", 1);
		return iAudioSetting;
	}
	
	public void setPPAudioSetting(int iSetting){
		PlayerPrefs.SetInt("Audio", iSetting);
		iAudioSetting = iSetting;
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// After wiping all keys it reloads MainScene, so the loaders there find no keys and write
	/// fresh defaults.
	/// </summary>
	public void setPPResetGameData(){
		PlayerPrefs.DeleteAll();
		Application.LoadLevel("MainScene");
	}
		
	/// <summary>
	/// Waits 1.2 seconds, starts a 2.4-second fade, and waits another 1.2 seconds before loading,
	/// so the scene loads halfway through the fade.
	/// </summary>
	public IEnumerator setPPStart(){
		yield return new WaitForSeconds(1.2f);
		gmMng.startFadeInOut(2.0f*1.2f);
		yield return new WaitForSeconds(1.2f);
		Application.LoadLevel("MainScene");
	}

	/// <summary>
	/// Writes unlock flags for every combination. The numbers are concatenated without separators,
	/// so i=11, j=2, k=3 gives the key "Gal1123".
	/// </summary>
	void releaseAll(){
		//debug
		for(int i = 1 ; i <= 11 ; i++){
			for(int j = 1 ; j <= 3 ; j++){
				for(int k = 1 ; k<= 3 ; k++){
					PlayerPrefs.SetInt("Gal" + i + j + k ,1);
				}
			}
		}
		for(int i = 1 ; i <= 11 ; i++){
			PlayerPrefs.SetInt("Gal" + i + "_0" ,1);
			PlayerPrefs.SetInt("CharaGet_" + i ,1);
		}
		PlayerPrefs.SetInt("CompEnd01",1);
		PlayerPrefs.SetInt("CompEnd02",1);
		PlayerPrefs.SetInt("CompEnd03",1);
	}
	

	void OnApplicationQuit()
	{
		execSaveData();
	}
	
	void OnApplicationPause(bool isPause)
	{
	}
	
	/// <summary>
	/// Records the current value from getNowMathTicks as a string when the application quits.
	/// </summary>
	void execSaveData(){
		PlayerPrefs.SetString("ApplicationQuitTime", gcNT.getNowMathTicks().ToString());
	}
	
	public string getDirtyTime(){
		return PlayerPrefs.GetString("sDirtyTime");
	}
	
	public void setDirtyTime(){
		// Adds 3600 × fDtiryTime to the current value from getNowMathTicks; with fDtiryTime = 2,
		// the stored value is the current value plus 7200.
		long MathTimeSave = gcNT.getNowMathTicks() + (long)(3600f * gmMng.fDtiryTime);
		PlayerPrefs.SetString("sDirtyTime", MathTimeSave.ToString());
		PlayerPrefs.Save();
	}

	public void setDirtyTime(long DirtyMathTicks){
		PlayerPrefs.SetString("sDirtyTime", DirtyMathTicks.ToString());
		PlayerPrefs.Save();
	}

	public void setQualityTime(){
		PlayerPrefs.SetString("QualityTime", gcNT.getNowMathTicks().ToString());
		PlayerPrefs.Save();
	}
	
	public string getQualityTime(){
		return PlayerPrefs.GetString("QualityTime");
	}

	public void setCharaDecreaseTime(int iCharaNo){
		PlayerPrefs.SetString("CharaDecreaseTime" + iCharaNo, gcNT.getNowMathTicks().ToString());
		PlayerPrefs.Save();
	}
	
	public string getCharaDecreaseTime(int iCharaNo){
		return PlayerPrefs.GetString("CharaDecreaseTime" + iCharaNo);
	}

	public void setFoodTime(int iCharaNo){
		// Uses the same pattern as setDirtyTime, with gmMng.decreaseInterval as the multiplier.
		long MathTimeSave = gcNT.getNowMathTicks() + (long)(3600f * gmMng.decreaseInterval);
		PlayerPrefs.SetString("foodTime" + iCharaNo, MathTimeSave.ToString());
		PlayerPrefs.Save();
	}
	
	public void setFoodTime(int iCharaNo, long FoodMathTicks){
		PlayerPrefs.SetString("foodTime" + iCharaNo, FoodMathTicks.ToString());
		PlayerPrefs.Save();
	}

	public string getTweetTime(){
		return PlayerPrefs.GetString("sTweetTime");
	}
	
	public void setTweetTime(){
		string strTemp = gcNT.Date.Year.ToString() + gcNT.Date.Month.ToString("00") + gcNT.Date.Day.ToString("00");

		PlayerPrefs.SetString("sTweetTime", strTemp);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Uses the same day comparison as chkLoginDate, applied to the stored tweet day.
	/// </summary>
	public bool chkTweetDate(){
		
		string strTemp = this.getTweetTime();
		
		if(strTemp == string.Empty){
			return true;
		} else {
			string strTweetDay = gcNT.Date.Year.ToString() + gcNT.Date.Month.ToString("00") + gcNT.Date.Day.ToString("00");
			if(int.Parse(strTemp) >= int.Parse(strTweetDay)){
				return false;
			} else {
				return true;
			}
		}
	}

	/// <summary>
	/// Rewrites the key only when it already exists, using the first argument as the character
	/// suffix and the current value from getNowMathTicks.
	/// </summary>
	public void debugCharaEvoEnd(string[] strArrArg){
		DebugLogger.Log("strArrArg[0] :: " + strArrArg[0]);
		if(PlayerPrefs.HasKey("growEndTicks_" + strArrArg[0])){
			PlayerPrefs.SetString("growEndTicks_" + strArrArg[0], gcNT.getNowMathTicks().ToString());
		}
	}

	public void debugTicket(){
		setTicketNum(1);
	}
	
	public void debugMoney(){
		setPPAddMoneyPlus(1000);
		gmMng.updateMoneytext();
	}

	/// <summary>
	/// Lowers quality by gmMng.iDtiryNum; setQuality then keeps the result at 0 or above.
	/// </summary>
	public void debugSetDirty(){
		setQuality(getQuality()- gmMng.iDtiryNum);
		gmMng.setQualityText();
	}
	
	public void debugExecEvo(){
		gmMng.chkGrow(1);
	}

	/// <summary>
	/// Clears every purchase slot up to iPurchaseItem inclusive, along with its giveItem_ key,
	/// which is offset by one so index 0 clears "giveItem_1". It then re-enables ads.
	/// </summary>
	public void debugPurchaseOFF(){
		for(int i = 0; i <= gmMng.iPurchaseItem; i++){
			this.bPurchaseArr[i] = false;
			PlayerPrefs.SetInt("giveItem_" + (i+1), 0);
		}
		PlayerPrefs.Save();
		this.setPurchaseArr();
		AdsManager.instance.Set_AdsView(true);
		gmMng.hideClearModeObj();
	}

	/// <summary>
	/// When the key exists, it stores the current NTP time in whole seconds (Date.Ticks divided by
	/// TicksPerSecond). The next two debug setters follow the same pattern.
	/// </summary>
	public void debugDirtyTime(){
		if(PlayerPrefs.HasKey("sDirtyTime")){
			long lTicks = gcNT.Date.Ticks;
			long lTicksTemp = lTicks/System.TimeSpan.TicksPerSecond;
			PlayerPrefs.SetString("sDirtyTime", lTicksTemp.ToString());
			PlayerPrefs.Save();
		}
	}

	void debugChkDirtyEvoTime(){
		this.gmMng.chkDirtyEvoTime();
	}

	public void debugDirtyEvoTime(){
		if(PlayerPrefs.HasKey("DirtyEvoTime")){
			long lTicks = gcNT.Date.Ticks;
			long lTicksTemp = lTicks/System.TimeSpan.TicksPerSecond;
			PlayerPrefs.SetString("DirtyEvoTime", lTicksTemp.ToString());
			PlayerPrefs.Save();
		}
	}

	public void debugDecreaseEvoTime(string[] strArrArg){
		if(PlayerPrefs.HasKey("DecreaseEvoTime" + strArrArg[0])){
			long lTicks = gcNT.Date.Ticks;
			long lTicksTemp = lTicks/System.TimeSpan.TicksPerSecond;
			PlayerPrefs.SetString("DecreaseEvoTime" + strArrArg[0], lTicksTemp.ToString());
			PlayerPrefs.Save();
		}
	}
	
	void debugChkDecreaseEvoTime(){
		this.gmMng.chkDecreaseEvoTime();
	}
	
	public void debugCharaDecrease(string[] strArrArg){
		if(PlayerPrefs.HasKey("foodTime" + strArrArg[0])){
			long lTicks = gcNT.Date.Ticks;
			long lTicksTemp = lTicks/System.TimeSpan.TicksPerSecond;
			PlayerPrefs.SetString("foodTime" + strArrArg[0], lTicksTemp.ToString());
			PlayerPrefs.Save();
		}
	}
	
	/// <summary>
	/// Marks every collection kind as recorded except index 4, and resets the ending keys.
	/// </summary>
	public void debugEndingBefore(){
		PlayerPrefs.SetInt("endingShow", 0);		
		PlayerPrefs.DeleteKey("clearDate");		
		for(int i = 0; i < gmMng.iCharaKind; i++){
			this.setBookDataArr(i, true);
		}
		this.setBookDataArr(4, false);
	}
	
	/// <summary>
	/// With "0" it clears both flag arrays and purchase flag 5, which Start would otherwise use to
	/// re-mark them. It then reallocates and reloads the arrays and resets the day count; any other
	/// argument marks every bonus as received.
	/// </summary>
	public void debugSetAllLoginBonusArr(string[] strArrArg){
		if(strArrArg[0] == "0"){
			this.setAllLoginBonusArr(false);
			this.setPurchaseArr(5, false);
			this.bLoginBonusArr = new bool[gmMng.iLoginBonusNum + 1];
			this.getLoginBonusArr();
			this.bLoginBonusShowArr = new bool[gmMng.iLoginBonusNum + 1];
			this.getLoginBonusShowArr();
			PlayerPrefs.SetInt("LoginDayCnt", 0);
		} else {
			this.setAllLoginBonusArr(true);
		}
	}
	
	/// <summary>
	/// Deleting LoginDate makes chkLoginDate return true, so LoginBonusManager runs its login-bonus
	/// check as if on a new day.
	/// </summary>
	public void debugChkLoginBonus(){
		PlayerPrefs.DeleteKey("LoginDate");
		PlayerPrefs.Save();
		this.gameObject.GetComponent<LoginBonusManager>().chkLoginBonusPlay();
	}
	
	/// <summary>
	/// Sets purchase flag 3 and switches GameMng into clear mode.
	/// </summary>
	public void debugClearMode(){
		setPurchaseArr(3, true);
		gmMng.clearModeObj(true);
		gmMng.changeClearMode(new string[]{"1"});
	}
}
