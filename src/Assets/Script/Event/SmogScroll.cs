/*
 * Moves a smoke sprite across the screen without end. On the first pass it waits a random 0–10 s.
 * Each pass then picks a random height between -416 and 447 and tweens from x = -541 to x = 629
 * over a random 8–13 s. It waits that long and calls change to start the next pass. twpObj is
 * cached in Awake, before Start begins the first pass.
 */
using UnityEngine;
using System.Collections;
using MyLibrary;
using MyLibrary.MyDataType;
//黒煙オブジェクト制御用スクリプト
public class SmogScroll : MonoBehaviour {
	
	//位置情報
	private TweenPosition twpObj;
	private float fPosY;
	private float fFromPosX = -541;
	private float fToPosX = 629;

	//最初だけ処理を挟む
	private bool firstFlg= true;

	//-------------------------------------------------------------------------------------------------------------------
	//初期処理
	//-------------------------------------------------------------------------------------------------------------------
	// Use this for initialization
	void Awake () {

		twpObj = this.gameObject.GetComponent<TweenPosition> ();
	}

	void Start(){
		//初めに移動開始
		change ();
	}
		//-------------------------------------------------------------------------------------------------------------------
	//動作設定
	//-------------------------------------------------------------------------------------------------------------------
	private void change(){
		StartCoroutine ("waitForChange");
	}

	//-------------------------------------------------------------------------------------------------------------------
	//コルーチン
	//-------------------------------------------------------------------------------------------------------------------
	//指定した時間が経過した後、処理を開始
	IEnumerator waitForChange() {

		//起動してから一回目だけ待つ
		if(firstFlg){
			//指定された秒数の分だけ待機
			float fInterval = UnityEngine.Random.Range(0f, 10f);
			yield return new WaitForSeconds(fInterval);

			firstFlg = false;
		}

		fPosY = UnityEngine.Random.Range (-416f, 447f);

		twpObj.from = new Vector3 (fFromPosX, fPosY, 0);
		twpObj.to = new Vector3 (fToPosX, fPosY, 0);
		twpObj.ResetToBeginning ();
		twpObj.PlayForward ();
		// Set after PlayForward, but NGUI's tweener reads duration while it updates, so this pass
		// uses the new value, and the wait below uses the same value.
		twpObj.duration = UnityEngine.Random.Range (8f, 13f);

		//移動が終わるまで待つ
		yield return new WaitForSeconds(twpObj.duration);

		//画像を再移動
		change();

	}
}
