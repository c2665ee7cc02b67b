/*
 * Schedules a bonus character: while bTimeAddFlg is set, Update adds up frame time and, once it
 * reaches gcGm.fBonusTime, asks GameMng to call the character and clears the timer. tapBonusChara
 * reacts to a tap on the character. It hides the native ad, opens a movie panel under
 * gcGm.goPanel4 and turns off the character's collider. delMoviePanel closes that panel and rearms
 * the timer through setTimeAddFlg. It removes the character when its first argument is "1", then
 * shows the ad again.
 */
using UnityEngine;
using MyLibrary;

public class BonusManager : MonoBehaviour
{
	[System.NonSerialized]
	public bool bTimeAddFlg = false;
	[System.NonSerialized]
	public bool bBonusCharaTapFlg = false;
	[System.NonSerialized]
	public float fCourseTime = 0.0f;
	GameMng gcGm;
	PPMng gcPP;
	[System.NonSerialized]
	public GameObject goBonusChara;
	[System.NonSerialized]
	public GameObject goWaku;
	[System.NonSerialized]
	public GameObject goWakuMsg;
	UISprite uisWakuMsg;
	iTween itFairy;
	GameObject goBonusCharaMsg;
	GameObject goOverlay;
	[System.NonSerialized]
	public GameObject goWakuWindow;
	[System.NonSerialized]
	public GameObject goMoviePanel;
	BoxCollider boMoviePanel;
	[System.NonSerialized]
	public float fDuration;
	[System.NonSerialized]
	public float fDistance;
	[System.NonSerialized]
	public GameObject goApperTxt;
	GameObject goAddMsg;
	float fTimePer;

	void Awake()
	{
		// Both managers come from the object tagged "Manager", which must exist when this
		// component wakes.
		this.gcGm = GameObject.FindWithTag("Manager").GetComponent<GameMng>();
		this.gcPP = GameObject.FindWithTag("Manager").GetComponent<PPMng>();
	}

	void Start()
	{
	}

	void Update()
	{
		// Time only adds up while the flag is set, goBonusChara is unset and gcPP.isTutorailEnd()
		// is true; frames that fail the check keep fCourseTime as it is.
		if(this.bTimeAddFlg && !this.goBonusChara && gcPP.isTutorailEnd())
		{
			this.fCourseTime += Time.deltaTime;

			// Example: with fBonusTime 30, the first frame where fCourseTime is 30 or more makes
			// the call. The counter then drops to 0 and stays idle until setTimeAddFlg(true).
			if(gcGm.fBonusTime <= this.fCourseTime)
			{
				this.callBonusChara();

				this.bTimeAddFlg = false;
				this.fCourseTime = 0.0f;
			}
		}
	}

	public void setTimeAddFlg(bool flg)
	{
		// 既にボーナスキャラクターが登場している場合
		if(gcGm.S_ObjBonusChara.goObj)
		{
			this.bTimeAddFlg = false;
			return;
		}
		this.bTimeAddFlg = flg;
	}

	void callBonusChara(){
		bTimeAddFlg = false;
		gcGm.callBonusChara();
	}


	void delApperTxt()
	{
		// Cancelling a pending Invoke of this method stops a later call from running after the
		// text is gone.
		if (IsInvoking("delApperTxt")) {
			CancelInvoke("delApperTxt");
		}
		Destroy(goApperTxt);
		goApperTxt = null;
	}

	void tapBonusChara(){
		if(gcGm.foodEating){
			return;
		}

		AdsManager.instance.NendAdNative_View(false);

		// ポップアップ出す
		this.goMoviePanel = MyMethod.setInstantiate("BonusTime/MoviePanel");
		MyMethod.setParrent(ref this.goMoviePanel, ref this.gcGm.goPanel4, Vector3.one, Vector3.zero, "Under");
		this.boMoviePanel = this.goMoviePanel.GetComponent<BoxCollider>();

		// タップしたので消しとく
		this.gcGm.S_ObjBonusChara.goObj.transform.FindChild("ImgChara").gameObject.GetComponent<BoxCollider>().enabled = false;
		this.gcGm.offFoodSelectflg();
	}

	void showFirstMsg()
	{
	}

	void delFairyMsg()
	{
	}


	/// <summary>
	/// strArrArg needs at least one element. "1" also deletes the bonus character, and
	/// setTimeAddFlg leaves the timer off while GameMng still holds one.
	/// </summary>
	public void delMoviePanel(string[] strArrArg){
		Destroy(goMoviePanel);
		goMoviePanel = null;
		this.setTimeAddFlg(true);
		if(strArrArg[0] == "1"){
			gcGm.delBonusChara();
		}

		AdsManager.instance.NendAdNative_View(true);
	}

	public void showAddMsg(){
	}

	public void buttonColliderOnOff(bool bOnOff){
		// boMoviePanel is only set by tapBonusChara, so nothing happens when no panel exists.
		if(!this.goMoviePanel){
			return;
		}
		this.boMoviePanel.enabled = bOnOff;
	}

	public void delAddMsg(){
		Destroy(goAddMsg);
		goAddMsg = null;
		Resources.UnloadUnusedAssets();
	}
}
