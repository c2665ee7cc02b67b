/*
 * Turns a click into a SendMessage call named in the inspector. It picks a target from BtnTarget
 * and plays an optional sound effect. Then it sends strFuncName, with strArrArg when that array
 * has elements. tapOk drops further clicks until the message is sent, either at once or after
 * fWaitSecond in a coroutine when bWait is set.
 */
using UnityEngine;
using System.Collections;
using MyLibrary;

public class BtnMng : MonoBehaviour
{
	public bool bWait;
	public MyDataType.EnumBtnTarget BtnTarget;
	public string strTOName;	// BtnTarget == Otherのときにターゲットの名前を入れる
	public string strFuncName;
	public string strSEName;
	GameObject goTarget;
	[SerializeField] float fWaitSecond = 0.5f;
	public string[] strArrArg = new string[] { };
	bool tapOk = true;

	void OnClick(){
		if(string.Empty == strFuncName || !tapOk){
			return;
		}

		// If BtnTarget matches no case, goTarget keeps its last value. With Other, a name that
		// finds no object gives null and ends the click below.
		switch (BtnTarget) {
		case MyDataType.EnumBtnTarget.Manager :
			goTarget = GameObject.FindGameObjectWithTag("Manager");
			break;
		case MyDataType.EnumBtnTarget.Chara :
			goTarget = GameObject.FindGameObjectWithTag("Chara");
			break;
		case MyDataType.EnumBtnTarget.MainPanel :
			goTarget = GameObject.FindGameObjectWithTag("MainPanel");
			break;
		case MyDataType.EnumBtnTarget.Other :
			goTarget = GameObject.Find(this.strTOName);
			break;
		case MyDataType.EnumBtnTarget.Self :
			goTarget = this.gameObject;
			break;
		case MyDataType.EnumBtnTarget.Parrent :
			goTarget = transform.parent.gameObject;
			break;
		}
		if(null == goTarget){
			return;
		}

		// The lock is set only after a target is found, so a failed lookup leaves the button
		// usable.
		tapOk = false;

		if(this.strSEName != string.Empty){
			// These two effects play at volume 1; all others use getSEVol().
			if(strSEName == "end_button" || strSEName == "doa"){
				AudioManager.instance._SE_PlayVolume(this.strSEName, 1f, false);
			} else {
				AudioManager.instance._SE_PlayVolume(this.strSEName, AudioManager.instance.getSEVol(), false);
			}
		}
		if(bWait){
			// tapOk stays false until the coroutine sends the message, locking the button for
			// fWaitSecond (0.5 s by default).
			StartCoroutine("scOnClick");
		} else {
			if(0 < strArrArg.Length){
				goTarget.SendMessage(this.strFuncName, strArrArg);
			} else {
				goTarget.SendMessage(this.strFuncName);
			}
			tapOk = true;
		}

	}

	IEnumerator scOnClick(){
		yield return new WaitForSeconds(fWaitSecond);
		// The target resolved at click time is used; it is not looked up again after the wait.
		if(0 < strArrArg.Length){
			goTarget.SendMessage(this.strFuncName, strArrArg);
		} else {
			goTarget.SendMessage(this.strFuncName);
		}
		
		tapOk = true;
	}
}
