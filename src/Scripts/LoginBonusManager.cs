/*
 * Shows a daily login bonus popup at start-up once the tutorial is finished. A coroutine waits 0.1
 * s, then, if gcPP allows a bonus, advances the day count, picks a random untaken bonus index,
 * marks it taken and builds the popup under gcGm.goPanel5. delLoginBonus removes the popup, and
 * chkLoginBonusPlay runs the check again.
 */
using UnityEngine;
using System;//随時コード読んで　Rnadom UnityEngineと競合中
using MyLibrary;
using System.Collections;
using System.Security.Cryptography.X509Certificates;



public class LoginBonusManager : MonoBehaviour
{

    private GameMng gcGm;
    private PPMng gcPP;

    private int[] iRandomArr;
    private int iGetNo;

    private GameObject goLoginBonus;


    void Awake()
    {
        // Both components must sit on the same GameObject as this script.
        gcGm = GetComponent<GameMng>();
        gcPP = GetComponent<PPMng>();
    }

    void Start()
    {

        if (gcPP.isTutorailEnd() == true){
            StartCoroutine("chkLoginBonus");
        }
    }

    //=====================================================================================================================
    // 起動直後のエサ選択ログインボーナス
    IEnumerator chkLoginBonus()
    {
        yield return new WaitForSeconds(0.1f);
        getLoginBonus();
    }

    private void getLoginBonus()
    {
        if (gcPP.chkLoginDate() == true && gcGm.bEvoFlg == false)
        {
            gcPP.setLoginDayCnt();
            gcPP.setLoginDate();
            int iDayCnt = gcPP.getLoginDayCnt();

            // A count of 0 is shown as day 1; only the label uses this adjusted value.
            if (iDayCnt == 0)
            {
                iDayCnt = 1;
            }

            gcGm.getHeaderStatusProperty();
            // Once the count passes iLoginBonusNum (29), the date and count are still saved, but
            // no popup appears.
            if (gcPP.getLoginDayCnt() > gcGm.iLoginBonusNum)
            {
                return;
            }

            gcGm.bLoginBonusFlg = true;

            iRandomArr = new int[gcPP.getLoginBonusArr().Length];
            int j = 0;
            // Starts from index 1 and collects each index whose flag is still false. With 2 and 4
            // taken out of 1 to 5, iRandomArr starts [1,3,5] and j is 3, so Range(0, j) picks one
            // of those three.
            for (int i = 1; i < gcPP.getLoginBonusArr().Length; i++)
            {
                if (gcPP.getLoginBonusArr(i) == false){
                    iRandomArr[j] = i;
                    j++;
                }
            }

            iGetNo = UnityEngine.Random.Range(0, j);
            gcPP.setLoginBonusArr(iRandomArr[iGetNo], true);

            goLoginBonus = MyMethod.setInstantiate(gcGm.strCommonResPath + "LoginBonus");
            MyMethod.setParrent(ref goLoginBonus, ref gcGm.goPanel5, Vector3.one, Vector3.zero, "Under");
            gcGm.setOneShot("illusion");

            UILabel uilDate = goLoginBonus.transform.FindChild("LoginDay").gameObject.GetComponent<UILabel>();
            uilDate.text = uilDate.text + iDayCnt.ToString() + "日目";

            TextChange.Instance.readHintText();
            // Hint rows are zero-based while bonus indices start at 1, hence the minus one.
            goLoginBonus.transform.FindChild("Name").gameObject.GetComponent<UILabel>().text = TextChange.Instance.getHintDetail(iRandomArr[iGetNo] - 1, 0) + "\r\n" + TextChange.Instance.getHintDetail(iRandomArr[iGetNo] - 1, 1);


        }


    }

    private void delLoginBonus()
    {
        gcGm.bLoginBonusFlg = false;
        Destroy(goLoginBonus);
        goLoginBonus = null;

        if (gcGm.bFishing == false) {
            AdsManager.instance.NendAdNative_View(true);
        }

    }

    public void chkLoginBonusPlay(){
        StartCoroutine("chkLoginBonus");
    }




}
