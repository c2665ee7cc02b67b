/*
 * Shop and fishing tests run the game from a save that has finished the tutorial, usually with
 * money and tickets set by StartWith. Interior tests buy wall item 2 for 1000, check the one-week
 * expiry in the save and in the pending notification, then let it expire and pay the 1000 upkeep.
 * Purchase tests check that store requests alone give nothing and that CompleteForTest with item n
 * gives its effects, also after a relaunch. Fishing tests check ticket and money costs, the
 * full-tank case and the rod odds, which are sampled through reflection.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// インテリアショップ、課金アイテム、つりぼり、クリアモード
public class ShopFishingTest : SceneTest
{
	/// <summary>
	/// A week in seconds (604800), the same unit as Now and the saved ItemLimit values.
	/// </summary>
	const long lWeek = 7 * 24 * 3600;

	// チュートリアルを終え、所持金とチケットを保存して起動し直す
	static void StartWith(int iMoney, int iTicket)
	{
		FinishTutorial();
		PlayerPrefs.SetInt("Money", iMoney);
		PlayerPrefs.SetInt("iTicketNum", iTicket);
		Relaunch();
		Run("Manager delStartUp");
	}

	static long Pref(string strKey) => long.Parse(PlayerPrefs.GetString(strKey));
	static GameObject Find(string strPath) => GameObject.Find(strPath);

	[Fact]
	public void InteriorBoughtForSevenDaysChangesTheWall()
	{
		StartWith(7500, 0);
		Run("Manager ctrlPopUpShopMain", "Manager ctrlPopUpItem 1 1", "Manager changeShopDetail plus 1", "Manager buyConfirm 1 2");
		// The confirm window shows the price of wall item 2, which is 1000.
		Assert.Equal("1000", Label("BuyConfirm(Clone)/MoneyTxt"));
		Run("Manager buyShopItem 1 2", "wait 4", "Manager delBuyConfirm");
		// 7500 - 1000 = 6500.
		Assert.Equal(6500, PlayerPrefs.GetInt("Money"));
		Assert.Equal(2, PlayerPrefs.GetInt("iUseBg"));
		// Expiry is one week after purchase; the lower bound allows up to 10 seconds between
		// purchase and this read.
		Assert.InRange(Pref("ItemLimit_2") - Now, lWeek - 10, lWeek);
		// The saved expiry is in seconds and FireDate in DateTime ticks, so s seconds must equal s
		// * 10,000,000 ticks.
		Assert.Equal(Pref("ItemLimit_2") * TimeSpan.TicksPerSecond, LocalNotificationCenter.Pending["ItemLimit_2"].FireDate.Ticks);
		Assert.NotNull(Find("Panel1/Bg2(Clone)"));
		Assert.Null(Find("Panel1/Bg1(Clone)"));	// 前の壁はフェードして消えた
		// A few seconds less than 7 days left shows as 6 days 23 hours.
		Assert.StartsWith("あと6日23時間", Label("Shop1(Clone)/RamainTime"));
		// Going back to wall 1 and using it sets iUseBg back to 1.
		Run("Manager changeShopDetail minus 1", "Manager setBgItem 1", "wait 4");
		Assert.Equal(1, PlayerPrefs.GetInt("iUseBg"));
		Run("Manager ctrlPopUpItem 0 1", "wait 1", "Manager DestroyShopMain", "wait 1");
		Assert.Null(Find("Shop1(Clone)"));
		Assert.NotNull(Find("Footer"));
		NoException();
	}

	[Fact]
	public void InteriorShortOfMoneyHasNoYes()
	{
		// One short of the 1000 price.
		StartWith(999, 0);
		Run("Manager ctrlPopUpShopMain", "Manager ctrlPopUpItem 1 1", "Manager changeShopDetail plus 1", "Manager buyConfirm 1 2");
		Assert.Null(Find("BuyConfirm(Clone)/Yes"));
		Assert.NotNull(Find("BuyConfirm(Clone)/Warning"));
		Assert.Equal(999, PlayerPrefs.GetInt("Money"));
		Assert.False(PlayerPrefs.HasKey("ItemLimit_2"));
		NoException();
	}

	// メンテ費用は1000: 足りなければ Yes がない
	[Theory]
	[InlineData(6500)]
	[InlineData(999)]
	public void ExpiredInteriorNeedsMaintenance(int iMoney)
	{
		StartWith(7500, 0);
		Run("Manager ctrlPopUpShopMain", "Manager ctrlPopUpItem 1 1", "Manager changeShopDetail plus 1",
			"Manager buyConfirm 1 2", "Manager buyShopItem 1 2", "wait 4", "Manager delBuyConfirm", "Manager ctrlPopUpItem 0 1", "wait 1", "Manager DestroyShopMain");
		// The expiry is set 60 seconds before the game clock's now.
		PlayerPrefs.SetString("ItemLimit_2", (Now - 60).ToString());	// 7日が過ぎた
		PlayerPrefs.SetInt("Money", iMoney);
		Relaunch();
		Run("Manager delStartUp", "wait 10");
		Assert.Equal(1, PlayerPrefs.GetInt("iUseBg"));	// 壁は元に戻る
		Assert.NotNull(Find("Panel1/Bg1(Clone)"));
		Run("Manager ctrlPopUpShopMain", "Manager ctrlPopUpItem 1 1", "Manager changeShopDetail plus 1");
		Assert.NotNull(Find("Shop1(Clone)/Maintenance/MaintenanceBtn"));
		Assert.Equal("shop_interior_buy2", Find("Shop1(Clone)/Buy").GetComponent<UISprite>().spriteName);
		Assert.Null(Find("Shop1(Clone)/UseBtn"));
		Run("Manager confitmMaintenance 2");
		// Yes exists exactly when money is at least 1000: shown for 6500, missing for 999.
		Assert.Equal(iMoney >= 1000, Find("MainteConfirm(Clone)/Yes") != null);
		if (iMoney < 1000)
		{
			// Without payment, the expiry stays in the past.
			Assert.True(Pref("ItemLimit_2") < Now);
			NoException();
			return;
		}
		Run("Manager execMaintenance 2");
		// 6500 - 1000 upkeep = 5500.
		Assert.Equal(5500, PlayerPrefs.GetInt("Money"));
		// Upkeep gives a new week counted from now, with the same notification rule as a purchase.
		Assert.InRange(Pref("ItemLimit_2") - Now, lWeek - 10, lWeek);
		Assert.Equal(Pref("ItemLimit_2") * TimeSpan.TicksPerSecond, LocalNotificationCenter.Pending["ItemLimit_2"].FireDate.Ticks);
		Assert.Null(Find("Shop1(Clone)/Maintenance"));
		Assert.NotNull(Find("Shop1(Clone)/UseBtn"));
		Assert.StartsWith("あと6日23時間", Label("Shop1(Clone)/RamainTime"));
		NoException();
	}

	[Fact]
	public void UnpaidPurchaseGrantsNothing()
	{
		StartWith(0, 0);
		Run("Manager ctrlPopUpShopMain", "Manager ctrlPopUpItem 1 2");
		// Each of the six items is requested once, moving the detail page on after each.
		for (int n = 1; n <= 6; n++)
		{
			Run("Manager purchase 2 " + n, "Manager changeShopDetail plus 2");
		}
		// The stub records the six store requests in order, but none of them is completed.
		Assert.Equal(new List<string> { "item1", "item2", "item3", "item4", "item5", "item6" }, CompleteProject.PurchaseM.Instance.Requests);
		// 例の入力はストアの購入通知もクリアモードも送れない
		foreach (string strLine in new[] { "Manager getRealMoneyItem 3", "Manager debugClearMode", "Manager changeClearMode 1" })
			Assert.Throws<InvalidOperationException>(() => Run(strLine));
		// The first seven purchase flags stay "0".
		Assert.Equal("0000000", PlayerPrefs.GetString("bPurchaseArr").Substring(0, 7));
		Assert.Equal(0, PlayerPrefs.GetInt("isDirtyAndHungerLong"));
		// These are the base intervals; purchase 3 doubles them, see
		// ClearModeDoublesAndRestoresTheIntervals.
		Assert.Equal(0.5f, Game.decreaseInterval);
		Assert.Equal(1.6f, Game.fDtiryTime, 3);
		Assert.True(AdsManager.instance.AdsView);
		NoException();
	}

	[Theory]
	[InlineData(1)]
	[InlineData(2)]
	[InlineData(3)]
	[InlineData(4)]
	[InlineData(5)]
	[InlineData(6)]
	public void CompletedPurchaseGrantsItsItem(int n)
	{
		StartWith(0, 0);
		long lGrowEnd = Pref("growEndTicks_1");
		// Grow hours come from column 8 of the character table row GrowID_1 - 1.
		float fGrowHours = float.Parse(TextChange.Instance.sLoadCharaDetailText[PlayerPrefs.GetInt("GrowID_1") - 1, 8]);
		Run("Manager ctrlPopUpShopMain", "Manager ctrlPopUpItem 1 2");
		// The purchase is completed through the stub, and one Step lets the game handle it.
		CompleteProject.PurchaseM.CompleteForTest(n);
		UnityHost.Step();
		PPMng gcPP = GameObject.Find("Manager").GetComponent<PPMng>();
		Assert.True(gcPP.getPurchaseArr(n));
		// Items 1 and 4 move the grow end earlier by half the grow time, e.g. 24 hours gives 3600
		// * 24 / 2 = 43200 seconds.
		Assert.Equal(n == 1 || n == 4 ? lGrowEnd - (long)(3600 * fGrowHours / 2) : lGrowEnd, Pref("growEndTicks_1"));
		// Item 4 gives the effects of items 1, 2 and 3; items 2 and 4 raise the limits from 2 to 3
		// and from 10 to 30.
		Assert.Equal(n == 2 || n == 4 ? 3 : 2, gcPP.iUserGrowMax);
		Assert.Equal(n == 2 || n == 4 ? 30 : 10, gcPP.iUserAquariumMax);
		Assert.Equal(n == 3 || n == 4 ? 1 : 0, PlayerPrefs.GetInt("isDirtyAndHungerLong"));
		// Only item 5 sets every login bonus flag, and only item 6 turns the ads off.
		Assert.Equal(n == 5, Array.TrueForAll(gcPP.getLoginBonusArr(), b => b));
		Assert.Equal(n != 6, AdsManager.instance.AdsView);
		Run("Manager ctrlPopUpItem 0 2", "wait 1", "Manager DestroyShopMain", "wait 1");
		Assert.NotNull(Find("Panel2/Chara1(Clone)"));
		Relaunch();	// 購入は保存されている
		Assert.Equal(n == 2 || n == 4 ? 3 : 2, GameObject.Find("Manager").GetComponent<PPMng>().iUserGrowMax);
		Assert.Equal(n != 6, AdsManager.instance.AdsView);
		NoException();
	}

	[Fact]
	public void FishingGivesANamedKid()
	{
		StartWith(0, 4);
		Run("Manager ctrlPopUpShopMain", "Manager callTsuribori", "wait 1");
		Assert.Equal("4", Label("Fishing(Clone)/TicketNum"));
		// One ticket is used with the normal rod, and 10 seconds pass for the catch.
		Run("Manager useRodConfirm 1", "Manager execFishing 1 1", "wait 10");
		Assert.Equal("3", Label("Fishing(Clone)/TicketNum"));
		Assert.Equal(1, PlayerPrefs.GetInt("Chara2Active"));
		// The normal rod draws 30, 31 or 32, see RodDrawOdds.
		Assert.Contains(PlayerPrefs.GetInt("CharaID_2"), new[] { 30, 31, 32 });
		// The sprite number is ID - 29: 30 gives 1, 31 gives 2, 32 gives 3.
		Assert.Equal("window_newfugu" + (PlayerPrefs.GetInt("CharaID_2") - 29), Find("NamePlate(Clone)/Img").GetComponent<UISprite>().spriteName);
		// The type command writes the name into the field before inputCharaName reads it.
		Run("Manager generateRandomName", "type NamePlate(Clone)/Name ふぐお", "Manager inputCharaName", "Manager saveName", "wait 1");
		Assert.Equal("ふぐお", PlayerPrefs.GetString("Name2"));
		Assert.Null(Find("NamePlate(Clone)"));
		Assert.NotNull(Find("Panel2/Chara2(Clone)"));
		// 水槽がいっぱい: FishingMax が出て、ロッドは使えない
		Assert.NotNull(Find("FishingMax(Clone)/ShopBtn"));
		Run("Manager useRodConfirm 1");
		// With the tank full, useRodConfirm opens no confirm window.
		Assert.Null(Find("FishingConfirm(Clone)"));
		Run("Manager delFishingMax", "Manager DestroyShopMain", "wait 1");
		Assert.Null(Find("Fishing(Clone)"));
		NoException();
	}

	// 支払い: 1 チケット(1枚/3枚) 2 お金(500/3500)。足りなければ FishingLack で何も変わらない
	[Theory]
	[InlineData("1", "1", 1, 0, true)]
	[InlineData("1", "2", 2, 0, false)]
	[InlineData("2", "1", 0, 500, true)]
	[InlineData("2", "2", 0, 3499, false)]
	public void FishingPaysByTicketOrMoney(string strPay, string strRod, int iTicket, int iMoney, bool bEnough)
	{
		StartWith(iMoney, iTicket);
		// Each case has exactly the cost (1 ticket, 500) or one short of it (2 of 3 tickets, 3499
		// of 3500), and none of the other currency.
		Run("Manager ctrlPopUpShopMain", "Manager callTsuribori", "wait 1", "Manager useRodConfirm " + strRod, "Manager execFishing " + strPay + " " + strRod, "wait 10");
		Assert.Equal(bEnough, PlayerPrefs.GetInt("Chara2Active") == 1);
		Assert.Equal(bEnough, Find("NamePlate(Clone)") != null);
		Assert.Equal(!bEnough, Find("FishingLack(Clone)") != null);
		Assert.Null(Find("FishingConfirm(Clone)"));
		// Payment uses up exactly the amount held, so both counts end at 0; a shortfall leaves
		// both as they were.
		Assert.Equal(bEnough ? 0 : iTicket, PlayerPrefs.GetInt("iTicketNum"));
		Assert.Equal(bEnough ? 0 : iMoney, PlayerPrefs.GetInt("Money"));
		if (!bEnough && strPay == "2")
		{
			Assert.Equal("window_nomoney", Find("FishingLack(Clone)/Description").GetComponent<UISprite>().spriteName);
		}
		NoException();
	}

	// ロッドの抽選: ノーマル 30:50 31:40 32:10、レア 32:70 33:30
	[Theory]
	[InlineData(1, new[] { 30, 31, 32 }, new[] { 50, 40, 10 })]
	[InlineData(2, new[] { 32, 33 }, new[] { 70, 30 })]
	public void RodDrawOdds(int iRod, int[] iArrID, int[] iArrPercent)
	{
		// The private draw is called directly with the rod number, away from the fishing UI.
		MethodInfo mi = typeof(GameMng).GetMethod("lotteryCharaID", BindingFlags.NonPublic | BindingFlags.Instance);
		// A fixed seed makes the 10000 draws repeat the same way on every run.
		UnityEngine.Random.InitState(7);
		Dictionary<int, int> dictCount = new Dictionary<int, int>();
		for (int i = 0; i < 10000; i++)
		{
			int iID = (int)mi.Invoke(Game, new object[] { iRod });
			dictCount[iID] = dictCount.GetValueOrDefault(iID) + 1;
		}
		// Each ID that is drawn must be one of the expected IDs.
		Assert.Equal(iArrID.Length, dictCount.Count);
		for (int i = 0; i < iArrID.Length; i++)
		{
			// Count / 100 is the percentage of 10000 draws, e.g. 5000 gives 50.0, which must lie
			// within 2 points of the table.
			Assert.InRange(dictCount[iArrID[i]] / 100.0, iArrPercent[i] - 2, iArrPercent[i] + 2);
		}
	}

	[Fact]
	public void ClearModeDoublesAndRestoresTheIntervals()
	{
		StartWith(0, 0);
		// Purchase 3 turns the slower mode on and doubles the intervals from 0.5 and 1.6.
		CompleteProject.PurchaseM.CompleteForTest(3);
		UnityHost.Step();
		Assert.Equal(1.0f, Game.decreaseInterval);
		Assert.Equal(3.2f, Game.fDtiryTime, 3);
		// The next dirt time is QualityTime + 3.2 hours = 11520 seconds.
		Assert.Equal(Pref("QualityTime") + (long)(3600 * 3.2f), Pref("sDirtyTime"));
		// The next hunger time is 3600 seconds after CharaDecreaseTime1, twice the normal 1800.
		Assert.Equal(Pref("CharaDecreaseTime1") + 3600, Pref("foodTime1"));
		// Tapping turns the mode off, so both times go back to 1.6 hours and 1800 seconds.
		Run("tap Header/Status/ClearMode/ClearModeBg");
		Assert.Equal(0.5f, Game.decreaseInterval);
		Assert.Equal(1.6f, Game.fDtiryTime, 3);
		Assert.Equal(Pref("QualityTime") + (long)(3600 * 1.6f), Pref("sDirtyTime"));
		Assert.Equal(Pref("CharaDecreaseTime1") + 1800, Pref("foodTime1"));
		Assert.Equal(0, PlayerPrefs.GetInt("isDirtyAndHungerLong"));
		Assert.NotNull(Find("Header/Status/ClearMode/ClearModeBtnOff"));
		Assert.Null(Find("Header/Status/ClearMode/ClearModeBtnOn"));
		// A second tap turns the mode on again before the relaunch.
		Run("tap Header/Status/ClearMode/ClearModeBg");
		Relaunch();	// 次の起動でも2倍
		Assert.Equal(1.0f, Game.decreaseInterval);
		Assert.Equal(3.2f, Game.fDtiryTime, 3);
		Assert.NotNull(Find("Header/Status/ClearMode/ClearModeBtnOn"));
		NoException();
	}
}
