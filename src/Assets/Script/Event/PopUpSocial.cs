using UnityEngine;
using MyLibrary;
using MyLibrary.MyDataType;
using UnityEngine.UI;


/// <summary>
/// Destroys itself when the scale animation calls closeThisObj, then frees unused assets.
/// </summary>
public class PopUpSocial : MonoBehaviour {

	private GameMng gcGm;

	// Use this for initialization
	void Start () {

	}
		
	//スケールアニメーションの終わりに呼ばれるメソッド
	void closeThisObj(){
		//自身を破棄
		Destroy(this.gameObject);
		//未使用アセット解放
		Resources.UnloadUnusedAssets();
	}

}
