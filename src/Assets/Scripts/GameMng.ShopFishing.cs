/*
 * Runs the shop, clear-mode, purchase, help and fishing features of the main game manager. Item
 * maintenance limits, growth end times and food and dirt times are all kept as whole seconds in
 * PlayerPrefs strings or gcPP, and are turned into DateTime by multiplying by
 * TimeSpan.TicksPerSecond. Purchases go out through CP.Instance, and the store result comes back
 * into getRealMoneyItem, which resizes character and aquarium arrays, toggles clear mode or hides
 * ads. Fishing runs in a set order: useRodConfirm opens the dialog, then the execFishing coroutine
 * animates, draws a creature with lotteryCharaID, fills a free slot and takes payment. After that
 * the name plate (showNewCharaPlate, generateRandomName, inputCharaName) leads to saveName. The
 * bFishingNow and goFishingConfirm fields keep these steps from overlapping.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using MyLibrary;

using CP = CompleteProject.PurchaseM;

using MyLibrary_CSVLoad;

public partial class GameMng : GamePropertyMng
{
    //--------------------------------------メイン画面カット---------------------------------
    /// <summary>
    /// メンテナンス有無描画
    /// </summary>
    /// <param name="iItemNo">アイテムNo</param>
    /// <param name="iChkPlace">メンテナンス有無描画した場所</param>
    /// <returns>true = 有効(メンテ済み) false = 無効(メンテNGの場合はBg切り替え)</returns>
    private bool chkItemlimit(int iItemNo, int iChkPlace)
    {
        // The limit is stored as whole seconds under "ItemLimit_<no>", so it is scaled back to
        // ticks before FromBinary rebuilds the DateTime it is compared against.
        DateTime dtItemLimitTime = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("ItemLimit_" + iItemNo.ToString())) * TimeSpan.TicksPerSecond);
        Int64 iTicks = gcNT.Date.Ticks;
        DateTime dtNowDate = System.DateTime.FromBinary(iTicks);
        TimeSpan ts = dtNowDate - dtItemLimitTime;
        // A positive difference means the limit has passed. For example, a limit of 1000 s and a
        // current time of 1005 s give +5 s, so the item counts as not maintained.
        if (ts.TotalSeconds > 0 && ts.TotalHours >= 0)
        { //メンテナンスしていない場合
            // Place 1 is the first shop display. There the buy sprite is swapped and the
            // maintenance button is shown with the item number as its first argument. The use
            // button, remaining time and price are hidden.
            if (iChkPlace == 1)
            { //ショップ画面の初期表示の場合
                S_Shop.uisBuy.spriteName = "shop_interior_buy2";
                S_Shop.goMaintenance.SetActive(true);
                S_Shop.goMaintenance.transform.FindChild("MaintenanceBtn").gameObject.GetComponent<BtnMng>().strArrArg[0] = iItemNo.ToString();
                S_Shop.goUseBtn.SetActive(false);
                S_Shop.goRamainTime.SetActive(false);
                S_Shop.goPrice.SetActive(false);
            }
            else
            {
                // Outside the shop, an expired item only makes the room wall fade to background 1
                // over 9 seconds.
                changeBg(1, 9f); //部屋の壁を変化させて終了
            }
            return false;
        }
        else
        {
            // When the item is still valid, the shop widgets are restored only for place 1. Other
            // callers get true with no UI change.
            if (iChkPlace == 1)
            {
                S_Shop.uisBuy.spriteName = "shop_interior_buy1";
                S_Shop.goMaintenance.SetActive(false);
                S_Shop.goUseBtn.SetActive(true);
                S_Shop.goRamainTime.SetActive(true);
            }

            return true;
        }
    }

    //--------------------------------------処理用関数---------------------------------
    /// <summary>
    /// 部屋の壁を変更
    /// </summary>
    /// <param name="iNewBg">次の部屋Bg番号</param>
    /// <param name="fChangeTime">壁を変更するときのフェード時間(default = 9s)</param>
    private void changeBg(int iNewBg, float fChangeTime = 9.0f)
    {
        // Asking for the background already in use does nothing. This also means a repeat call
        // cannot restart a fade that is running.
        if (iNewBg == gcPP.getUseBg())   // 現在と同じなら関数終了
            return;

        // A fading copy left over from an earlier change is removed first. UnloadUnusedAssets then
        // frees what it held.
        if (goTmpBg) //最後の壁があれば
        {
            Destroy(goTmpBg);
            goTmpBg = null;
            Resources.UnloadUnusedAssets();
        }

        // A copy of the current wall is created and faded to alpha 0 over fChangeTime. The real
        // goBg is destroyed and rebuilt with the new number, so the old wall appears to cross-fade
        // into the new one.
        goTmpBg = MyMethod.setInstantiate(strGameResPath + "Bg/Bg" + gcPP.getUseBg().ToString()); //現在の壁を生成

        MyMethod.setParrent(ref goTmpBg, ref goPanel1, Vector3.one, Vector3.zero, "Middle");  //親子設定
        goTmpBg.GetComponent<UISprite>().depth = 2; //depth設定
        // TweenAlpha.Begin attaches the tween to the object, which is why the component is fetched
        // right after to hook its finish event.
        TweenAlpha.Begin(goTmpBg, fChangeTime, 0.0f); //0になったら消えるようTween
        TweenAlpha twaTmpBg = goTmpBg.GetComponent<TweenAlpha>(); //終わった時に呼ぶため
        Destroy(goBg); //古い方の壁を消すため
        goBg = null;

        goBg = MyMethod.setInstantiate(strGameResPath + "Bg/Bg" + iNewBg.ToString()); //次の壁を生成
        MyMethod.setParrent(ref goBg, ref goPanel1, Vector3.one, Vector3.zero, "Middle"); //親子設定
        // The new number is recorded right away, not when the fade ends, so a second call during
        // the fade already sees the new background as current.
        gcPP.setUseBg(iNewBg); //使っている番号を入れかえ

        // EventDelegate.Set replaces any earlier finish handlers, so only delTmpBg runs when the
        // fade ends.
        EventDelegate.Set(twaTmpBg.onFinished, delTmpBg); //前の第二の壁を消すメソッドに飛ぶ
    }

    /// <summary>
    /// 変化させる最後の壁の時に呼ぶ処理（それ以降は新しくメソッドで作る）
    /// </summary>
    private void delTmpBg()
    {
        // Runs when the fade finishes. It removes the faded copy and restarts the normal BGM,
        // looping as the true flag requests.
        Destroy(goTmpBg);
        goTmpBg = null;
        setBgm(getNomarlBGMName(), true);
    }

    /// <summary>
    /// メンテナンス有無を描画するする時の処理
    /// </summary>
    /// <param name="strArrPara">アイテムNo</param>
    private void confitmMaintenance(string[] strArrPara)
    {
        // Builds the confirmation dialog under goPanel5. The item number from the maintenance
        // button is copied onto the Yes button.
        goMainteConfirm = MyMethod.setInstantiate("Shop/MainteConfirm");
        MyMethod.setParrent(ref goMainteConfirm, ref goPanel5, Vector3.one, Vector3.zero, "Under");
        goMainteConfirm.transform.FindChild("Yes").gameObject.GetComponent<BtnMng>().strArrArg[0] = strArrPara[0];
        // Yes is only shown when the money is at least iItemMaintePrice. Equal money is enough.
        goMainteConfirm.transform.FindChild("Yes").gameObject.SetActive(gcPP.iHaveMoney >= iItemMaintePrice); //お金が足りなければYesなし
    }

    /// <summary>
    /// メンテナンス確認画面を消す処理
    /// </summary>
    private void delMainteConfirm()
    {
        Destroy(goMainteConfirm);
        goMainteConfirm = null;
    }



    /// <summary>
    /// メンテナンスを実際に実行する処理
    /// </summary>
    /// <param name="strArrArg">アイテムNo</param>
    private void execMaintenance(string[] strArrArg)
    {
        // The confirmation dialog is closed before any state changes.
        delMainteConfirm();

        // The new limit is the current time in seconds plus iItemLimit days. For example,
        // iItemLimit = 3 adds 3600 × 3 × 24 = 259200 s. It is stored in seconds, the same unit
        // chkItemlimit reads back.
        long itemEndTime = gcNT.getNowMathTicks() + (3600 * iItemLimit * 24);
        // int.Parse then ToString turns the argument into plain digits, so the key matches the one
        // chkItemlimit builds from an int.
        PlayerPrefs.SetString("ItemLimit_" + int.Parse(strArrArg[0]).ToString(), itemEndTime.ToString());
        S_Shop.uisBuy.spriteName = "shop_interior_buy1";
        S_Shop.goMaintenance.SetActive(false);
        S_Shop.goUseBtn.SetActive(true);
        // The use button takes the maintained item number as its first argument.
        S_Shop.bmUseBtn.strArrArg[0] = strArrArg[0];
        S_Shop.goRamainTime.SetActive(true);

        // The price is taken off by adding its negative.
        gcPP.setPPAddMoneyPlus(iItemMaintePrice * -1);
        updateMoneytext();
        showRemainTime();
        // The old notification for this item key is cancelled before a new one is reserved under
        // the same key.
        gcPush.cancelLocalPush("ItemLimit_" + strArrArg[0]);
        gcPush.reserveMainteLocalPush("ItemLimit_" + strArrArg[0]);
    }

    //--------------------------------------クリアモード---------------------------------
    /// <summary>
    /// クリアモードの切り替えメソッド
    /// </summary> 
    /// <param name="strArrArg">"0"ならOFF、"1"ならON</param>
    public void changeClearMode(string[] strArrArg)
    {
        // Only "1" turns clear mode on. Any other value, including "0", takes the off branch.
        if (strArrArg[0] == "1")
        { //ONにする場合
            // On: the hunger and dirt intervals become twice their base values, and the flag is
            // saved through gcPP.
            gcPP.setDirtyAndHungerLong(1);  // 汚れと脱餌時間を伸ばす場合
            decreaseInterval = BaseDecreaseInterval * 2.0f;  // 脱餌時間 設定
            fDtiryTime = fBaseDtiryTime * 2.0f;

            // The background button is given the opposite value, so its next press toggles the
            // mode back.
            S_Header.S_Status.bmClearModeBg.strArrArg[0] = "0";
            S_Header.S_Status.goClearModeBtnOn.SetActive(true);
            S_Header.S_Status.goClearModeBtnOff.SetActive(false);
        }
        else
        { //OFFにする場合
            gcPP.setDirtyAndHungerLong(0);  // 汚れと脱餌時間を伸ばす場合
            decreaseInterval = BaseDecreaseInterval;  // 脱餌時間 設定
            fDtiryTime = fBaseDtiryTime;

            S_Header.S_Status.bmClearModeBg.strArrArg[0] = "1";
            S_Header.S_Status.goClearModeBtnOn.SetActive(false);
            S_Header.S_Status.goClearModeBtnOff.SetActive(true);
        }

        // The dirt deadline is rebuilt from the stored quality time in seconds plus fDtiryTime
        // hours. For example, a quality time of 1000 s and fDtiryTime = 2 give 1000 + 7200 = 8200
        // s. chkDirtyTime then re-checks it.
        DateTime dtTicksDirtyTime = DateTime.FromBinary(Convert.ToInt64(gcPP.getQualityTime()) * TimeSpan.TicksPerSecond);
        DebugLogger.Log("fDtiryTime :: " + fDtiryTime);
        DebugLogger.Log("Quality :: " + dtTicksDirtyTime);
        // The float product is cut down to whole seconds by the Int64 cast.
        Int64 ticks1 = dtTicksDirtyTime.Ticks / TimeSpan.TicksPerSecond + (Int64)(3600.0f * fDtiryTime);
        gcPP.setDirtyTime(ticks1);
        chkDirtyTime();

        DebugLogger.Log("decreaseInterval :: " + decreaseInterval);
        // Slots are 1-based up to iUserGrowMax. For each active character, "foodTime<i>" becomes
        // its decrease time plus decreaseInterval hours, e.g. +21600 s for 6 hours.
        // chkDecreaseTime then re-checks them.
        for (int i = 1; i <= gcPP.iUserGrowMax; i++)
        {
            if (gcPP.isCharaActive(i))
            {
                DateTime dtTicks = DateTime.FromBinary(Convert.ToInt64(gcPP.getCharaDecreaseTime(i)) * TimeSpan.TicksPerSecond);
                DebugLogger.Log("Decrease :: " + dtTicks);
                Int64 ticks = dtTicks.Ticks / TimeSpan.TicksPerSecond + (Int64)(3600.0f * decreaseInterval);
                PlayerPrefs.SetString("foodTime" + i.ToString(), ticks.ToString());
            }
        }

        chkDecreaseTime();
    }

    //--------------------------------------課金商品---------------------------------
    /// <summary>
    /// アイテムNo -> 課金するメソッドに飛ばす
    /// </summary>
    /// <param name="strArrArg">アイテムNo</param>
    private void purchase(string[] strArrArg)
    {
        // The item number is read from the second argument. getItemID maps it to the store product
        // ID that is bought.
        CP.Instance.BuyProductID(CP.Instance.getItemID(int.Parse(strArrArg[1])));
    }

    /// <summary>
    /// 課金で受け取る場合
    /// </summary>
    /// <param name="iItemNo">アイテムNo</param>
    public void getRealMoneyItem(int iItemNo)
    {
        // Only item numbers 1 to iPurchaseItem are handled. Anything else returns before any state
        // changes.
        if (iItemNo <= 0 || iItemNo > iPurchaseItem)
            return;

        // The purchase is recorded before the switch. The "giveItem_" checks below skip only the
        // item effects, not this flag.
        gcPP.setPurchaseArr(iItemNo, true);

        switch (iItemNo)
        {
            case 1: // かしこさ+チケット
                {
                    // A stored "giveItem_1" of 1 (the default is 0) skips the growth shortening
                    // and leaves bBuyFlg unset.
                    if (PlayerPrefs.GetInt("giveItem_" + iItemNo.ToString(), 0) == 1)
                    {
                        break;
                    }

                    // chkEvoTime only changes anything when gcPP.isEvoShort() is true.
                    chkEvoTime();
                    bBuyFlg = true;
                    break;
                }

            case 2:
                { //おかまちゃん とチケットと枠拡張
                    bBuyFlg = true;

                    // The aquarium and grow caps are raised to their maximums. Existing character
                    // objects are destroyed, then both arrays are rebuilt with default entries at
                    // the new size so createChara can recreate them.
                    gcPP.iUserAquariumMax = iMaxAquariumNum;  //　水槽

                    gcPP.iUserGrowMax = iMaxGrowNum;  // 成育器
                    for (int d = 0; d < gcPP.iUserGrowMax; d++)
                    {
                        if (gcPP.isCharaActive(d + 1) && S_ObjChara[d].goObj)
                        {
                            Destroy(S_ObjChara[d].goObj);
                            S_ObjChara[d].goObj = null;
                        }
                    }
                    S_CharaData = new MyLibrary.MyDataType.CharaData[gcPP.iUserGrowMax];
                    S_ObjChara = new MyLibrary.MyDataType.ObjCharaType[gcPP.iUserGrowMax];
                    for (int j = 0; j < gcPP.iUserGrowMax; j++)
                    {
                        S_CharaData[j] = default(MyLibrary.MyDataType.CharaData);  // CharaData構造体生成
                        S_ObjChara[j] = default(MyLibrary.MyDataType.ObjCharaType);
                    }
                    createChara();

                    // The aquarium data array is replaced by a new array of null entries at the
                    // new size.
                    gcPP.AquariumDataArr = new string[gcPP.iUserAquariumMax];
                    break;
                }

            // changeClearMode already sets the intervals and on/off buttons. Here the clear-mode
            // header area is also made visible.
            case 3:
                { // クリアモードになる
                    if (PlayerPrefs.GetInt("giveItem_" + iItemNo.ToString(), 0) == 1)
                    {
                        break;
                    }

                    bBuyFlg = true;
                    changeClearMode(new string[] { "1" });
                    gcPP.setDirtyAndHungerLong(1);

                    S_Header.S_Status.goClearMode.SetActive(true);
                    S_Header.S_Status.goClearModeBtnOn.SetActive(true);
                    S_Header.S_Status.goClearModeBtnOff.SetActive(false);
                    break;
                }

            // Combines items 2 and 3. The slot expansion always runs, while the "giveItem_4" flag
            // skips only the growth shortening and clear mode that follow it.
            case 4:
                { //おかまちゃん とチケットと枠拡張 クリアモードに
                    bBuyFlg = true;

                    //おかまちゃんセット
                    gcPP.iUserAquariumMax = iMaxAquariumNum;  //　水槽
                    gcPP.AquariumDataArr = new string[gcPP.iUserAquariumMax];

                    gcPP.iUserGrowMax = iMaxGrowNum;  // 成育器
                    for (int d = 0; d < gcPP.iUserGrowMax; d++)
                    {
                        if (gcPP.isCharaActive(d + 1) && S_ObjChara[d].goObj)
                        {
                            Destroy(S_ObjChara[d].goObj);
                            S_ObjChara[d].goObj = null;
                        }
                    }
                    S_CharaData = new MyLibrary.MyDataType.CharaData[gcPP.iUserGrowMax];
                    S_ObjChara = new MyLibrary.MyDataType.ObjCharaType[gcPP.iUserGrowMax];
                    for (int j = 0; j < gcPP.iUserGrowMax; j++)
                    {
                        S_CharaData[j] = default(MyLibrary.MyDataType.CharaData);  // CharaData構造体生成
                        S_ObjChara[j] = default(MyLibrary.MyDataType.ObjCharaType);
                    }
                    createChara();


                    if (PlayerPrefs.GetInt("giveItem_" + iItemNo.ToString(), 0) == 1)
                    {
                        break;
                    }

                    chkEvoTime();

                    // クリアモードになる
                    changeClearMode(new string[] { "1" });
                    gcPP.setDirtyAndHungerLong(1);
                    S_Header.S_Status.goClearMode.SetActive(true);
                    S_Header.S_Status.goClearModeBtnOn.SetActive(true);
                    S_Header.S_Status.goClearModeBtnOff.SetActive(false);
                    break;
                }

            case 5:
                { // ログインチケットを押してくれ！ボタン出現
                    // Sets every login bonus entry to true.
                    gcPP.setAllLoginBonusArr(true);
                    break;
                }

            case 6:
                { // 広告非表示
                    // Hides ads by turning off the ad view, banner index 1 and native ads through
                    // AdsManager.
                    bBuyFlg = true;

                    // 広告非表示処理
                    AdsManager.instance.Set_AdsView(false);
                    AdsManager.instance.ctrlShowBanner(1, false);
                    AdsManager.instance.NendAdNative_View(false);
                    break;
                }
        }

        // If the shop is open, its detail is reset with "Buy", "2" so any purchase animation
        // running is not left on screen.
        if (S_Shop.goObj)
        { //　課金購入して購入アニメ最中だったらresetしてアニメを見られないようにする対処
            changeShopDetail(new string[] { "Buy", "2" });
        }
    }

    /// <summary>
    /// クリアモード表示非表示
    /// </summary>
    /// <param name="OnOff">true なら On</param>
    public void clearModeObj(bool OnOff)
    {
        // Both states keep the clear-mode area visible and only swap the on and off buttons.
        // hideClearModeObj is the call that hides all three.
        if (OnOff)
        { //クリアモード
            S_Header.S_Status.goClearMode.SetActive(true);
            S_Header.S_Status.goClearModeBtnOn.SetActive(true);
            S_Header.S_Status.goClearModeBtnOff.SetActive(false);
        }
        else
        {
            S_Header.S_Status.goClearMode.SetActive(true);
            S_Header.S_Status.goClearModeBtnOn.SetActive(false);
            S_Header.S_Status.goClearModeBtnOff.SetActive(true);
        }
    }

    /// <summary>
    /// クリアも記事 表示非表示
    /// </summary>
    public void hideClearModeObj()
    {
        S_Header.S_Status.goClearMode.SetActive(false);
        S_Header.S_Status.goClearModeBtnOn.SetActive(false);
        S_Header.S_Status.goClearModeBtnOff.SetActive(false);
    }

    //--------------------------------------
    /// <summary>
    /// 成長終了時間を短縮する処理
    /// </summary>
    private void chkEvoTime()
    {
        // Does nothing unless the growth-shortening flag is set in gcPP.
        if (!gcPP.isEvoShort())
            return;

        // For slot 1, column 8 of the character's detail row (row growID − 1) is halved and used
        // as hours. The stored end time moves that much earlier. For example, a column value of 12
        // gives 6 h, so 21600 s is subtracted.
        if (gcPP.isChara1Active() && PlayerPrefs.HasKey("growEndTicks_1"))
        {
            float fInterval = float.Parse(TextChange.Instance.sLoadCharaDetailText[S_CharaData[0].growID - 1, 8]) / 2.0f;
            Debug.Log("interval :: " + fInterval);
            DateTime dtTick = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("growEndTicks_1")) * TimeSpan.TicksPerSecond);
            Debug.Log("growEndTime____1 :: " + dtTick);
            // FromBinary on a plain tick count gives an unspecified-kind DateTime, whose ToBinary
            // equals its ticks, so dividing recovers the stored seconds.
            Int64 ticks = dtTick.ToBinary() / TimeSpan.TicksPerSecond;
            Int64 newticks = ticks - (Int64)(3600.0f * fInterval);
            PlayerPrefs.SetString("growEndTicks_1", newticks.ToString());
            dtTick = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("growEndTicks_1")) * TimeSpan.TicksPerSecond);
            Debug.Log("growEndTime____2 :: " + dtTick);
        }
        // Same shortening for slot 2, using S_CharaData[1].
        if (gcPP.isChara2Active() && PlayerPrefs.HasKey("growEndTicks_2"))
        {
            float fInterval = float.Parse(TextChange.Instance.sLoadCharaDetailText[S_CharaData[1].growID - 1, 8]) / 2.0f;
            Debug.Log("interval :: " + fInterval);
            DateTime dtTick = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("growEndTicks_2")) * TimeSpan.TicksPerSecond);
            Debug.Log("growEndTime____11 :: " + dtTick);
            Int64 ticks = dtTick.ToBinary() / TimeSpan.TicksPerSecond;
            Int64 newticks = ticks - (Int64)(3600.0f * fInterval);
            PlayerPrefs.SetString("growEndTicks_2", newticks.ToString());
            dtTick = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("growEndTicks_2")) * TimeSpan.TicksPerSecond);
            Debug.Log("growEndTime____22 :: " + dtTick);
        }
        // Same shortening for slot 3, using S_CharaData[2].
        if (gcPP.isChara3Active() && PlayerPrefs.HasKey("growEndTicks_3"))
        {
            float fInterval = float.Parse(TextChange.Instance.sLoadCharaDetailText[S_CharaData[2].growID - 1, 8]) / 2.0f;
            Debug.Log("interval :: " + fInterval);
            DateTime dtTick = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("growEndTicks_3")) * TimeSpan.TicksPerSecond);
            Debug.Log("growEndTime____111 :: " + dtTick);
            Int64 ticks = dtTick.ToBinary() / TimeSpan.TicksPerSecond;
            Int64 newticks = ticks - (Int64)(3600.0f * fInterval);
            PlayerPrefs.SetString("growEndTicks_3", newticks.ToString());
            dtTick = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("growEndTicks_3")) * TimeSpan.TicksPerSecond);
            Debug.Log("growEndTime____222 :: " + dtTick);
        } 
    }

    //--------------------------------------ヘルプ画面---------------------------------
    /// <summary>
    /// ヘルプ詳細を表示する処理
    /// </summary>
    /// <param name="strArg">0 = ヘルプページ処理　1 = ヘルプの番号</param>
    private void showHelpDetail(string[] strArg)
    {
        // strArg[1] is the help entry ID. The returned rows are pages, with column 1 as the title
        // and column 2 as the description.
        string[,] CsvGetString = TextChange.Instance.getHelpDetailByID(int.Parse(strArg[1]));

        iHelpDetailPageMax = TextChange.Instance.getDetailMaxPage();


        // "First" resets to page 1, and "plus" or "minus" step one page. Any other command keeps
        // the current page.
        if (strArg[0] == "First")   //初期表示
            this.iHelpDetailPage = 1;
        else if (strArg[0] == "plus")
        {
            iHelpDetailPage++;
            // Stepping past either end clamps the page and returns without redrawing. For example,
            // a max of 3 on page 3 with "plus" gives 4, which falls back to 3.
            if (iHelpDetailPage > iHelpDetailPageMax)
            {
                iHelpDetailPage = iHelpDetailPageMax;
                return;
            }
        }
        else if (strArg[0] == "minus")
        {
            iHelpDetailPage--;
            if (iHelpDetailPage <= 0)
            {
                iHelpDetailPage = 1;
                return;
            }
        }
        // The detail panel is created and its child references cached only once. Later page turns
        // reuse it until destroyHelpDetail clears it.
        if (!S_Help.goDetail)
        { //ヘルプページ戻る時用に　無かったら生成
            S_Help.goDetail = MyMethod.setInstantiate(strCommonResPath + "HelpDetail");
            MyMethod.setParrent(ref S_Help.goDetail, ref goPanel5, Vector3.one, Vector3.zero, "Under");
            S_Help.goTitle = S_Help.goDetail.transform.FindChild("HelpTitle").gameObject;
            S_Help.uilTitle = S_Help.goTitle.GetComponent<UILabel>();
            S_Help.goDescription = S_Help.goDetail.transform.FindChild("Description").gameObject;
            S_Help.uilDescription = S_Help.goDescription.GetComponent<UILabel>();


            S_Help.bcDetailLeftBtn = S_Help.goDetail.transform.FindChild("Left").gameObject.GetComponent<BoxCollider>();
            S_Help.bcDetailRightBtn = S_Help.goDetail.transform.FindChild("Right").gameObject.GetComponent<BoxCollider>();
            S_Help.uisDetailLeftBtn = S_Help.goDetail.transform.FindChild("Left").gameObject.GetComponent<UISprite>();
            S_Help.uisDetailRightBtn = S_Help.goDetail.transform.FindChild("Right").gameObject.GetComponent<UISprite>();
        }

        //Closeは触らないように見えるだけで中で状態変化させる
        S_Help.goObj.transform.FindChild("Close").gameObject.SetActive(false);
        // Entry "5" hides the image, title and description and shows the Staff child instead.
        if (strArg[1] == "5")
        {
            S_Help.goDetail.transform.FindChild("Img").gameObject.SetActive(false);
            S_Help.goDetail.transform.FindChild("HelpTitle").gameObject.SetActive(false);
            S_Help.goDetail.transform.FindChild("Description").gameObject.SetActive(false);
            S_Help.goDetail.transform.FindChild("Staff").gameObject.SetActive(true);
        }

        // Both arrows carry the current entry ID in their second argument, so paging reloads the
        // same entry.
        S_Help.goDetail.transform.FindChild("Right").gameObject.GetComponent<BtnMng>().strArrArg[1] = strArg[1];
        S_Help.goDetail.transform.FindChild("Left").gameObject.GetComponent<BtnMng>().strArrArg[1] = strArg[1];
        //1ページめ
        if (iHelpDetailPage == 1)
        {
            // The left arrow is disabled and greyed on page 1.
            S_Help.bcDetailLeftBtn.enabled = false;
            S_Help.uisDetailLeftBtn.color = new Color32(120, 120, 120, 255);
        }
        else
        {
            S_Help.bcDetailLeftBtn.enabled = true;
            S_Help.uisDetailLeftBtn.color = new Color32(255, 255, 255, 255);
        }

        //最終ページ、ページが１の時
        if (iHelpDetailPage == iHelpDetailPageMax || iHelpDetailPageMax == 1)
        {
            S_Help.bcDetailRightBtn.enabled = false;
            S_Help.uisDetailRightBtn.color = new Color32(120, 120, 120, 255);
        }
        else
        {
            S_Help.bcDetailRightBtn.enabled = true;
            S_Help.uisDetailRightBtn.color = new Color32(255, 255, 255, 255);
        }

        // Pages are 1-based but rows are 0-based, hence the −1. '@' is passed to _TextReplacement
        // for both strings.
        S_Help.uilTitle.text = MyCSVLoad._TextReplacement(CsvGetString[iHelpDetailPage - 1, 1], '@');
        S_Help.uilDescription.text = MyCSVLoad._TextReplacement(CsvGetString[iHelpDetailPage - 1, 2], '@');

        ResizeHeight(S_Help.uilDescription);
    }

    /// <summary>
    /// Guesses the line count from character count: count characters fit on a line, a line wraps
    /// when num reaches count, and each '\n' starts a new line. For example, width 400, font 20,
    /// spacingX 0 gives 20 per line. A 45-character text then wraps at the 20th and 40th
    /// characters, giving 3 lines, so with spacingY 4 the height is 24 × 3 = 72, capped at 340. If
    /// count is 0, every character gets its own line.
    /// </summary>
    private void ResizeHeight(UILabel label)
    {
        int length = 1;
        int num = 0;
        int count = label.width / (label.fontSize + label.spacingX);
        string val = label.text;
        for (int i = 0; i < val.Length; i++)
        {
            if (val[i] != '\n')
            {
                ++num;
                if (num >= count)
                {
                    num = 0;
                    ++length;
                }
            }
            else
            {
                num = 0;
                ++length;
            }
        }
        label.height = (label.fontSize + label.spacingY) * length;
        if (label.height > 340)
            label.height = 340;
    }

    /// <summary>
    /// 上と反対のメソッド
    /// </summary>
    private void destroyHelpDetail()
    {
        // Reverses showHelpDetail. It removes the detail panel and shows the help screen's Close
        // button again.
        Destroy(S_Help.goDetail);
        S_Help.goDetail = null;
        S_Help.goObj.transform.FindChild("Close").gameObject.SetActive(true);
    }


    /// <summary>
    /// ロッド
    /// </summary>
    /// <param name="strArrArg">1 or 2 レア ノーマル　1 ... 料金　2 ... amount</param>
    private void useRodConfirm(string[] strArrArg)
    {
        // No dialog opens while fishing, while one is already open, or when the number of grown
        // characters has reached iUserGrowMax.
        if (bFishingNow || gcPP.iUserGrowMax <= gcPP.getGrowNum() || goFishingConfirm)
            return;
        goFishingConfirm = MyMethod.setInstantiate("Shop/FishingConfirm");
        MyMethod.setParrent(ref goFishingConfirm, ref goPanel5, Vector3.one, Vector3.zero, "Under");

        // For a first argument other than "1", the description and both button sprites take that
        // value as a suffix, and both buttons get "2" as their second argument. For "1", the
        // prefab's own settings are kept.
        if (strArrArg[0] != "1")
        {
            uisDescription = goFishingConfirm.transform.FindChild("Description").gameObject.GetComponent<UISprite>();
            uisDescription.spriteName = "window_Fishing" + strArrArg[0];
            uisButtonTicket = goFishingConfirm.transform.FindChild("ButtonTicket").gameObject.GetComponent<UISprite>();
            uisButtonTicket.spriteName = "button_Fishingticket" + strArrArg[0];
            bmButtonTicket = goFishingConfirm.transform.FindChild("ButtonTicket").gameObject.GetComponent<BtnMng>();
            bmButtonTicket.strArrArg[1] = "2";

            uisButtonMoney = goFishingConfirm.transform.FindChild("ButtonMoney").gameObject.GetComponent<UISprite>();
            uisButtonMoney.spriteName = "button_Fishingmoney" + strArrArg[0];
            bmButtonMoney = goFishingConfirm.transform.FindChild("ButtonMoney").gameObject.GetComponent<BtnMng>();
            bmButtonMoney.strArrArg[1] = "2";
        }
    }

    /// <summary>
    /// Closes the dialog that execFishing opens when tickets or money run short.
    /// </summary>
    private void delFishingLack()
    {
        Destroy(goFishingLack);
        goFishingLack = null;
    }

    /// <summary>
    /// 釣りを実行する処理
    /// </summary>
    /// <param name="strArrArg">0 = 支払い方法　1 = ロッド種類</param>
    private IEnumerator execFishing(string[] strArrArg)
    {
        // The coroutine quits at once if a fishing run is already going.
        if (bFishingNow)
            yield break;

        int iNeedNum;
        // The first argument picks the payment: "1" means tickets, anything else means money. The
        // second argument "1" picks the first cost, and anything else the second. Nothing is
        // deducted here; payment is only taken after the animation.
        if (strArrArg[0] == "1")
        {   //0ノーマル   1 mode... チケットモード（レアかノーマル）
            //2 mode... お金モード

            if (strArrArg[1] == "1")
                iNeedNum = fishingUseTicket_1;
            else
                iNeedNum = fishingUseTicket_2;
            // Not enough tickets: the rod dialog is closed, the shortage dialog is shown, and the
            // coroutine ends.
            if (gcPP.getTicketNum() < iNeedNum)
            {
                delRodConfirm();
                goFishingLack = MyMethod.setInstantiate("Shop/FishingLack");
                MyMethod.setParrent(ref goFishingLack, ref goPanel5, Vector3.one, Vector3.zero, "Under");
                yield break;
            }
        }
        else
        {
            if (strArrArg[1] == "1")
                iNeedNum = fishingUseMoney_1;
            else
                iNeedNum = fishingUseMoney_2;

            // Not enough money: the same shortage dialog is shown, with its description sprite
            // swapped to the no-money one.
            if (gcPP.iHaveMoney < iNeedNum)
            {
                delRodConfirm();
                goFishingLack = MyMethod.setInstantiate("Shop/FishingLack");
                MyMethod.setParrent(ref goFishingLack, ref goPanel5, Vector3.one, Vector3.zero, "Under");
                goFishingLack.transform.FindChild("Description").gameObject.GetComponent<UISprite>().spriteName = "window_nomoney";
                yield break;
            }
        }

        // The busy flag is only set after the cost checks pass. It stays set across all the waits
        // below.
        bFishingNow = true;  // 操作できない 釣りをしている状態

        delRodConfirm();
        //---- 突っ込み
        int iCharaNo = UnityEngine.Random.Range(0, 5);
        DebugLogger.Log("iCharaNo :: " + iCharaNo);
        // The finish handlers are replaced with fakeMethod, and the swim script and tweens are
        // turned off, so the chosen creature stops its normal movement for the scene.
        EventDelegate.Set(S_FishingObjChara[iCharaNo].twpObj.onFinished, fakeMethod);
        EventDelegate.Set(S_FishingObjChara[iCharaNo].twpObjImgChara.onFinished, fakeMethod);
        //--画像変化させたくない場合戯画像のFlipBookがあるので無効にしておく
        S_FishingObjChara[iCharaNo].AquariumCharaScript.enabled = false;
        S_FishingObjChara[iCharaNo].twpObj.enabled = false;
        S_FishingObjChara[iCharaNo].goObj.GetComponent<TweenPosition>().enabled = false;
        S_FishingObjChara[iCharaNo].twpObjImgChara.enabled = false;

        yield return new WaitForSeconds(0.5f);


        //---- ロッドを獲得
        goFishingRod = MyMethod.setInstantiate("Shop/Rod");
        // The rod is parented under goFishing but keeps the local position from its prefab.
        MyMethod.setParrent(ref goFishingRod, ref goFishing, Vector3.one, goFishingRod.transform.localPosition, "Under");
        yield return new WaitForSeconds(2.5f);
        //! 突っ込み
        iTween.MoveTo(S_FishingObjChara[iCharaNo].goObj, iTween.Hash("x", -20, "y", 108, "easeType", "linear", "isLocal", true, "time", 1.0f));
        if (S_FishingObjChara[iCharaNo].goObj.transform.localPosition.x < -20.0f)
        {
            MyMethod.setLocalRotate(ref S_FishingObjChara[iCharaNo].goObjImgChara, new Vector3(0, 0, 0)); //水槽の生き物の設定
        }
        else
        {
            MyMethod.setLocalRotate(ref S_FishingObjChara[iCharaNo].goObjImgChara, new Vector3(0, -180, 0)); //水槽の生き物の設定
        }

        yield return new WaitForSeconds(1.5f);

        // The creature is drawn from the rod type in the second argument.
        int chara_id = lotteryCharaID(int.Parse(strArrArg[1])); // rodTypeはこの段階で判別


        // The sprite names use chara_id − iCharaKind padded to two digits, so a difference of 2
        // becomes "02".
        S_FishingObjChara[iCharaNo].uisObjImgChara.spriteName = "charaKid_" + (chara_id - iCharaKind).ToString("00") + "_1";
        S_FishingObjChara[iCharaNo].uisaObjImgChara.namePrefix = "charaKid_" + (chara_id - iCharaKind).ToString("00");//ベースの画像を消して口の画像を透明にして同じことをする
        // Raising the body and mouth depths to 350 and 351 puts them above the scene while their
        // colour tweens play.
        S_FishingObjChara[iCharaNo].uisObjImgChara.depth = 350; //生き物の画像を消して口の画像を透明にして同じことをする
        S_FishingObjChara[iCharaNo].uisObjImgMouth.depth = 351;
        S_FishingObjChara[iCharaNo].goObjImgChara.GetComponent<TweenColor>().enabled = true;   //生き物の画像を消して口の画像を透明にして同じことをする
        S_FishingObjChara[iCharaNo].goObjImgMouth.GetComponent<TweenColor>().enabled = true;   //生き物の画像を消して口の画像を透明にして同じことをする

        // The effect is placed under goPanel4 at the creature's local position.
        goFishingEffect = MyMethod.setInstantiate("Shop/FishingEffect");  //フィッシャーの生き物をばん
        MyMethod.setParrent(ref goFishingEffect, ref goPanel4, Vector3.one, S_FishingObjChara[iCharaNo].goObj.transform.localPosition, "Under");

        AudioManager.instance._SE_PlayVolume("Fish", AudioManager.instance.getSEVol(), false);

        // The waits add up to 7.5 s from the start of the animation to slot assignment. The white
        // fade starts 0.5 s before the effect is destroyed.
        yield return new WaitForSeconds(2.5f);
        startFadeInOutWhite(1.0f); //生まれた時の画像を一回り出して次へ
        yield return new WaitForSeconds(0.5f);

        Destroy(goFishingEffect); //ばん　の生き物を削除
        goFishingEffect = null;

        // S_CharaData is replaced by a fresh array. The first inactive 1-based slot is set up with
        // chara_id, and its number is kept in iCreateCharaNo for saveName.
        S_CharaData = new MyLibrary.MyDataType.CharaData[gcPP.iUserGrowMax]; //キャラの追加（名前が空）
        int j;
        for (j = 0; j < gcPP.iUserGrowMax; j++)
        {
            if (!gcPP.isCharaActive(j + 1))
            {
                setInitChara(ref S_CharaData[j], j + 1, false, chara_id);
                iCreateCharaNo = j + 1;
                break;
            }
        }

        // Payment is taken only now. With tickets, the ticket label on goFishing is refreshed.
        if (strArrArg[0] == "1")
        {   //0ノーマル   1 ... チケットモード（レアかノーマル）
            //2 ... お金モード

            gcPP.setTicketNum(-1 * iNeedNum);  // チケット減らす
            goFishing.transform.FindChild("TicketNum").gameObject.GetComponent<UILabel>().text = gcPP.getTicketNum().ToString();
        }
        else
        {
            gcPP.setPPAddMoneyPlus(-1 * iNeedNum);  // 料金を引く
            updateMoneytext();
        }

        // The naming plate opens, and the busy flag is cleared right after, before a name is
        // saved.
        showNewCharaPlate(chara_id);



        bFishingNow = false; //　操作できるように
    }

    //! 新規ネーム
    /// <summary>
    /// テキスト画面を消してから名前をつける画面を出す
    /// </summary>
    private void showNewCharaPlate()
    {
        // The overload without arguments first removes any open text window, then shows the plate
        // for chara_id 30.
        if (goCommonText)
        { //テキスト画面が写っていたら消す
            Destroy(goCommonText);
            goCommonText = null;
        }
        this.showNewCharaPlate(30);

    }

    /// <summary>
    /// 生き物を生成終わったら名前をつける画面
    /// </summary>
    private void showNewCharaPlate(int chara_id = 30)
    {
        // The plate image suffix is chara_id − iCharaKind without padding. The name label starts
        // with tmpCharaName.
        AudioManager.instance._SE_PlayVolume("NewFugu", AudioManager.instance.getSEVol(), false);

        goNamePlate = MyMethod.setInstantiate(strGameResPath + "Chara/NamePlate");
        MyMethod.setParrent(ref goNamePlate, ref goPanel5, Vector3.one, Vector3.zero, "Under");
        goNamePlate.transform.FindChild("Img").gameObject.GetComponent<UISprite>().spriteName = "window_newfugu" + (chara_id - iCharaKind).ToString();
        uilName = goNamePlate.transform.FindChild("Name").gameObject.GetComponent<UILabel>();
        uilName.text = tmpCharaName;
    }

    /// <summary>
    /// //！ 新規ネーム
    /// </summary>
    private void delNewCharaPlate()
    {
        Destroy(goNamePlate);
        goNamePlate = null;
    }

    /// <summary>
    /// //！ 新規ネーム
    /// ランダムの名前をかく
    /// </summary>
    private void generateRandomName()
    {
        // The random name is stored in tmpCharaName as well as shown, so the next plate starts
        // with it.
        tmpCharaName = TextChange.Instance.getRandomCharaName();
        uilName.text = tmpCharaName;
    }


    /// <summary>
    /// //！ 新規ネーム　名前を実際に保存する処理
    /// </summary>
    private void saveName()
    {
        // The name is saved under "Name" + iCreateCharaNo, the slot filled by execFishing.
        // PlayerPrefs.Save writes it out at once, before setCharaData reloads the data.
        createChara();
        if (goCharaWidget)
        {  // キャラウィジェットを消す
            Destroy(goCharaWidget);
            goCharaWidget = null;
        }
        sCharaNo = iCreateCharaNo.ToString();
        DebugLogger.Log("uilName.text ::: " + uilName.text);
        DebugLogger.Log("sCharaNo ::: " + sCharaNo);
        PlayerPrefs.SetString("Name" + sCharaNo, uilName.text);
        PlayerPrefs.Save();

        setCharaData();

        delNewCharaPlate();

        // Unless giveFlg is set, an interstitial is shown and the fishing screen is rebuilt by the
        // "callTsuribori" coroutine. giveFlg is reset to false on every call.
        if (!giveFlg)
        {
            showInterS();
            destroyTsuribori();    // 　つりぼり画面消す処理
            StartCoroutine("callTsuribori");
        }

        giveFlg = false;
    }

    //! ロッド
    private int lotteryCharaID(int iRodType)
    {
        // Normal rods (type 1) weight creatures 30/31/32 as 50/40/10. Any other type uses the rare
        // table, 32/33 as 70/30. Each table's weights sum to 100.
        Dictionary<int, int> probs;
        if (iRodType == 1)  // ノーマル
        {
            probs = new Dictionary<int, int>() { 
            {30, 50},
            {31, 40},
            {32, 10}
        };
        }
        else   // レア
        {
            probs = new Dictionary<int, int>() { 
            {32, 70},
            {33, 30}
        };
        }

        return ProbabilityCalclator.DetermineFromDict<int>(probs);
    }

    /// <summary>
    /// ロッド 終わったら消す
    /// </summary>
    private void delRodConfirm()
    {
        // Closes the rod dialog. Both execFishing failure paths and its success path call this.
        Destroy(goFishingConfirm);
        goFishingConfirm = null;
    }

    /// <summary>
    /// ラベルが変更するとき
    /// </summary>
    public void inputCharaName()
    {
        // Copies the current input value into the name label. saveName reads this label, not
        // tmpCharaName.
        uilName.text = UIInput.current.value;
    }

}
