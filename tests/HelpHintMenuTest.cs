/*
 * Covers help pages, the hint list, the daily login bonus, sound switches in the menu, option and
 * setting popups, and the share ticket. The constructor finishes the tutorial before every test,
 * so each test launches into a finished save where the login bonus popup is open. Most tests
 * therefore close that popup with delLoginBonus first. Text and Collider throw if their path is
 * missing, while Active returns false instead. NextDay moves a saved date back one day and
 * relaunches, so the launch counts as the next day.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

// 16 ヘルプ、17 ヒント、18 ログインボーナス、19 メニュー・オプション・設定、21 SNS シェア
public class HelpHintMenuTest : SceneTest
{
	/// <summary>
	/// FinishTutorial runs in the constructor, so it applies to every test in the class.
	/// </summary>
	public HelpHintMenuTest()
	{
		FinishTutorial();
	}

	static string Text(string strPath) => GameObject.Find(strPath).GetComponent<UILabel>().text;
	static bool Active(string strPath) => GameObject.Find(strPath) != null;
	static bool Collider(string strPath) => GameObject.Find(strPath).GetComponent<BoxCollider>().enabled;
	/// <summary>
	/// Reads the login bonus hint flags, where the array index is the hint number. Owned()[7] means
	/// hint 7 is owned.
	/// </summary>
	static bool[] Owned() => PlayerPrefsX.GetBoolArray("bLoginBonusArr");

	// 保存した日付(yyyyMMdd)を一日前にして起動し直す: 次の日の起動
	static void NextDay(string strKey)
	{
		// The saved value must be a yyyyMMdd string. ParseExact throws on anything else, including
		// an empty string. Moving it back one day makes the relaunch look like the following day.
		DateTime dt = DateTime.ParseExact(PlayerPrefs.GetString(strKey), "yyyyMMdd", CultureInfo.InvariantCulture);
		PlayerPrefs.SetString(strKey, dt.AddDays(-1).ToString("yyyyMMdd"));
		Relaunch();
	}

	// ヒント一覧のマス(1-6)
	static string Slot(int iSlot) => "Hint(Clone)/Grid/HintGrid" + (iSlot + 1) / 2 + "/Hint" + iSlot;

	[Fact]
	public void HelpShowsItemsDetailPagesAndStaff()
	{
		// The help list shows labelled items. Item 4's button carries the arguments "First" and
		// "4", which is how a list button opens its detail.
		Run("Manager delLoginBonus", "Manager ctrlPopUpHelp First");
		Assert.Equal("あそびかた", Text("Help(Clone)/BtnGrid/Help1/Text"));
		Assert.Equal("スタッフ", Text("Help(Clone)/BtnGrid/Help5/Text"));
		Assert.Equal(new[] { "First", "4" }, GameObject.Find("Help(Clone)/BtnGrid/Help4").GetComponent<BtnMng>().strArrArg);

		// showHelpDetail First n opens item n, and plus moves to that item's next page. While a
		// detail is open, the list's close button is hidden.
		Run("Manager showHelpDetail First 1");
		Assert.Equal("あそびかた", Text("HelpDetail(Clone)/HelpTitle"));
		Assert.StartsWith("水槽でフグを育てる", Text("HelpDetail(Clone)/Description"));
		Assert.False(Active("Help(Clone)/Close"));
		Run("Manager showHelpDetail plus 1");
		Assert.StartsWith("フグをタップすると", Text("HelpDetail(Clone)/Description"));
		// Item 5 shows the staff view instead of a page title.
		Run("Manager destroyHelpDetail", "Manager showHelpDetail First 5");
		Assert.True(Active("HelpDetail(Clone)/Staff"));
		Assert.False(Active("HelpDetail(Clone)/HelpTitle"));
		Run("Manager destroyHelpDetail", "Manager destroyHelp");
		Assert.False(Active("Help(Clone)"));
		Assert.False(Active("HelpDetail(Clone)"));
		NoException();
	}

	[Fact]
	public void HelpPagesStopAtTheirLimits()
	{
		// The list has a single page, so plus does nothing and both arrows stay disabled.
		Run("Manager delLoginBonus", "Manager ctrlPopUpHelp First", "Manager ctrlPopUpHelp plus");
		// 一覧は1ページ: 左右とも押せず、先へも進まない
		Assert.False(Collider("Help(Clone)/Left"));
		Assert.False(Collider("Help(Clone)/Right"));
		Assert.Equal("あそびかた", Text("Help(Clone)/BtnGrid/Help1/Text"));

		// minus on the first page does nothing. Two pluses reach item 2's last page, where only
		// the left arrow works.
		Run("Manager showHelpDetail First 2", "Manager showHelpDetail minus 2");
		Assert.False(Collider("HelpDetail(Clone)/Left"));
		Assert.StartsWith("下のエサボタン", Text("HelpDetail(Clone)/Description"));
		Run("Manager showHelpDetail plus 2", "Manager showHelpDetail plus 2");
		Assert.False(Collider("HelpDetail(Clone)/Right"));
		Assert.True(Collider("HelpDetail(Clone)/Left"));
		Assert.StartsWith("はじめにあげたエサ", Text("HelpDetail(Clone)/Description"));
		// Item 3 has a single page, so both arrows are off.
		Run("Manager destroyHelpDetail", "Manager showHelpDetail First 3");
		Assert.False(Collider("HelpDetail(Clone)/Left"));
		Assert.False(Collider("HelpDetail(Clone)/Right"));
		// 詳細を開いたままでは一覧を閉じない
		Run("Manager destroyHelp");
		Assert.True(Active("Help(Clone)"));
		NoException();
	}

	[Fact]
	public void HintDetailClearsNewOnce()
	{
		// A finished save owns exactly one hint, the one from the first login. Its page is (iHint
		// - 1) / 6 and its slot is (iHint - 1) % 6 + 1. Hint 14 gives two plus presses and slot 2.
		int iHint = Array.IndexOf(Owned(), true);
		int iSlot = (iHint - 1) % 6 + 1;
		Run("Manager delLoginBonus", "Manager ctrlHint 1");
		for (int i = 0; i < (iHint - 1) / 6; i++) Run("Hint(Clone) setHintIndex plus");
		string strName = "ヒント" + iHint.ToString("00");
		Assert.StartsWith(strName + "\r\n「", Text(Slot(iSlot) + "/Name"));
		Assert.True(Active(Slot(iSlot) + "/New"));
		// iOther is the next slot, with 6 wrapping to 1. Because only one hint is owned, that slot
		// shows "???" and cannot be tapped.
		int iOther = iSlot % 6 + 1;
		Assert.EndsWith("???", Text(Slot(iOther) + "/Name"));
		Assert.False(Collider(Slot(iOther)));

		// showDetail 1 id opens a hint and showDetail 0 closes it. Opening it hides New and
		// records the hint as seen in bLoginBonusShowArr.
		Run("Hint(Clone) showDetail 1 " + iHint);
		Assert.StartsWith(strName + "「", Text("HintDetail(Clone)/Name"));
		Assert.StartsWith("水族館に送ると", Text("HintDetail(Clone)/Disp7"));
		Assert.False(Active(Slot(iSlot) + "/New"));
		Assert.True(PlayerPrefsX.GetBoolArray("bLoginBonusShowArr")[iHint]);
		Run("Hint(Clone) showDetail 0", "Hint(Clone) showDetail 1 " + iHint, "Hint(Clone) showDetail 0");
		Assert.False(Active("HintDetail(Clone)"));

		// 開き直しても New は出ない
		Run("Manager ctrlHint 0", "Manager ctrlHint 1");
		for (int i = 0; i < (iHint - 1) / 6; i++) Run("Hint(Clone) setHintIndex plus");
		Assert.False(Active(Slot(iSlot) + "/New"));
		Run("Manager ctrlHint 0");
		Assert.False(Active("Hint(Clone)"));
		NoException();
	}

	[Fact]
	public void HintPagesStopAtTheirLimits()
	{
		// minus on the first page does nothing.
		Run("Manager delLoginBonus", "Manager ctrlHint 1", "Hint(Clone) setHintIndex minus");
		Assert.False(Collider("Hint(Clone)/Left"));
		Assert.StartsWith("ヒント01", Text(Slot(1) + "/Name"));
		// Pages start at hints 1, 7, 13, 19 and 25, so four presses reach the last page. The fifth
		// press checks that it stops there.
		for (int i = 0; i < 5; i++) Run("Hint(Clone) setHintIndex plus");
		// 5ページ目(25-29)で止まり、6つ目のマスは隠れる
		Assert.False(Collider("Hint(Clone)/Right"));
		Assert.StartsWith("ヒント25", Text(Slot(1) + "/Name"));
		Assert.StartsWith("ヒント29", Text(Slot(5) + "/Name"));
		Assert.False(Active(Slot(6)));
		NoException();
	}

	[Fact]
	public void HintShopLinkOpensTheHintItem()
	{
		int iHint = Array.IndexOf(Owned(), true);
		Run("Manager delLoginBonus", "Manager ctrlHint 1");
		for (int i = 0; i < (iHint - 1) / 6; i++) Run("Hint(Clone) setHintIndex plus");
		// 詳細を開いている間はショップへ行かない
		Run("Hint(Clone) showDetail 1 " + iHint, "Manager goShopDetail 4 2");
		Assert.False(Active("Shop1(Clone)"));
		Run("Hint(Clone) showDetail 0", "Manager goShopDetail 4 2");
		Assert.False(Active("Hint(Clone)"));
		Assert.Equal("shop_charges5", Sprite("Shop1(Clone)/Item"));
		NoException();
	}

	[Fact]
	public void LoginBonusOncePerDay()
	{
		// The first launch after the tutorial shows day 1, and the bonus is the one owned hint.
		Assert.Equal("1日目", Text("LoginBonus(Clone)/LoginDay"));
		int iFirst = Array.IndexOf(Owned(), true);
		Assert.StartsWith("ヒント" + iFirst.ToString("00") + "\r\n", Text("LoginBonus(Clone)/Name"));
		Assert.Equal(1, PlayerPrefs.GetInt("LoginDayCnt"));
		Run("Manager delLoginBonus");
		Assert.False(Active("LoginBonus(Clone)"));

		// Relaunching on the same day shows no popup and adds no hint.
		Relaunch();
		Assert.False(Active("LoginBonus(Clone)"));
		Assert.Equal(1, Owned().Count(b => b));

		// On the next day the count goes to day 2, the popup and header agree, a second hint is
		// added and the first is kept.
		NextDay("LoginDate");
		Assert.Equal("2日目", Text("LoginBonus(Clone)/LoginDay"));
		Assert.Equal("2日目", Text("Header/Status/QualityBg/LoginDayTxt"));
		Assert.Equal(2, Owned().Count(b => b));
		Assert.True(Owned()[iFirst]);
		NoException();
	}

	[Fact]
	public void LoginBonusGivesAMissingHintAndStopsAfterDay29()
	{
		// 7番と8番だけ持っていない 28日目のセーブ
		bool[] bArr = Enumerable.Repeat(true, 30).ToArray();
		// Hints 7 and 8 are cleared in a full 30-entry array. This leaves 28 owned, with the day
		// count at 28.
		bArr[7] = bArr[8] = false;
		PlayerPrefsX.SetBoolArray("bLoginBonusArr", bArr);
		PlayerPrefs.SetInt("LoginDayCnt", 28);
		NextDay("LoginDate");
		Assert.Equal("29日目", Text("LoginBonus(Clone)/LoginDay"));
		// The missing hint given is one of the two, and which one varies, so it is read back from
		// the flags. The count becomes 28 + 1 = 29.
		int iGot = Owned()[7] ? 7 : 8;
		Assert.StartsWith("ヒント0" + iGot + "\r\n", Text("LoginBonus(Clone)/Name"));
		Assert.Equal(29, Owned().Count(b => b));

		// 30日目: もうボーナスはない
		Run("Manager delLoginBonus");
		// On day 30 no popup opens and no hint is added.
		NextDay("LoginDate");
		Assert.False(Active("LoginBonus(Clone)"));
		Assert.Equal(29, Owned().Count(b => b));
		// 同じ日にもう一度起動しても日数は進まない
		Relaunch();
		Assert.Equal("30日目", Text("Header/Status/QualityBg/LoginDayTxt"));
		NoException();
	}

	[Fact]
	public void MenuOptionAndSettingSwitchSound()
	{
		Run("Manager delLoginBonus", "Manager ctrlMenu 1");
		Assert.True(Active("Menu(Clone)"));
		Run("Manager ctrlMenu 0", "Manager ctrlOption 1");
		Assert.False(Active("Menu(Clone)"));
		Assert.True(Active("Option(Clone)/Sound/Check"));
		// オプションが出ている間はメニューを開かない
		Run("Manager ctrlMenu 1");
		Assert.False(Active("Menu(Clone)"));

		// With an argument, setAudio saves Audio as 0 or 1, stops or restarts the music and sets
		// the check mark. The sound button's next argument flips to "1", so the next tap switches
		// sound back on.
		Run("Manager setAudio 0");
		Assert.Equal(0, PlayerPrefs.GetInt("Audio", 1));
		Assert.Equal("", AudioManager.instance.strNowBGM);
		Assert.False(Active("Option(Clone)/Sound/Check"));
		Assert.Equal("1", GameObject.Find("Option(Clone)/Sound").GetComponent<BtnMng>().strArrArg[0]);
		Run("Manager setAudio 1");
		Assert.Equal(1, PlayerPrefs.GetInt("Audio", 1));
		Assert.NotEqual("", AudioManager.instance.strNowBGM);
		Assert.True(Active("Option(Clone)/Sound/Check"));
		Run("Manager ctrlOption 0");
		Assert.False(Active("Option(Clone)"));

		Run("Manager ctrlPopUpSetting true");
		Assert.Equal("sound_on", Sprite("Setting(Clone)/SettingContents/SoundOnOff"));
		// Without an argument, setAudio toggles the setting. Off shows sound_off, sets the
		// listener volume to 0 and stores a value other than 1; the second call restores sound_on
		// and 1.
		Run("Manager setAudio");
		Assert.Equal("sound_off", Sprite("Setting(Clone)/SettingContents/SoundOnOff"));
		Assert.Equal(0f, AudioListener.volume);
		Assert.NotEqual(1, PlayerPrefs.GetInt("Audio", 1));
		Run("Manager setAudio");
		Assert.Equal("sound_on", Sprite("Setting(Clone)/SettingContents/SoundOnOff"));
		Assert.Equal(1, PlayerPrefs.GetInt("Audio", 1));
		Run("Manager ctrlPopUpSetting false");
		Assert.False(Active("Setting(Clone)"));
		NoException();
	}

	[Fact]
	public void SoundOffSurvivesRestart()
	{
		Run("Manager delLoginBonus", "Manager ctrlOption 1", "Manager setAudio 0", "Manager ctrlOption 0");
		// Audio 0 is saved, so after a relaunch the music stays silent and both popups show sound
		// off.
		Relaunch();
		Assert.Equal("", AudioManager.instance.strNowBGM);
		Run("Manager ctrlOption 1");
		Assert.False(Active("Option(Clone)/Sound/Check"));
		Run("Manager ctrlOption 0", "Manager ctrlPopUpSetting true");
		Assert.Equal("sound_off", Sprite("Setting(Clone)/SettingContents/SoundOnOff"));
		NoException();
	}

	[Fact]
	public void SnsShareGivesATicketOnlyOnTheFirstShareOfADay()
	{
		Run("Manager delLoginBonus", "Manager callTwitterResult");
		// The first share of the day uses a window image other than window_SNS2.
		Assert.NotEqual("window_SNS2", GameObject.Find("SNS(Clone)").transform.Find("Img").GetComponent<UISprite>().spriteName);
		// callTwitterExec sends the default share request, and after 2 s it closes the popup and
		// gives one ticket with the present image. It also hides the badge on the share button.
		Run("Manager callTwitterExec", "wait 2");
		Assert.Equal(new[] { "call_SNS_Default" }, SocialConnectorManager.Instance.Requests);
		Assert.False(Active("SNS(Clone)"));
		Assert.Equal(1, PlayerPrefs.GetInt("iTicketNum"));
		Assert.Equal("window_SNSpresent", Sprite("GiveTicket(Clone)/Img"));
		Assert.False(Active("BtnSNS/Img"));
		Run("Manager closePopUpCMComp");
		Assert.False(Active("GiveTicket(Clone)"));

		// 同じ日の二度目: シェアはできるが、チケットはない
		Run("Manager callTwitterResult");
		// A second share on the same day uses window_SNS2. It is still sent, making two requests,
		// but it gives no ticket.
		Assert.Equal("window_SNS2", Sprite("SNS(Clone)/Img"));
		Run("Manager callTwitterSS", "Manager DestroySNS", "wait 2");
		Assert.Equal(2, SocialConnectorManager.Instance.Requests.Count);
		Assert.Equal(1, PlayerPrefs.GetInt("iTicketNum"));
		Assert.False(Active("GiveTicket(Clone)"));

		// 次の日の最初のシェア
		NextDay("sTweetTime");
		Run("Manager callTwitterSS", "wait 2");
		Assert.Equal(2, PlayerPrefs.GetInt("iTicketNum"));
		Assert.Equal("window_SNSpresent", Sprite("GiveTicket(Clone)/Img"));
		NoException();
	}
}
