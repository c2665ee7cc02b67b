/*
 * Moves one aquarium character around its tank in an endless loop: a position tween carries it to
 * a random point. When that tween finishes, the character bobs in place for two seconds before the
 * next move starts. setCharaAutoMove stores the character data it is given in tmpObjChara. The
 * idle, bob and stop methods then read that field, so it must be called before any of them. Flags
 * on the GameMng found through the "Manager" tag decide whether the bob is started or stopped
 * during level-up and ending scenes.
 */
using UnityEngine;
using System.Collections;

/// @class AquariumCharaCtrl
/// @brief 水槽のキャラ制御クラス
public class AquariumCharaCtrl : MonoBehaviour
{

	/// GameObject
	GameObject goManager;

	/// GameMng取得用
	GameMng gcGame;

	/// PPMng取得用
	PPMng gcPP;

	/// 移動速度　通常はこちら
	float fMoveSpeed = 0.75f / 100.0f;

	/// 移動速度　アイテムのときはこっち
	float fMoveSpeedFast = 0.10f / 100.0f;

	/// 移動速度　アイテムのときはこっち
    float fMoveSpeedFastItem = 0.05f / 100.0f;

	/// 食事モーションの〆のウエイト時間かみ砕き部分
	float fEatActWaitTime1 = 0.5f;

	/// 食事モーションの〆のウエイト時間丸呑み部分
	float fEatActWaitTime2 = 1.0f;

	/// フレームまたぎボタン連打防止対策用※未使用
	GameObject goTmp;

	/// キャラの状態　STATUSから取得
	MyLibrary.MyDataType.EnumCharaState E_CharaState;

	/// 範囲取得
	MyLibrary.MyDataType.CharaPosDataType arrS_CPDT;

	/// <summary>
	/// Last character passed to setCharaAutoMove; reused by the idle methods and by the coroutine
	/// that restarts movement.
	/// </summary>
	MyLibrary.MyDataType.ObjCharaType tmpObjChara;

    private bool isPlayAnimation = true;
	
	/// @fn void OnDestroy()
	void OnDestroy(){
		goManager=null;
		gcGame=null;
		gcPP=null;
		fMoveSpeed = 0;
		fMoveSpeedFast = 0;
		fEatActWaitTime1=0;
		fEatActWaitTime2=0;
		goTmp=null;
	}

	/// @fn void Awake()
	void Awake(){
		// Every method that reads a game flag depends on these references, which are resolved only
		// here.
		goManager = GameObject.FindGameObjectWithTag("Manager");
		gcGame = goManager.GetComponent<GameMng>();
		gcPP = goManager.GetComponent<PPMng>();
	}
	
	/// @fn void Start()
	void Start () {

	}

	/// @fn void setCharaAutoMove(MyLibrary.MyDataType.ObjCharaType ObjChara)
	/// @brief キャラを移動範囲内のランダムな位置へ移動させる
	/// @param ObjChara キャラ情報
	public void setCharaAutoMove(MyLibrary.MyDataType.ObjCharaType ObjChara)
	{
		// Stored first because stopCharaIdol, called next, reads the bob tween from this field.
		tmpObjChara = ObjChara;
		stopCharaIdol();
		E_CharaState = MyLibrary.MyDataType.EnumCharaState.Move;

		// Picks the bounds from gcGame.bFishing; the target is then drawn inside them, e.g.
		// anywhere from x -230 to 234 while in the tank.
		setCharaPosData();
		//移動先指定
		float fToX = Random.Range(arrS_CPDT.fXposMin, arrS_CPDT.fXposMax);
		float fToY = Random.Range(arrS_CPDT.fYposMin, arrS_CPDT.fYposMax);
		
		//キャラ移動
		ObjChara.twpObj.style = UITweener.Style.Once;
		ObjChara.twpObj.from = new Vector3(ObjChara.goObj.transform.localPosition.x, ObjChara.goObj.transform.localPosition.y, 0f);
		ObjChara.twpObj.to = new Vector3(fToX, fToY, 0f);
		
		//向き変更
		if (ObjChara.goObj.transform.localPosition.x < fToX)
		{
			// Moving right (target x greater than current x) keeps the default facing; moving
			// left, or with an equal x, turns the image -180 degrees about Y.
			MyLibrary.MyMethod.setLocalRotate(ref ObjChara.goObjImgChara, Vector3.zero);	
		}
		else {
			MyLibrary.MyMethod.setLocalRotate(ref ObjChara.goObjImgChara, new Vector3(0f, -180f, 0f));	
		}
		
		//移動にかかる時間調査
		ObjChara.twpObj.duration = MyLibrary.MyMethod.getTwpDurationTime(ObjChara.goObj.transform.localPosition.x, fToX, ObjChara.goObj.transform.localPosition.y, fToY,this.fMoveSpeed);
		
		//キャラ移動開始
		ObjChara.twpObj.ResetToBeginning();

        //停止中のアニメォーションのスプライトも作動させる
        if (ObjChara.uisaObjImgChara)
            ObjChara.uisaObjImgChara.enabled = true;
        
        
		ObjChara.twpObj.enabled = true;
		// Set replaces any earlier finish handler, so each pass of the loop leaves one callback on
		// the tween.
		EventDelegate.Set(ObjChara.twpObj.onFinished, setCharaObjTwpEnd);
		ObjChara.twpObj.Play ();
	}
	///キャラ移動終わった
	/// @fn void setCharaObjTwpEnd()
	public void setCharaObjTwpEnd()
	{
		
		// No idle pause is started while the state is Idoling, Serif or still the enum's default
		// value, so the move loop ends in those states.
		if (E_CharaState != MyLibrary.MyDataType.EnumCharaState.Idoling && E_CharaState != default(MyLibrary.MyDataType.EnumCharaState) && E_CharaState != MyLibrary.MyDataType.EnumCharaState.Serif)
		{
			//キャラ待機アニメーション開始
			setCharaIdol();
			// Started even when setCharaIdol did nothing because a level-up was showing, so
			// movement still resumes after the delay.
			StartCoroutine("scSetCharaIdolingEnd");
		}
	}

    /// @fn IEnumerator scSetCharaIdolingEnd()
	IEnumerator scSetCharaIdolingEnd()
	{
        // After two seconds the state becomes Idol and a new random move starts with the same
        // character, closing the loop.
        yield return new WaitForSeconds(2f);
        E_CharaState = MyLibrary.MyDataType.EnumCharaState.Idol;
		setCharaAutoMove(tmpObjChara);
	}
	

	/// @fn void setCharaIdol()
	/// @brief キャラ待機状態へ
	public void setCharaIdol()
	{
        //レベルアップ演出中キャラ動作停止させない
        if (!gcGame.bLvUp || gcGame.bEndingEnd)
        {

            //停止中のアニメォーションのスプライトを止めます
            if (tmpObjChara.uisaObjImgChara)
                tmpObjChara.uisaObjImgChara.enabled = false;

            //待機状態へ
            E_CharaState = MyLibrary.MyDataType.EnumCharaState.Idoling;

            //アイドリングモーション
            setUpDownAct();
            // Turns on the sprite animation found on the child named ImgChara.
            tmpObjChara.goObj.transform.FindChild("ImgChara").gameObject.GetComponent<UISpriteAnimation>().enabled = true;
        }
	}

	/// @fn void setUpDownAct()
	/// @brief キャラの上下アニメーションを行う
	public void setUpDownAct()
	{
        //レベルアップ演出中キャラ動作停止させない
        if (!gcGame.bLvUp)
        {
            //上下アクション
            tmpObjChara.twpObjImgChara.from = Vector3.zero;
            // Bobs the image 10 units upward from its rest position.
            tmpObjChara.twpObjImgChara.to = new Vector3(0,10f,0);
            tmpObjChara.twpObjImgChara.PlayForward();
        }
	}
	
	/// @fn void stopCharaIdol()
	public void stopCharaIdol()
	{
        //レベルアップ演出中キャラ動作停止させない
        if (!gcGame.bEndingEnd)
        {
            // The bob tween is left running during a level-up or once bEndingEnd is set, so the
            // character keeps bobbing in those scenes.
            if (!gcGame.bLvUp)
            {
                tmpObjChara.twpObjImgChara.enabled = false;
            }
        }
	}
	

	/// @fn void setCharaPosData()
	public void setCharaPosData(){

        // A fresh range object on each call, so the bounds follow the current bFishing value on
        // every move.
        arrS_CPDT = new MyLibrary.MyDataType.CharaPosDataType();
		//タンク内かタンク外か
		if (!gcGame.bFishing)
		{
			//タンク内フィールド設定
			arrS_CPDT.fXposMin = -230f;
			arrS_CPDT.fXposMax = +234f;
			arrS_CPDT.fYposMin = -265f;
			arrS_CPDT.fYposMax = +250f;
		}
		else{
			//フィッシュフェイスフィールド設定
		    arrS_CPDT.fXposMin = -160f;
	        // Smaller box while fishing: x -160 to 160, y -130 to 115.
	        arrS_CPDT.fXposMax = +160f;
			arrS_CPDT.fYposMin = -130f;
			arrS_CPDT.fYposMax = +115f;
		}
	}
		
	/// @fn void objReverse()
	public void objReverse()
	{
		// Unlike the move code, which turns only the image child, this method and objReturn rotate
		// this whole object.
		gameObject.transform.localRotation = Quaternion.Euler(0f,180f,0f);		
	}
	
	/// @fn void objReturn()
	public void objReturn()
	{
		gameObject.transform.localRotation = Quaternion.Euler(0f,0f,0f);	
	}
}
