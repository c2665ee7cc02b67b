/*
 * Uses the same target choice and SendMessage dispatch as a button click, but on OnDragOver. It
 * plays no sound and sets no lock, so every drag-over event sends its own message, delayed by
 * fWaitSecond when bWait is set.
 */
using UnityEngine;
using System.Collections;
using MyLibrary;

public class DragOverMng : MonoBehaviour
{
	public bool bWait;
	public MyDataType.EnumBtnTarget BtnTarget;
	public string strTOName;	// BtnTarget == Otherのときにターゲットの名前を入れる
	public string strFuncName;
	GameObject goTarget;
	[SerializeField] float fWaitSecond = 0.5f;
	public string[] strArrArg = new string[] { };
	
	void OnDragOver(){
		if(string.Empty == strFuncName){
			return;
		}
		
		// An unmatched BtnTarget keeps goTarget from the previous event.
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
		
		if(bWait){
			// Repeated events within fWaitSecond each start a coroutine, and each one sends the
			// message when its own wait ends.
			StartCoroutine("scOnDrag");
		} else {
			if(0 < strArrArg.Length){
				goTarget.SendMessage(this.strFuncName, strArrArg);
			} else {
				goTarget.SendMessage(this.strFuncName);
			}
		}
	}
	
	IEnumerator scOnDrag(){
		yield return new WaitForSeconds(fWaitSecond);
		// goTarget is read after the wait, so a newer event that changed it redirects this pending
		// message.
		if(0 < strArrArg.Length){
			goTarget.SendMessage(this.strFuncName, strArrArg);
		} else {
			goTarget.SendMessage(this.strFuncName);
		}
	}
}
