/*
 * Tank tests start from a save that has finished the tutorial, edit the saved times and values,
 * and make time pass with pause and resume or a relaunch. They check feeding, the fullness and
 * water quality drops, growth, special evolution after 24 hours at 20 or less, death when both
 * values reach 0, and the notifications for each. Times are kept as seconds in strings; At turns
 * them into DateTime ticks so they can be compared with notification fire dates, and Near allows 2
 * seconds for clock movement.
 */
using System;
using UnityEngine;
using Xunit;

// 水槽: えさ、詳細、空腹と汚れ、成長、特殊進化、死と新しいフグ、その通知
public class TankTest : SceneTest
{
	public TankTest()
	{
		FinishTutorial();
		// These two popups are open once the tutorial is over and are closed before each test.
		Run("Manager DestroyWarning", "Manager delLoginBonus");
	}

	static long Saved(string strKey) => Convert.ToInt64(PlayerPrefs.GetString(strKey));
	static DateTime Fire(string strID) => LocalNotificationCenter.Pending[strID].FireDate;
	/// <summary>
	/// Seconds are turned into DateTime ticks, the unit of a notification's FireDate.
	/// </summary>
	static DateTime At(long lSeconds) => new DateTime(lSeconds * TimeSpan.TicksPerSecond);
	// 保存した時刻が lExpected(と lOther の間)から2秒以内
	static void Near(long lExpected, string strKey, long? lOther = null)
	{
		// Without lOther the allowed range is lExpected plus or minus 2; with it, the whole span
		// between the two values, plus 2 on each side.
		long lB = lOther ?? lExpected;
		Assert.InRange(Saved(strKey), Math.Min(lExpected, lB) - 2, Math.Max(lExpected, lB) + 2);
	}

	// 保存した時刻を fHours 時間(と30秒)前にずらす
	static void Ago(string strKey, double fHours) => PlayerPrefs.SetString(strKey, (Now - (long)(fHours * 3600) - 30).ToString());

	// アプリを裏に回して戻す: 時間の経過をゲームが調べ、時計を NTP から取り直す
	static void PassTime() => Run("pause", "resume");

	[Fact]
	public void FeedingFillsTheFishAndCostsThePrice()
	{
		PlayerPrefs.SetInt("Money", 1000);
		PlayerPrefs.SetFloat("Manpuku1", 36f);
		// The edited fullness and money are read by the game when it starts again.
		Relaunch();
		Run("Manager delStartUp", "Manager ctrlPopUpFood 1 3");
		Assert.Equal("window_food3", Sprite("FoodPanel(Clone)/FoodImg"));
		Assert.True(GameObject.Find("FoodPanel(Clone)/Use").GetComponent<BoxCollider>().enabled);
		Run("Manager selectFoodChara", "tap Chara1(Clone)/ImgChara", "wait 0.5");
		Assert.Equal("food3_1", Sprite("Food1(Clone)"));
		// Starting from 36, food 3 leaves the fish at 100.
		Assert.Equal(100f, PlayerPrefs.GetFloat("Manpuku1"));
		// Food 3 costs 200: 1000 - 200 = 800.
		Assert.Equal(800, PlayerPrefs.GetInt("Money"));
		Assert.Equal("800", Label("MoneyTxt"));
		// The next hunger drop is 1800 seconds (0.5 hours) after feeding, and hungry1 fires at
		// that time.
		Near(Now + 1800, "foodTime1");
		Assert.Equal(At(Saved("foodTime1")), Fire("hungry1"));
		// 水質1.6時間ごとに1、満腹度0.5時間ごとに4: 水質が0になる時刻
		Assert.Equal(At(Saved("sDirtyTime") + (long)(3600 * 1.6f * 99)), Fire("dying1"));
		// After 12 seconds the food sprite is gone.
		Run("wait 12");
		Assert.Null(GameObject.Find("Food1(Clone)"));
		Assert.Equal(2, PlayerPrefs.GetInt("GrowID_1"));	// 成長先はチュートリアルのえさで決まったまま
		NoException();
	}

	[Fact]
	public void FullFishRefusesFoodAndShortMoneyTurnsUseOff()
	{
		Run("Manager ctrlPopUpFood 1 5");
		// Use is off for food 5 with the money left after the tutorial.
		Assert.False(GameObject.Find("FoodPanel(Clone)/Use").GetComponent<BoxCollider>().enabled);
		Run("Manager ctrlPopUpFood 0 0", "wait 1");
		Assert.Null(GameObject.Find("FoodPanel(Clone)"));
		PlayerPrefs.SetFloat("Manpuku1", 80f);
		string strFoodTime = PlayerPrefs.GetString("foodTime1");
		// The pending list is cleared so that an empty list afterwards shows the refused feeding
		// scheduled nothing.
		LocalNotificationCenter.Clear();
		Run("Manager ctrlPopUpFood 1 1", "Manager selectFoodChara", "Manager giveFood 1 1");
		Assert.Equal("food_no", Sprite("Chara1(Clone)/ImgChara/CharaMark(Clone)"));
		Assert.Equal("no_food", AudioManager.instance.strLastSE);
		Assert.Null(GameObject.Find("Food1(Clone)"));
		Assert.Equal(80f, PlayerPrefs.GetFloat("Manpuku1"));
		Assert.Equal(strFoodTime, PlayerPrefs.GetString("foodTime1"));
		Assert.Empty(LocalNotificationCenter.Pending);
		NoException();
	}

	// 成長先: えさと背景 > えさだけ > 背景だけ > どちらもなし
	[Theory]
	[InlineData(30, 5, 3, 6, 24)]	// シマフグ: えさ5・背景3
	[InlineData(32, 4, 2, 19, 24)]	// ケショウフグ: えさ4、背景なし
	[InlineData(33, 1, 2, 23, 24)]	// ホシフグ: えさなし、背景2
	[InlineData(31, 3, 1, 8, 6)]	// ハリセンボン: 最後の手
	public void FoodAndBackgroundChooseTheAdult(int iKid, int iFood, int iBg, int iAdult, int iHours)
	{
		PlayerPrefs.SetInt("CharaID_1", iKid);
		// GrowID 0 and no grow end let this feeding choose a new adult.
		PlayerPrefs.SetInt("GrowID_1", 0);
		PlayerPrefs.DeleteKey("growEndTicks_1");
		PlayerPrefs.SetFloat("Manpuku1", 50f);
		PlayerPrefs.SetInt("Money", 1000);
		PlayerPrefs.SetInt("iUseBg", iBg);
		// The wall's expiry is one day ahead, so it counts as active when the adult is chosen.
		PlayerPrefs.SetString("ItemLimit_" + iBg, (Now + 86400).ToString());
		Relaunch();
		Run("Manager delStartUp", "Manager ctrlPopUpFood 1 " + iFood, "Manager selectFoodChara", "Manager giveFood 1 1");
		Assert.Equal(iAdult, PlayerPrefs.GetInt("GrowID_1"));
		// The grow end is now + hours * 3600, e.g. 24 hours gives 86400 seconds.
		Near(Now + 3600 * iHours, "growEndTicks_1");
		Assert.Equal(At(Saved("growEndTicks_1")), Fire("grow1"));
		NoException();
	}

	[Fact]
	public void DetailShowsTheFishAndItsMood()
	{
		PlayerPrefs.SetFloat("Manpuku1", 60f);
		Run("tap Chara1(Clone)/ImgChara");
		Assert.Equal("こフグ（まる）", Label("CharaDetail(Clone)/Kind"));
		Assert.Equal("window_rare1", Sprite("CharaDetail(Clone)/Rare"));
		Assert.Equal(PlayerPrefs.GetString("Name1"), Label("CharaDetail(Clone)/Name"));
		// Fullness 60 out of 100 shows as a 0.6 fill.
		Assert.Equal(0.6f, GameObject.Find("CharaDetail(Clone)/Guage/Guage2").GetComponent<UISprite>().fillAmount, 3);
		Assert.Equal("status_onaka1", Sprite("CharaDetail(Clone)/Onaka"));
		string strAge = Label("CharaDetail(Clone)/Time");
		// Age shows as hh:mm:ss and moves on while the detail window is open.
		Assert.Matches(@"^\d\d:\d\d:\d\d$", strAge);
		Run("wait 2");
		Assert.NotEqual(strAge, Label("CharaDetail(Clone)/Time"));
		Run("Manager tapCharaDetail");
		string strMark = Sprite("CharaImgKid/CharaDetailMark(Clone)");
		Assert.Contains(strMark, new[] { "chara_hunrgy", "chara_sleep", "chara_happy", "chara_doki", "chara_gas" });
		// The sound effect played has the same name as the mood sprite that was drawn.
		Assert.Equal(strMark, AudioManager.instance.strLastSE);
		Run("wait 2.5");
		Assert.Null(GameObject.Find("CharaDetailMark(Clone)"));
		Run("Manager ctrlPopUpCharaDetail 0 0", "wait 0.5");
		Assert.Null(GameObject.Find("CharaDetail(Clone)"));
		NoException();
	}

	[Fact]
	public void DirtAndHungerGrowAndCleaningRenewsNotifications()
	{
		Ago("sDirtyTime", 5);
		Ago("foodTime1", 3);
		PassTime();
		Assert.Equal(97, PlayerPrefs.GetInt("iQuality"));	// 5時間 / 1.6 = 3
		Assert.Equal(76f, PlayerPrefs.GetFloat("Manpuku1"));	// 3時間 / 0.5 = 6回 x 4
		Assert.Equal("97", Label("QualityTxt"));
		Assert.Equal(3f / 110, GameObject.Find("Dirty(Clone)").GetComponent<UISprite>().alpha, 3);
		LocalNotificationCenter.Clear();
		long lBefore = Now;
		Run("Manager cleaning");
		Assert.Equal(100, PlayerPrefs.GetInt("iQuality"));
		Assert.NotNull(GameObject.Find("White(Clone)"));
		Assert.Null(GameObject.Find("Dirty(Clone)"));
		// Cleaning happens somewhere between lBefore and Now, so dirt time may be 5760 seconds
		// (1.6 hours) after either one.
		Near(lBefore + 5760, "sDirtyTime", Now + 5760);	// 1.6 時間後
		Assert.Equal(At(Saved("sDirtyTime")), Fire("dirty"));
		// The fish dies when quality runs out: 99 further steps of 1.6 hours after the next dirt
		// time.
		Assert.Equal(At(Saved("sDirtyTime") + (long)(3600 * 1.6f * 99)), Fire("dying1"));
		Run("wait 1.5");
		Assert.Equal("window_crean", Sprite("Warning(Clone)/Img"));
		Run("Manager DestroyWarning");
		LocalNotificationCenter.Clear();
		Run("Manager cleaning", "wait 1.5");	// 100 のままなら何もしない
		Assert.Null(GameObject.Find("Warning(Clone)"));
		Assert.Empty(LocalNotificationCenter.Pending);
		NoException();
	}

	// 満腹度と水質の減り方、20 以下で進化の時計が動き出す
	[Theory]
	[InlineData(100f, 0.2, 96f, false, 100, 0.2, 99, false)]	// 最低 0.5 時間、1.6 時間ぶん減る
	[InlineData(24f, 1.75, 16f, true, 21, 5.0, 18, true)]	// 時間は切り捨て: 1時間で2回
	[InlineData(28f, 0.2, 24f, false, 22, 1.6, 21, false)]	// 20 を超えていれば時計は動かない
	public void HoursLowerFullnessAndQuality(float fFull, double fFoodHours, float fFullAfter, bool bHungerClock,
		int iQuality, double fDirtHours, int iQualityAfter, bool bDirtClock)
	{
		PlayerPrefs.SetFloat("Manpuku1", fFull);
		PlayerPrefs.SetInt("iQuality", iQuality);
		Ago("foodTime1", fFoodHours);
		Ago("sDirtyTime", fDirtHours);
		long lNow = Now;	// 戻った時の NTP の取り直しより前の時計で調べる
		PassTime();
		Assert.Equal(fFullAfter, PlayerPrefs.GetFloat("Manpuku1"));
		Assert.Equal(iQualityAfter, PlayerPrefs.GetInt("iQuality"));
		Assert.Equal(bHungerClock, PlayerPrefs.HasKey("DecreaseEvoTime1"));
		Assert.Equal(bDirtClock, PlayerPrefs.HasKey("DirtyEvoTime"));
		// Each clock is set 24 hours (86400 seconds) after the check.
		if (bHungerClock) Near(lNow + 86400, "DecreaseEvoTime1");
		if (bDirtClock) Near(lNow + 86400, "DirtyEvoTime");
		// The check also moves the next hunger time to 1800 seconds later.
		Near(lNow + 1800, "foodTime1");
		NoException();
	}

	[Fact]
	public void GrowthEndTurnsTheKidIntoItsAdult()
	{
		// The tutorial leaves a grow notification pending.
		Assert.True(LocalNotificationCenter.Pending.ContainsKey("grow1"));
		// The grow end is now 30 seconds past.
		Ago("growEndTicks_1", 0);
		PassTime();
		Assert.Equal("charaKid_01_1", Sprite("LvUpEvoChara(Clone)/ImgChara"));
		Run("wait 7");
		Assert.Equal("クサフグ", Label("LvUpResult(Clone)/Mongon"));
		// The kid becomes character 2, and its grow end and grow notification are removed.
		Assert.Equal(2, PlayerPrefs.GetInt("CharaID_1"));
		Assert.Equal(1, PlayerPrefs.GetInt("growingFlg_1"));
		Assert.False(PlayerPrefs.HasKey("growEndTicks_1"));
		Assert.False(LocalNotificationCenter.Pending.ContainsKey("grow1"));
		Run("Manager finishLvUp", "wait 1");
		Assert.Null(GameObject.Find("LvUpResult(Clone)"));
		Assert.Equal("chara_02_1", Sprite("Panel2/CharaGrow1(Clone)/ImgChara"));
		NoException();
	}

	// 20 以下が24時間続くと特殊進化: 汚れで 26/27、空腹で 28/29(その間に減り続けても時計は止まらない)
	[Theory]
	[InlineData("DirtyEvoTime", "sDirtyTime", 26)]
	[InlineData("DecreaseEvoTime1", "foodTime1", 28)]
	public void LongDirtOrHungerEvolvesTheKid(string strClock, string strDecrease, int iFirstID)
	{
		// Both values start just above 20: one quality drop of 1 gives 20, one fullness drop of 4
		// gives 20.
		PlayerPrefs.SetInt("iQuality", 21);
		PlayerPrefs.SetFloat("Manpuku1", 24f);
		// Only the key under test is aged, so only its clock starts.
		Ago(strDecrease, 0.2);
		PassTime();
		Assert.True(PlayerPrefs.HasKey(strClock));
		Ago(strClock, 0);
		// The clock has run out and the value dropped for one more hour, and the evolution still
		// happens.
		Ago(strDecrease, 1);
		PassTime();
		Assert.Equal("charaKid_01_1", Sprite("LvUpEvoChara(Clone)/ImgChara"));
		Run("wait 7");
		int iID = PlayerPrefs.GetInt("CharaID_1");
		// Dirt gives 26 or 27, hunger gives 28 or 29.
		Assert.InRange(iID, iFirstID, iFirstID + 1);
		// The result text is column 1 of the new character's row.
		Assert.Equal(TextChange.Instance.getCharaDetail(iID - 1, 1), Label("LvUpResult(Clone)/Mongon"));
		Assert.False(PlayerPrefs.HasKey("growEndTicks_1"));
		Assert.False(LocalNotificationCenter.Pending.ContainsKey("grow1"));
		NoException();
	}

	// 2 が空いていても 3 の空腹進化を見落とさない(3 匹は購入で)
	[Fact]
	public void HungerEvolutionLooksPastAnEmptySlot()
	{
		// Purchase 2 raises the limit to 3 fish, so slot 3 can be used.
		CompleteProject.PurchaseM.CompleteForTest(2);
		UnityHost.Step();
		// Slot 3 gets slot 1's name and times, while slot 2 stays empty.
		foreach (string strKey in new[] { "Name", "startTime", "foodTime", "CharaDecreaseTime" }) PlayerPrefs.SetString(strKey + "3", PlayerPrefs.GetString(strKey + "1"));
		PlayerPrefs.SetInt("Chara3Active", 1);
		PlayerPrefs.SetInt("CharaID_3", 31);
		PlayerPrefs.SetFloat("Manpuku3", 50f);
		PlayerPrefs.SetString("DecreaseEvoTime1", (Now + 3600).ToString());	// 1 はまだ
		Ago("DecreaseEvoTime3", 0);
		Relaunch();
		Run("wait 7");
		Assert.InRange(PlayerPrefs.GetInt("CharaID_3"), 28, 29);
		Assert.Equal(TextChange.Instance.getCharaDetail(PlayerPrefs.GetInt("CharaID_3") - 1, 1), Label("LvUpResult(Clone)/Mongon"));
		// Slot 1 keeps its ID because its clock is still an hour away.
		Assert.Equal(30, PlayerPrefs.GetInt("CharaID_1"));
		NoException();
	}

	[Fact]
	public void DeadFishIsReplacedByANamedKid()
	{
		// One drop takes fullness from 4 to 0 and quality from 1 to 0, so both reach 0.
		PlayerPrefs.SetFloat("Manpuku1", 4f);
		PlayerPrefs.SetInt("iQuality", 1);
		Ago("foodTime1", 0.2);
		Ago("sDirtyTime", 0.2);
		PassTime();
		Assert.Equal(0, PlayerPrefs.GetInt("Chara1Active"));
		// After 6 seconds the death music plays and the fish is gone.
		Run("wait 6");
		Assert.Equal("die", AudioManager.instance.strNowBGM);
		Assert.Null(GameObject.Find("Chara1(Clone)"));
		Run("tap WarningDie(Clone)/OK", "wait 1");
		Assert.Equal("水槽にフグが1匹もいないので\n新しいフグをもらいました。", Label("CommonText(Clone)/Text"));
		Run("tap CommonText(Clone)/OK", "wait 1");
		Assert.Equal("window_newfugu1", Sprite("NamePlate(Clone)/Img"));
		Run("Manager generateRandomName");
		string strName = Label("NamePlate(Clone)/Name");
		Run("Manager saveName", "wait 1");
		Assert.Null(GameObject.Find("NamePlate(Clone)"));
		Assert.Equal(strName, PlayerPrefs.GetString("Name1"));
		Assert.Equal(1, PlayerPrefs.GetInt("Chara1Active"));
		// The new kid is character 30.
		Assert.Equal(30, PlayerPrefs.GetInt("CharaID_1"));
		Assert.Equal(0, PlayerPrefs.GetInt("GrowID_1"));	// 前のフグの成長先は引き継がない
		Assert.False(PlayerPrefs.HasKey("growEndTicks_1"));
		Assert.False(LocalNotificationCenter.Pending.ContainsKey("grow1"));
		Assert.NotNull(GameObject.Find("Chara1(Clone)"));
		NoException();
	}

	// 死ぬのは水質と満腹度がどちらも0のときだけ
	[Theory]
	[InlineData(0f, 1, false)]	// 満腹度0で水質が0になって死ぬ(満腹度から死ぬのは上のテスト)
	[InlineData(4f, 5, true)]	// 満腹度0、水質4
	[InlineData(8f, 1, true)]	// 水質0、満腹度4
	public void DeathOnlyWhenBothReachZero(float fFull, int iQuality, bool bAlive)
	{
		PlayerPrefs.SetFloat("Manpuku1", fFull);
		PlayerPrefs.SetInt("iQuality", iQuality);
		Ago("foodTime1", 0.2);
		Ago("sDirtyTime", 0.2);
		PassTime();
		Run("wait 6");
		Assert.Equal(bAlive ? 1 : 0, PlayerPrefs.GetInt("Chara1Active"));
		Assert.Equal(!bAlive, GameObject.Find("WarningDie(Clone)") != null);
		NoException();
	}
}
