/*
 * Drives one character's wandering loop on screen. Start finds the manager's GameMng and PPMng,
 * and startMove matches this object's name to pick its entry in gcGame.S_ObjChara.
 * setCharaAutoMove then either starts one of two rare show coroutines or tweens the character to a
 * random point. When the tween ends, setCharaObjTwpEnd switches to idling, and two seconds later
 * scSetCharaIdolingEnd calls gcGame.chkGrow and, unless bEvoFlg is set, starts the next move. The
 * manager flags bEndingEnd, bLvUp and foodEating stop the loop, and the static bRotateFlg lets
 * only one show run at a time across all characters.
 */
using UnityEngine;
using System.Collections;
using MyLibrary;
using MyLibrary.MyDataType;

//Chara移動制御用スクリプト
public class CharaCtrl : MonoBehaviour {

	private GameObject goManager;
	private GameMng gcGame;
	private PPMng gcPP;
	private GameObject goHaveFoodNo;
	private UILabel uilHaveFoodNo;
	private TweenScale twsFoodBtn;
	private UISprite uisBoodBtn;
	[HideInInspector]public bool bEat = false;
	[HideInInspector]public int iFoodListNum;
	/// <summary>
	/// Static, so one value is shared by every CharaCtrl. It is set when either show coroutine
	/// starts and cleared by delCharaWidget or endBackStoroke, and while it is true
	/// setCharaAutoMove starts no new show on any character.
	/// </summary>
	public static bool bRotateFlg = false;

	/// <summary>
	/// Passed to MyMethod.getTwpDurationTime as the speed factor that turns a move's start and end
	/// points into a tween duration.
	/// </summary>
	private float fMoveSpeed = 0.0075f;
	private float fMoveSpeedFast = 0.001f;
	private float fMoveSpeedFastItem = 0.0005f;
	private float fEatActWaitTime1 = 0.5f;
	private float fEatActWaitTime2 = 1f;
	private bool isPlayAnimation = true;	
	private GameObject goTmp;
	private int	iCharaNumber;
	private ObjCharaType tmpObjChara;
	private EnumCharaState E_CharaState;

	//-------------------------------------------------------------------------------------------------------------------
	//Chara制御終了処理
	//-------------------------------------------------------------------------------------------------------------------
	private void OnDestroy(){

		// Stops the idle, voice and food coroutines first, while the references they use are still
		// set.
		stopCharaCoroutine ();

		goManager = null;
		gcGame = null;
		gcPP = null;
		uisBoodBtn = null;

		fMoveSpeed = 0;
		fMoveSpeedFast = 0;
		bEat = false;
		iFoodListNum = 0;
		fEatActWaitTime1 = 0;
		fEatActWaitTime2 = 0;
		goTmp = null;

	}

	void Start () {

		//各ゲームオブジェクト取得
		goManager = GameObject.FindGameObjectWithTag ("Manager");
		gcGame = goManager.GetComponent<GameMng> ();
		gcPP = goManager.GetComponent<PPMng> ();

		//所持エサ数表示
		setHaveFoodNo ();

		if(gcGame.bEndingEnd){
			
			// In the ending, startMove is used only to bind tmpObjChara and iCharaNumber.
			// setCharaAutoMove returns at once because bEndingEnd is true, and setCharaIdol then
			// puts the character in its idle pose.
			startMove ();	//キャラのデータを取ってから(移動はしない)
			setCharaIdol ();

		} else {
			//Chara自動移動
			Invoke ("startMove", 0.5f);
		}
	}

	public void startMove(){

		// Stopping by name only affects coroutines started with the string form of StartCoroutine,
		// which is how setCharaAutoMove starts both shows.
		StopCoroutine ("setRotateObj");
		StopCoroutine ("setBackStoroke");

		// startMove is public and may run before Start has filled these references, so they are
		// looked up again if any is missing.
		if((!gcPP)||(!gcGame)||(!goManager)){
			//各ゲームオブジェクト取得
			goManager = GameObject.FindGameObjectWithTag ("Manager");
			gcGame = goManager.GetComponent<GameMng> ();
			gcPP = goManager.GetComponent<PPMng> ();
		}



		// Example: a name of "CharaGrow3(Clone)" or "Chara3(Clone)" matches num = 2, so
		// S_ObjChara[2] is used and iCharaNumber becomes 3. If no name matches, tmpObjChara keeps
		// its previous value and nothing moves.
		for (int num = 0; num < gcPP.iUserGrowMax; num++) {

			if ((gameObject.name == "CharaGrow" + (num+1).ToString() + "(Clone)") || (gameObject.name == "Chara" + (num+1).ToString() + "(Clone)")) {
				tmpObjChara = gcGame.S_ObjChara [num];
				setCharaAutoMove (gcGame.S_ObjChara [num]);
				iCharaNumber = num + 1;
			}
		}
	}

	//Chara移動制御を解除
	void Update(){
	
		if (!gcGame.bEndingEnd) {

			// While a level-up runs, the character's coroutines are stopped on every frame, so no
			// idle timer can restart movement.
			if (gcGame.bLvUp) {

				stopCharaCoroutine ();

			} else if ((E_CharaState != EnumCharaState.Eat) && (E_CharaState != EnumCharaState.MoveEat)) {

				if (tmpObjChara.uisObjImgChara) {

				}
			}
		}
	}

	//所持エサ数表示
	public void setHaveFoodNo(){

		//進化時以外のみ使用
		if (!gcGame.bLvUp) {

			// The label is looked up only outside a level-up. If no object has the tag,
			// uilHaveFoodNo stays null.
			goHaveFoodNo = GameObject.FindGameObjectWithTag ("HaveFoodNo");

			if (goHaveFoodNo) {
				uilHaveFoodNo = goHaveFoodNo.GetComponent<UILabel> ();
			}
		}
	}

	IEnumerator setRotateObj(ObjCharaType ObjChara) {

		bRotateFlg = true;

		// Turns off the UITweener so it does not keep setting the position while iTween moves the
		// object.
		ObjChara.twpObj.enabled = false;

		//画像の回転を初期化
		MyMethod.setLocalRotate (ref ObjChara.goObjImgChara, Vector3.zero);

		//ウィジェットを倒す演出を配置
		gcGame.goCharaWidget = MyMethod.setInstantiate(gcGame.strGameResPath + "Chara/CharaWidget");
		MyMethod.setParrent (ref gcGame.goCharaWidget, ref gcGame.goPanel2, Vector3.one, Vector3.zero, "Under");

		iTween.MoveTo(ObjChara.goObj, iTween.Hash("x", 0, "y", -100, "easeType", "linear", "isLocal", true,"time",1.0f));
		// Facing is taken from where the move starts. A character right of center (x > 0) is
		// flipped -180 on y so it faces the center it is heading to.
		if (ObjChara.goObj.transform.localPosition.x > 0) {
			MyMethod.setLocalRotate (ref ObjChara.goObjImgChara, new Vector3 (0, -180, 0));
		}else{
			MyMethod.setLocalRotate (ref ObjChara.goObjImgChara, new Vector3 (0, 0, 0));
		}
		yield return new WaitForSeconds (1.0f);

		// The character is moved under the widget at its current local position, so the widget's
		// TweenRotation turns it too. When that tween finishes, delCharaWidget puts the character
		// back and restarts movement.
		MyMethod.setParrent (ref ObjChara.goObj, ref gcGame.goCharaWidget, Vector3.one, ObjChara.goObj.transform.localPosition, "Under");
		var trCharaWidget = gcGame.goCharaWidget.GetComponent<TweenRotation> ();
		EventDelegate.Set (trCharaWidget.onFinished, delCharaWidget);
		MyMethod.setLocalRotate (ref ObjChara.goObjImgChara, new Vector3 (0, 0, 0));

		yield return new WaitForSeconds (2.0f);

		AudioManager.instance._SE_PlayVolume ("Bonus", AudioManager.instance.getSEVol (), false);
	}

	IEnumerator setBackStoroke(ObjCharaType ObjChara) {

		bRotateFlg = true;

		ObjChara.twpObj.enabled = false;

		// Moves the character to the panel's local origin over 1 s. Facing is chosen from the
		// start position, as in setRotateObj.
		iTween.MoveTo(ObjChara.goObj, iTween.Hash("x", 0, "y", 0, "easeType", "linear", "isLocal", true,"time",1.0f));
		if (ObjChara.goObj.transform.localPosition.x > 0) {
			MyMethod.setLocalRotate (ref ObjChara.goObjImgChara, new Vector3 (0, -180, 0));
		}else{
			MyMethod.setLocalRotate (ref ObjChara.goObjImgChara, new Vector3 (0, 0, 0));
		}
		yield return new WaitForSeconds (1.0f);


		//画像の回転を初期化
		MyMethod.setLocalRotate (ref ObjChara.goObjImgChara, new Vector3 (0, 0, 0));

		yield return new WaitForSeconds (1.0f);

		// The Animation is stored on GameMng, so the playing animation stays reachable from the
		// manager. bRotateFlg stays true until endBackStoroke runs.
		gcGame.CharaAm = ObjChara.goObj.GetComponent<Animation> ();

		gcGame.CharaAm.enabled = true;

		gcGame.CharaAm.Play("BackStrokeAnimation");

		AudioManager.instance._SE_PlayVolume ("Bonus", AudioManager.instance.getSEVol (), false);
	}

	void endBackStoroke(){
	
		// Clears the shared show flag, then rebinds the character and starts moving again through
		// startMove.
		bRotateFlg = false;
		startMove ();
	}

	//Charaの移動先をランダムに決定
	public void setCharaAutoMove( ObjCharaType ObjChara ){

		//--------------------進化フラグ--------------------
		//進化演出中は止める
		if ( gcGame.bEndingEnd || gcGame.bLvUp || gcGame.foodEating || bEat || (!ObjChara.goObj)) {
			// Nothing is scheduled on this path, so the loop resumes only when startMove or
			// setCharaAutoMove is called again.
			return;
		}

		//25分の1でown_rotaionの処理
		if((Random.Range (0, 25) == 0) && (!bRotateFlg) && (!gcGame.foodEating) && (ObjChara.goObj.activeSelf)){
			// Random.Range(0, 25) gives 0 to 24, so this is a 1-in-25 chance (4%). The back-stroke
			// check below gets the remaining 96% of calls at 1 in 25, about 3.84%, so roughly 92%
			// of calls make a normal move.
			StartCoroutine ("setRotateObj", ObjChara);
			return;
		}

		//25分の1で back_stroke
		if((Random.Range (0, 25) == 0) && (!bRotateFlg) && (!gcGame.foodEating) && (ObjChara.goObj.activeSelf)){
			StartCoroutine ("setBackStoroke", ObjChara);
			return;
		}


		// Stops the image's up-and-down bobbing before a move starts.
		stopCharaIdol ();

		E_CharaState = EnumCharaState.Move;

		// The target comes from the bounds in arrS_CPDT[1], and the lower y bound is pushed down
		// by fYPosPivotDiff. Example: fYposMin -200 and diff 50 give a y between -250 and
		// fYposMax.
		float	fTmpXpos = Random.Range (gcGame.arrS_CPDT [1].fXposMin, gcGame.arrS_CPDT [1].fXposMax);
		float	fTmpYposMin = (gcGame.arrS_CPDT [1].fYposMin - gcGame.arrS_CPDT [1].fYPosPivotDiff);
		float	fTmpYposMax = gcGame.arrS_CPDT [1].fYposMax;
		float	fTmpYpos = UnityEngine.Random.Range(fTmpYposMin, fTmpYposMax);


		//-------------------TweenPosition設定-------------------------
		ObjChara.twpObj.style = UITweener.Style.Once;

		// The tween starts from the current position, so the character does not jump when it
		// starts.
		ObjChara.twpObj.from = new Vector3(ObjChara.goObj.transform.localPosition.x, ObjChara.goObj.transform.localPosition.y, 0);
		ObjChara.twpObj.to  = new Vector3(fTmpXpos, fTmpYpos, 0);

		//画像の回転を設定
		if(ObjChara.goObj.transform.localPosition.x < fTmpXpos){
			// The image faces right unrotated when the target lies to the right. Otherwise,
			// including an equal x, it is flipped -180 on y.
			MyMethod.setLocalRotate (ref ObjChara.goObjImgChara, Vector3.zero);
		}else{
			MyMethod.setLocalRotate (ref ObjChara.goObjImgChara, new Vector3 (0, -180, 0));
		}

		ObjChara.twpObj.duration = MyMethod.getTwpDurationTime(ObjChara.goObj.transform.localPosition.x, fTmpXpos, ObjChara.goObj.transform.localPosition.y, fTmpYpos, fMoveSpeed);

		// Rewinds the Once-style tween so it plays from the new from value even if it has already
		// finished.
		ObjChara.twpObj.ResetToBeginning ();

		//TweenPositionを開始
		if (ObjChara.uisaObjImgChara) {
			ObjChara.uisaObjImgChara.enabled = true;
		}

		// EventDelegate.Set replaces any earlier onFinished handlers, so repeated moves do not
		// stack callbacks.
		EventDelegate.Set (ObjChara.twpObj.onFinished, setCharaObjTwpEnd);
		ObjChara.twpObj.Play ();
	}

	public void delCharaWidget(){

		// Runs when the widget's rotation finishes. It stops and destroys the "water01" sound,
		// returns the character to goPanel2 at its current local position, destroys the widget and
		// restarts movement after 1 s.
		AudioManager.instance._SE_Stop(new string[]{"water01"});
		AudioManager.instance._SE_Destroy(new string[]{"water01"});
		bRotateFlg = false;
		MyMethod.setParrent (ref tmpObjChara.goObj, ref gcGame.goPanel2, Vector3.one, tmpObjChara.goObj.transform.localPosition, "Under");
		Destroy (gcGame.goCharaWidget);
		gcGame.goCharaWidget = null;
		Invoke ("startMove", 1.0f);

	}

	public void setCharaObjTwpEnd(){

		if (gcGame.bEndingEnd) {
			return;
		}

		// Skips Idoling, Serif and the enum member whose value is 0, so a tween ending in those
		// states does not start a second idle timer.
		if (( E_CharaState != EnumCharaState.Idoling ) && (int)( E_CharaState ) != 0 && ( E_CharaState != EnumCharaState.Serif )) {

			setCharaIdol ();
			StartCoroutine ("scSetCharaIdolingEnd");
		}
	}

	IEnumerator scSetCharaIdolingEnd(){

		yield return new WaitForSeconds (2.0f);
		// After 2 s of idling, chkGrow gets the 1-based character number. The loop carries on only
		// if that check left bEvoFlg false.
		E_CharaState = EnumCharaState.Idol;
		gcGame.chkGrow (iCharaNumber);

		//進化しないとき
		if (!gcGame.bEvoFlg) {

			//Chara移動制御を開始
			setCharaAutoMove (tmpObjChara);	
		}
	}

	public void setCharaIdol(){

		//--------------------進化、エンディングフラグ
		//進化演出中は止める

		if((!gcGame.bLvUp)||(gcGame.bEndingEnd)){

			if (tmpObjChara.uisaObjImgChara) {
				tmpObjChara.uisaObjImgChara.enabled = false;
			}

			E_CharaState = EnumCharaState.Idoling;
			setUpDownAct ();
			// The "ImgChara" child must carry a UISpriteAnimation; otherwise GetComponent returns
			// null and this line throws.
			tmpObjChara.goObj.transform.FindChild ("ImgChara").gameObject.GetComponent<UISpriteAnimation> ().enabled = true;
		}
	}

	//上下に動かす
	public void setUpDownAct(){

		//--------------------進化フラグ--------------------
		//進化演出中は止める

		if (!gcGame.bLvUp) {
			
			// The image bobs from its rest offset to 10 units up. The playback style comes from
			// the tween's own settings.
			tmpObjChara.twpObjImgChara.from = Vector3.zero;
			tmpObjChara.twpObjImgChara.to = new Vector3(0, 10, 0);
			tmpObjChara.twpObjImgChara.PlayForward ();
		}
	}

	//停止制御
	public void stopCharaIdol(){
		// During the ending the bob is left running.
		if (gcGame.bEndingEnd) {
			return;
		}
		
		//--------------------進化、エンディングフラグ--------------------
		//進化演出中は止める
		if (!gcGame.bLvUp) {
				
			tmpObjChara.twpObjImgChara.enabled = false;
		}
	}

	public void stopCharaCoroutine(){
		StopCoroutine ("scSetCharaIdolingEnd");
		StopCoroutine ("scCharaVoicePlay");
		StopCoroutine ("scFoodEat");
	}

	/// <summary>
	/// Same as stopCharaCoroutine but leaves scFoodEat running.
	/// </summary>
	public void stopCharaCoroutineEat(){
		StopCoroutine ("scSetCharaIdolingEnd");
		StopCoroutine ("scCharaVoicePlay");
	}

	//強制反転
	public void objReverse(){
		// Flips the whole object 180 on y. The movement code flips only the image child.
		this.gameObject.transform.localRotation = Quaternion.Euler (0, 180, 0);
	}

	//強制反転解除
	public void objReturn(){
		this.gameObject.transform.localRotation = Quaternion.Euler (0, 0, 0);
	}

	public void goobByeFinish(){
		// The coroutine runs on the GameMng, so it belongs to the manager rather than to this
		// character object.
		gcGame.StartCoroutine ("goobByeFinish");
	}
}
