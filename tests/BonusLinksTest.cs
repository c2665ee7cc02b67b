/*
 * Drives the main scene through scripted "object method args" and "wait seconds" commands and
 * checks the results in PlayerPrefs, in found GameObjects and in the manager singletons. The areas
 * covered are the bonus fish and its video reward slot, outbound links and ads, touch effects,
 * debug and release builds, delayed buttons, and swimming. Most tests begin with StartSavedGame,
 * so they run on a relaunched save whose tutorial is done and whose start-up popup is closed.
 * Several tests rely on the bonus fish appearing 185 simulated seconds after that point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// 20 ボーナスのフグと動画のごほうび、27 リンク、28 タッチ演出、29 デバッグ、30 シーンの部品
public class BonusLinksTest : SceneTest
{
	/// <summary>
	/// The tutorial must be finished before Relaunch so that the relaunch loads a post-tutorial
	/// save. delStartUp then closes the start-up popup that a later launch shows.
	/// </summary>
	static void StartSavedGame()
	{
		FinishTutorial();
		Relaunch();
		Run("Manager delStartUp");
	}


	[Fact]
	public void BonusFishVideoGrantsTheDrawnRewardThroughTheSlot()
	{
		StartSavedGame();
		var kinds = new HashSet<string>();
		// The reward draw is random, so the loop runs until both reward kinds have been seen,
		// giving up after 30 rounds. kinds collects the type codes from getRewardText.
		for (int iRound = 0; iRound < 30 && kinds.Count < 2; iRound++)
		{
			// After 185 s the bonus fish is present, and the background music has switched to
			// BGM_Add.
			Run("wait 185");
			Assert.True(Game.S_ObjBonusChara.goObj);
			Assert.Equal("BGM_Add", AudioManager.instance.strNowBGM);
			Run("Manager tapBonusChara");
			Assert.NotNull(GameObject.Find("MoviePanel(Clone)"));
			// Both balances are read before the video plays, so the reward can be checked as a
			// difference afterwards.
			int iMoney = PlayerPrefs.GetInt("Money"), iTicket = PlayerPrefs.GetInt("iTicketNum");
			// Seven seconds after showVideoCM, the movie panel is gone and the slot is showing.
			Run("Manager showVideoCM", "wait 7");
			Assert.Null(GameObject.Find("MoviePanel(Clone)"));
			string strSymbol = "slot_" + Game.returnGetID();
			// All three reels must show the sprite named after the drawn reward ID. The slot only
			// displays a result that is already chosen.
			Assert.All(new[] { 1, 2, 3 }, i => Assert.Equal(strSymbol, GameObject.Find("BonusSlot(Clone)/Reel" + i).GetComponent<UISprite>().spriteName));
			// Element 0 is the reward type and element 1 is the amount. For type "1" with amount
			// "3", tickets rise by 3 and money stays the same. For type "2", only Money rises.
			string[] strArrReward = TextChange.Instance.getRewardText(Game.returnGetID());
			int iAmount = int.Parse(strArrReward[1]);
			kinds.Add(strArrReward[0]);
			// One and a half seconds later the slot is gone, and the GiveTicket popup shows the
			// item sprite and an "×amount" label.
			Run("wait 1.5");
			Assert.Null(GameObject.Find("BonusSlot(Clone)"));
			Assert.Equal(strArrReward[0] == "2" ? iMoney + iAmount : iMoney, PlayerPrefs.GetInt("Money"));
			Assert.Equal(strArrReward[0] == "1" ? iTicket + iAmount : iTicket, PlayerPrefs.GetInt("iTicketNum"));
			Assert.Equal(strArrReward[0] == "1" ? "Fish_ticket" : "shop_coin", GameObject.Find("GiveTicket(Clone)/Item").GetComponent<UISprite>().spriteName);
			Assert.Equal("×" + iAmount, Label("GiveTicket(Clone)/Item/Num"));
			// The money label must match the saved value, and the music must be back on BGM1
			// before the popup is closed.
			Assert.Equal(PlayerPrefs.GetInt("Money").ToString(), Label("MoneyTxt"));
			Assert.Equal("BGM1", AudioManager.instance.strNowBGM);
			Run("Manager closePopUpCMComp");
			Assert.Null(GameObject.Find("GiveTicket(Clone)"));
		}
		Assert.Equal(2, kinds.Count);
		// Each of the rounds played a movie, so the component's counter must be at least the two
		// kinds seen.
		Assert.True(GameObject.Find("Manager").GetComponent<AdfurikunMovieRewardUtility>().MoviesPlayed >= 2);
		NoException();
	}

	[Fact]
	public void RewardDrawFollowsTheTableWeights()
	{
		// lotteryReward is private, so it is fetched by reflection and invoked on Game. Its result
		// is used as an index into a seven-slot array, so an ID outside 0–6 would throw.
		MethodInfo miDraw = typeof(GameMng).GetMethod("lotteryReward", BindingFlags.NonPublic | BindingFlags.Instance);
		int[] iArrCount = new int[7];
		for (int i = 0; i < 10000; i++) iArrCount[(int)miDraw.Invoke(Game, null)]++;
		// rewards.csv の重み 30:40:20:8:2、範囲外の ID は出ない
		int[] iArrWeight = { 0, 30, 40, 20, 8, 2, 0 };
		// With 10000 draws, a weight of w out of 100 expects about w*100 hits, with 150 either
		// way. Weight 30 gives the range 2850–3150. Weight 0 gives -150–150, so IDs 0 and 6 may
		// appear at most 150 times.
		for (int iID = 0; iID < 7; iID++) Assert.InRange(iArrCount[iID], iArrWeight[iID] * 100 - 150, iArrWeight[iID] * 100 + 150);
	}

	[Fact]
	public void BonusFishWaitsForTheTutorialAndClosedPopups()
	{
		// チュートリアルの食事の後は数え始めるが、チュートリアル中は来ない
		Run("Manager endOPStory", "wait 1", "Manager execTutorial", "Manager ctrlPopUpFood 1 1", "Manager selectFoodChara", "Manager giveFood 1 1", "wait 200");
		Assert.False(Game.S_ObjBonusChara.goObj);
		// Wiping PlayerPrefs and reloading the scene starts a fresh game, so that FinishTutorial
		// writes a clean finished save before the relaunch.
		PlayerPrefs.DeleteAll();
		UnityHost.LoadScene("MainScene");
		Program.Settle();
		FinishTutorial();
		Relaunch();
		// While the help popup is open, 200 s pass with no fish. Once it is closed, 185 s are
		// enough for the fish to appear.
		Run("Manager delStartUp", "Manager ctrlPopUpHelp First", "wait 200");
		Assert.False(Game.S_ObjBonusChara.goObj);
		Run("Manager destroyHelp", "wait 185");
		Assert.True(Game.S_ObjBonusChara.goObj);
		NoException();
	}

	/// <summary>
	/// Argument "0" closes the panel and leaves the fish; "1" also removes it. In both cases no
	/// movie is counted, money is unchanged and no reward popup opens.
	/// </summary>
	[Theory]
	[InlineData("0", true)]
	[InlineData("1", false)]
	public void ClosingTheMoviePanelGivesNothing(string strArg, bool bFishStays)
	{
		StartSavedGame();
		int iMoney = PlayerPrefs.GetInt("Money");
		// buttonColliderOnOff False turns off the movie panel's collider while the panel still
		// exists, and the next line checks this.
		Run("wait 185", "Manager tapBonusChara", "Manager buttonColliderOnOff False");
		Assert.False(GameObject.Find("MoviePanel(Clone)").GetComponent<BoxCollider>().enabled);
		Run("Manager delMoviePanel " + strArg, "wait 10");
		Assert.Null(GameObject.Find("MoviePanel(Clone)"));
		Assert.Equal(bFishStays, (bool)Game.S_ObjBonusChara.goObj);
		Assert.Equal(0, GameObject.Find("Manager").GetComponent<AdfurikunMovieRewardUtility>().MoviesPlayed);
		Assert.Equal(iMoney, PlayerPrefs.GetInt("Money"));
		Assert.Null(GameObject.Find("GiveTicket(Clone)"));
		NoException();
	}

	[Fact]
	public void LinksOpenTheStoreMailPageAndAds()
	{
		StartSavedGame();
		// callReview goes out as a social connector request. companyApp, upMailer and goWebPage
		// each open one URL, in that order. wallOpen opens no URL and instead counts one ad wall,
		// which is why exactly three URLs are expected.
		Run("Manager callReview", "Manager companyApp", "Manager upMailer", "Manager goWebPage https://example.com/fugu", "Manager wallOpen 1");
		Assert.Equal(new[] { "call_ReviewURL" }, SocialConnectorManager.Instance.Requests);
		Assert.Equal(3, UnityHost.OpenedUrls.Count);
		Assert.StartsWith("https://play.google.com/store/apps/developer", UnityHost.OpenedUrls[0]);
		Assert.StartsWith("mailto:", UnityHost.OpenedUrls[1]);
		Assert.Equal("https://example.com/fugu", UnityHost.OpenedUrls[2]);
		Assert.Equal(1, AdsManager.instance.WallsOpened);
		NoException();
	}

	[Fact]
	public void EveryFourthPopupShowsAnInterstitial()
	{
		StartSavedGame();
		// Interstitials are counted relative to the number at the start, so ads shown during
		// launch do not count.
		int iBefore = AdsManager.instance.Interstitials.Count;
		var counts = new List<int>();
		for (int i = 0; i < 2; i++)
		{
			foreach (string[] strArrPopUp in new[] { new[] { "ctrlMenu 1", "ctrlMenu 0" }, new[] { "ctrlOption 1", "ctrlOption 0" },
				new[] { "ctrlPopUpHelp First", "destroyHelp" }, new[] { "ctrlHint 1", "ctrlHint 0" } })
			{
				Run("Manager " + strArrPopUp[0]);
				// The count is taken right after each popup opens. The expected 0,0,0,1,1,1,1,2
				// means an interstitial comes with the 4th and 8th opening, whatever popup it is.
				counts.Add(AdsManager.instance.Interstitials.Count - iBefore);
				// The half-second wait lets each close finish before the next popup opens.
				Run("Manager " + strArrPopUp[1], "wait 0.5");
			}
		}
		Assert.Equal(new[] { 0, 0, 0, 1, 1, 1, 1, 2 }, counts);
		NoException();
	}

	[Fact]
	public void TouchesMakeUpToSevenBubblesThatGoFiveSecondsAfterTheLast()
	{
		StartSavedGame();
		for (int i = 0; i < 8; i++)
		{
			// Touch i lands at screen position (40i, 30i). The eighth touch, with i = 7, is at
			// (280, 210).
			Input.mousePosition = new Vector3(40 * i, 30 * i, 0);
			Run("Manager touchBg");
		}
		Transform tfPanel = GameObject.Find("Panel1").transform;
		List<GameObject> bubbles = Enumerable.Range(0, tfPanel.childCount).Select(i => tfPanel.GetChild(i).gameObject).Where(go => go.name == "TouchBubble(Clone)").ToList();
		// There are only seven bubbles and seven ripples. The eighth touch adds none; it reuses
		// index 0.
		Assert.Equal(7, bubbles.Count);
		Assert.Equal(7, Enumerable.Range(0, tfPanel.childCount).Count(i => tfPanel.GetChild(i).name == "TouchRipple(Clone)"));
		// 8 回目は最初の泡と波紋をその場所へ移して出し直す
		Vector3 vWorld = Camera.main.ScreenToWorldPoint(new Vector3(280, 210, 0));
		// The positions are compared in world space because the touch was given in screen
		// coordinates and converted through the main camera.
		Assert.Equal(vWorld, Game.goTouchBubble[0].transform.position);
		Assert.Equal(vWorld, Game.goTouchRipple[0].transform.position);
		Assert.True(Game.goTouchBubble[0].GetComponent<ParticleSystem>().isPlaying);
		// The bubbles are still there 4.8 s after the last touch and gone by 5.1 s, so the timer
		// runs from the last touch.
		Run("wait 4.8");
		Assert.NotNull(GameObject.Find("TouchBubble(Clone)"));
		Run("wait 0.3");
		Assert.Null(GameObject.Find("TouchBubble(Clone)"));
		Assert.Null(GameObject.Find("TouchRipple(Clone)"));
		NoException();
	}

	[Fact]
	public void DebugBuildShowsDebugToolsThatChangeTheSave()
	{
		FinishTutorial();
		// Register(true) before Relaunch makes the relaunched scene a debug build.
		MainScene.Register(true);
		Relaunch();
		Run("Manager delStartUp");
		Assert.NotNull(GameObject.Find("DebugOpen"));
		// A debug build shows the DebugOpen button and a number label over each fish.
		Assert.Equal("1", Label("Chara1(Clone)/Number(Clone)"));
		Run("Manager openDebugBtns");
		Assert.True(GameObject.Find("DebugBtns").GetComponent<TweenPosition>().enabled);
		Run("Manager closeDebugBtns");
		Assert.Null(GameObject.Find("DebugBtns"));
		// The values are captured before the debug commands run, so each command's effect can be
		// checked as a difference.
		int iMoney = PlayerPrefs.GetInt("Money"), iTicket = PlayerPrefs.GetInt("iTicketNum"), iQuality = PlayerPrefs.GetInt("iQuality");
		// debugCharaEvoEnd is followed by 2 s before debugExecEvo. The final 10 s let the
		// evolution finish and bring up the LvUpResult popup.
		Run("Manager debugMoney", "Manager debugTicket", "Manager debugSetDirty", "Manager debugEndingBefore", "Manager bebugSetAquarium",
			"Manager debugPurchaseOFF", "Manager debugCharaEvoEnd 1", "wait 2", "Manager debugExecEvo", "wait 10");
		// debugMoney adds 1000, debugTicket adds 1 and debugSetDirty lowers quality by 1. The next
		// lines check the fixed book flags, an aquarium record with six '|' fields and purchase
		// flags cleared to seven zeros.
		Assert.Equal((iMoney + 1000).ToString(), Label("MoneyTxt"));
		Assert.Equal(iTicket + 1, PlayerPrefs.GetInt("iTicketNum"));
		Assert.Equal(iQuality - 1, PlayerPrefs.GetInt("iQuality"));
		Assert.Equal("11110111111111111111111111111", PlayerPrefs.GetString("bBookDataArr"));
		Assert.Equal(6, PlayerPrefs.GetString("AquariumData_0").Split('|').Length);
		Assert.Equal("0000000", PlayerPrefs.GetString("bPurchaseArr"));
		Assert.NotNull(GameObject.Find("LvUpResult(Clone)"));
		// In a debug build, DebugInit deletes the Opening key.
		GameObject.Find("Manager").GetComponent<AppMng>().DebugInit();
		Assert.False(PlayerPrefs.HasKey("Opening"));
		NoException();
	}

	[Fact]
	public void ReleaseBuildHidesDebugToolsAndKeepsTheSave()
	{
		StartSavedGame();
		Assert.Null(GameObject.Find("DebugOpen"));
		Assert.Null(GameObject.Find("Chara1(Clone)/Number(Clone)"));
		// In a release build, Run refuses debug commands with InvalidOperationException instead of
		// calling them.
		Assert.Throws<InvalidOperationException>(() => Run("Manager debugMoney"));
		GameObject.Find("Manager").GetComponent<AppMng>().DebugInit();
		GameObject.Find("Manager").GetComponent<AppMng>().DebugSet();
		// After both DebugInit and DebugSet, the Opening key is still present, so the save is not
		// reset.
		Assert.True(PlayerPrefs.HasKey("Opening"));
		NoException();
	}

	[Fact]
	public void ButtonWaitsThenSendsItsMessageOnce()
	{
		StartSavedGame();
		BtnMng bm = GameObject.Find("Footer/Btns/Help").GetComponent<BtnMng>();
		// ヘルプボタンのプレハブが持つインスペクタの値
		bm.strFuncName = "ctrlPopUpHelp";
		bm.strArrArg = new[] { "First" };
		bm.strSEName = "button";
		bm.bWait = true;
		// With bWait on, tapping twice and waiting 0.3 s plays the button sound but does not open
		// the help yet. It opens after another 0.3 s.
		Run("tap Footer/Btns/Help", "tap Footer/Btns/Help", "wait 0.3");
		Assert.Equal("button", AudioManager.instance.strLastSE);
		Assert.Null(GameObject.Find("Help(Clone)"));
		Run("wait 0.3");
		Assert.NotNull(GameObject.Find("Help(Clone)"));
		NoException();
	}

	[Fact]
	public void FishSwimBetweenRandomPointsInTheTank()
	{
		StartSavedGame();
		GameObject goChara = GameObject.Find("Chara1(Clone)");
		var targets = new HashSet<Vector3>();
		int iAfterBackStroke = 0;
		// The tween's target is sampled once per second for 185 s. Each new target is counted, and
		// it also counts as after a backstroke if BackStrokeAnimation has played by then.
		for (int i = 0; i < 185; i++)
		{
			Run("wait 1");
			if (targets.Add(goChara.GetComponent<TweenPosition>().to) && goChara.GetComponent<Animation>().played.Contains("BackStrokeAnimation")) iAfterBackStroke++;
		}
		// At least ten distinct targets and three after a backstroke must be seen, and every
		// target's x must stay within -250 to 250.
		Assert.True(targets.Count >= 10);
		Assert.True(iAfterBackStroke >= 3);	// 背泳ぎのクリップは終わりのイベントで泳ぎに戻る
		Assert.All(targets, v => Assert.InRange(v.x, -250f, 250f));
		// The bonus fish exists here only because the loop above waited 185 s.
		GameObject goBonus = Game.S_ObjBonusChara.goObj;
		var bonusTargets = new HashSet<Vector3>();
		for (int i = 0; i < 30; i++)
		{
			Run("wait 1");
			bonusTargets.Add(goBonus.GetComponent<TweenPosition>().to);
		}
		Assert.True(bonusTargets.Count >= 3);
		NoException();
	}
}
