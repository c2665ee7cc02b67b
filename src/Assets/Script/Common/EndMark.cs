/*
 * Makes the object's UISprite blink. Update adds up time while the sprite is not blinking, and
 * once more than 0.7 s has passed it starts WaitForIt. WaitForIt hides the sprite for 0.7 s, then
 * shows it again. OnEnable resets the cycle so a re-enabled mark starts out visible.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MyLibrary;
using MyLibrary.MyDataType;

public class EndMark : MonoBehaviour {

	private float fBlinkTime;
	private float fBlinkWaitTime = 0.7f;
	private float fClearBlinkTime = 0.7f;
	private UISprite uisTmp;
	private bool isBlinking = false;

	void Awake () {

		uisTmp = gameObject.GetComponent<UISprite> ();

	}

	void Update () {

		if (!isBlinking) {

			fBlinkTime += Time.deltaTime;

			//待ち時間が終了したら
			if (fBlinkWaitTime < fBlinkTime) {
				fBlinkTime = 0;
				StartCoroutine ("WaitForIt");
			}
		}
	}

	//点滅開始まで
	IEnumerator WaitForIt(){
		isBlinking = true;
		fBlinkTime = 0;

		uisTmp.enabled = false;
		yield return new WaitForSeconds (fClearBlinkTime);
		uisTmp.enabled = true;

		isBlinking = false;
	}

	void OnEnable(){

		fBlinkTime = 0;
		uisTmp.enabled = true;
		isBlinking = false;
	}
}
