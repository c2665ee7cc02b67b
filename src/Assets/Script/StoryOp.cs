/*
 * Runs a tap-through story scene. Start loads the opening or ending text through TextChange,
 * depending on the "endingShow" PlayerPrefs value, and schedules talking to begin. Each nextText
 * call locks the next button, advances a tap counter and starts a fade coroutine. fadeInOut swaps
 * the page content at its midpoint and unlocks the button when it finishes. On tap 18, fadeIn
 * plays a final 3-second fade, may notify GameMng, and destroys the scene object.
 */
using UnityEngine;
using System.Collections;

public class StoryOp : MonoBehaviour {
    /// <summary>
    /// Half the length of the fade between pages. fadeInOut sets its tween to twice this (1.2 s)
    /// and swaps the content after 0.6 s.
    /// </summary>
    float fFadeHalfTime = 0.6f;
    /// <summary>
    /// Counts taps on the next button from 0. Values 1 to 17 select pages in changeStory, and 18
    /// ends the scene.
    /// </summary>
    int iTapNo;
    GameObject goImages;
    GameObject goImage1;
    GameObject goFadeInOut;
    GameObject goFade;
    GameObject goCancelBtn;
    GameObject goText;
    GameObject goNameLabel;
    GameObject goNextBtn;
    BoxCollider bcNextBtn;
    GameMng Gm;
    PPMng Pm;

    UISprite uisImage1;
    TweenAlpha twaImage1;
    UILabel uilText;
    UILabel uilName;

    IEnumerator rainSECoroutine;

    /// <summary>
    /// Each lookup follows a fixed child name, so renaming Images, Img1, Text or NextBtn in the
    /// hierarchy breaks these references.
    /// </summary>
    void Awake() {
        Gm = GameObject.FindWithTag("Manager").GetComponent<GameMng>();
        Pm = GameObject.FindWithTag("Manager").GetComponent<PPMng>();
        goImages = gameObject.transform.FindChild("Images").gameObject;
        goImage1 = goImages.transform.FindChild("Img1").gameObject;
        uisImage1 = goImage1.GetComponent<UISprite>();
        twaImage1 = goImage1.GetComponent<TweenAlpha>();
        goText = gameObject.transform.FindChild("Text").gameObject;
        uilText = goText.GetComponent<UILabel>();
        goNextBtn = gameObject.transform.FindChild("NextBtn").gameObject;
        bcNextBtn = goNextBtn.GetComponent<BoxCollider>();
    }//function Awake.

    // Use this for initialization
    void Start() {
        AdsManager.instance.ctrlShowIcon(1, false);
        // opening or ending
        if (PlayerPrefs.GetInt("endingShow") == 0) {
            TextChange.Instance.readOpText();
        } else if (PlayerPrefs.GetInt("endingShow") == 1) {
            TextChange.Instance.readEndingText();
        }
        // Invoked by method name on TextChange, so the call fires 2.5 s after Start.
        TextChange.Instance.Invoke("startTalking", 2.5f);
    }//function Start.

    public void nextText() {
        // Disabling the collider stops repeated taps from starting overlapping fades. fadeInOut
        // re-enables it, while fadeIn never does because it destroys this object.
        bcNextBtn.enabled = false;
        iTapNo++;
        // Example: after the 17th page the counter reaches 18, and the final fade starts instead
        // of another page.
        if (iTapNo == 18)
            StartCoroutine("fadeIn");
        else
            StartCoroutine("fadeInOut", iTapNo);
    }//function nextText.

    /// <summary>
    /// Ends the story at once, with no fade. It switches the BGM, hides the ads and destroys this
    /// object.
    /// </summary>
    public void opEnd() {
        Gm.setBgm("BGM5", true); // BGM After Story.
        AdsManager.instance.ctrlShowBanner(1, false);
        AdsManager.instance.ctrlShowIcon(1, false);
        Destroy(gameObject);
    }//function opEnd.

    /// <summary>
    /// Most pages set only the label text. Pages 7, 13 and 15 also set Img1's sprite name, and page
    /// 8 shakes the whole Images group. A sprite stays until the next change, so pages 8 to 12 keep
    /// sprite "1". Tap numbers outside 1 to 17 change nothing.
    /// </summary>
    void changeStory(int TapNo) {
        switch (TapNo) {
            case 1:
                uilText.text = "「ねぇねぇ、何してるの？」";
                break;
            case 2:
                uilText.text = "……";
                break;
            case 3:
                uilText.text = "「あははっ、くすぐったいよ～」";
                break;
            case 4:
                uilText.text = "…………";
                break;
            case 5:
                uilText.text = "声の発生源を探ってみると\n木片置き場へ辿り着いた";
                break;
            case 6:
                uilText.text = "「こっち、こっち～」";
                break;
            case 7:
                uisImage1.spriteName = "1";
                uilText.text = "重ねてある木片を\n一つずつ手に取っていくと…";
                break;
            case 8:
                iTween.ShakePosition(goImages, iTween.Hash("x", -0.02f));
                uilText.text = "「きゃっ」";
                break;
            case 9:
                uilText.text = "その中の一つから、\n声が聞こえるではないか！";
                break;
            case 10:
                uilText.text = "「やっと、見つけてくれたね」";
                break;
            case 11:
                uilText.text = "親方はその不思議な木片を\nどうしたもんか、と考えていた。\nそこで、人形作りのおじいさんに\n相談してみることにした。";
                break;
            case 12:
                uilText.text = "おじいさんは、喋る木片に\n驚きながらも興味をもち\n早速、持ち帰って人形を作った";
                break;
            case 13:
                uisImage1.spriteName = "2";
                uilText.text = "人形は、洋服を着せられ\nまるで本物の人間のようだった";
                break;
            case 14:
                uilText.text = "おじいさんはその人形に\nピノッキオと名付け、\n大層可愛がって暮らしていた";
                break;
            case 15:
                uisImage1.spriteName = "3";
                uilText.text = "しかしある日突然、\nおじいさんが帰ってこなくなった";
                break;
            case 16:
                uilText.text = "ひとりぼっちになってしまった\nピノッキオは毎日、\nドアの前で待ち続けていた";
                break;
            case 17:
                uilText.text = "おじいさんが帰ってくるのを…";
                break;
            default:
                break;
        }
    }//function changeStory.

    IEnumerator fadeInOut(int TapNo) {
        goFadeInOut = MyLibrary.MyMethod.setInstantiate(Gm.strGameResPath + "FadeInOut");
        // The overlay's y offset depends on the page: -814 for the listed pages, -891.9 for page
        // 14, and 0 for the rest. Every case is parented under Gm.goPanel5.
        if (TapNo == 8 || TapNo == 9 || TapNo == 10 || TapNo == 11 || TapNo == 12 || TapNo == 16 || TapNo == 17) {
            MyLibrary.MyMethod.setParrent(ref goFadeInOut, ref Gm.goPanel5, Vector3.one, new Vector3(0, -814, 0), "Under");
        } else if (TapNo == 14) {
            MyLibrary.MyMethod.setParrent(ref goFadeInOut, ref Gm.goPanel5, Vector3.one, new Vector3(0, -891.9f, 0), "Under");
        } else {
            MyLibrary.MyMethod.setParrent(ref goFadeInOut, ref Gm.goPanel5, Vector3.one, Vector3.zero, "Under");
        }
        // The tween runs the full 1.2 s. The content change below lands halfway through it.
        goFadeInOut.GetComponent<TweenAlpha>().duration = fFadeHalfTime * 2;
        yield return new WaitForSeconds(fFadeHalfTime);
        changeStory(TapNo);
        yield return new WaitForSeconds(fFadeHalfTime);
        // The button is unlocked only after the whole fade. Then the overlay is destroyed and
        // unused assets are released.
        bcNextBtn.enabled = true;
        Destroy(goFadeInOut);
        goFadeInOut = null;
        Resources.UnloadUnusedAssets();
    }//coroutine fadeInOut.

    IEnumerator fadeIn() {
        goFade = MyLibrary.MyMethod.setInstantiate(Gm.strGameResPath + "Fade");
        // The 3 s tween is matched by the 3 s wait before cleanup.
        goFade.GetComponent<TweenAlpha>().duration = 3;
        MyLibrary.MyMethod.setParrent(ref goFade, ref Gm.goPanel5, Vector3.one, Vector3.zero, "Under");
        yield return new WaitForSeconds(3f);
        Destroy(goFade);
        goFade = null;
        // endOPStory is called only when iOpeningState is 0. In every case the scene object is
        // destroyed afterwards.
        if(Pm.iOpeningState == 0) {
            Gm.endOPStory();
        }
        Destroy(gameObject);
    }//coroutine fadeIn.

    // ピカッ　アニメ　延長
    IEnumerator fadeOut() {
        goFade = MyLibrary.MyMethod.setInstantiate(Gm.strGameResPath + "Fade");
        // The overlay is tinted opaque white, then its alpha is tweened from 1 down to 0 over 2 s,
        // matching the wait below.
        goFade.GetComponent<UISprite>().color = new Color32(255, 255, 255, 255);
        TweenAlpha twaTmp = goFade.GetComponent<TweenAlpha>();
        twaTmp.from = 1;
        twaTmp.to = 0;
        twaTmp.duration = 2;
        MyLibrary.MyMethod.setParrent(ref goFade, ref Gm.goPanel5, Vector3.one, Vector3.zero, "Under");
        yield return new WaitForSeconds(2f);
        Destroy(goFade);
        goFade = null;
        twaTmp = null;
        Resources.UnloadUnusedAssets();
    }//coroutine fadeOut.

    /// <summary>
    /// For "UP", the sound starts at volume 0, the object is activated, and the volume rises to 1
    /// over 3 s. For "DOWN", the volume falls from 1 to 0 over 3.5 s, and the object is deactivated
    /// after 4 s. Any other string does nothing.
    /// </summary>
    IEnumerator waitForUpDownSE(string vol, GameObject seObj) {
        AudioSource asObj = seObj.GetComponent<AudioSource>();
        if (vol == "UP") {
            asObj.volume = 0;
            seObj.SetActive(true);
            iTween.AudioTo(seObj, 1f, 1f, 3);
            yield return new WaitForSeconds(3f);
        } else if (vol == "DOWN") {
            asObj.volume = 1;
            iTween.AudioTo(seObj, 0f, 1f, 3.5f);
            yield return new WaitForSeconds(4f);
            seObj.SetActive(false);
        }
    }//coroutine waitForUpDownSE.
}
