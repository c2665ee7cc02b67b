/*
 * Covers first launch and the game clock. The opening story runs into the tutorial, the tutorial
 * steps go in order and refuse out-of-order actions, and a later launch restores the save with
 * time-based changes. The clock is checked against NTP, including the warning when the server
 * fails. Tests that do not call FinishTutorial start on an empty save, where the opening plays at
 * launch.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

public class OpeningTutorialTest : SceneTest
{
	/// <summary>
	/// The component is found again on each use, so the property still works after a relaunch
	/// rebuilds the scene.
	/// </summary>
	static NtpTimeManager Ntp => GameObject.Find("Manager").GetComponent<NtpTimeManager>();

	[Fact]
	public void OpeningStoryStepsToTheGame()
	{
		Assert.Equal("OP", AudioManager.instance.strNowBGM);
		Run("wait 3");
		Assert.Equal("「ねぇねぇ、何してるの？」", Label("OPening(Clone)/Text"));
		// Seventeen nextText taps, 1.3 s apart, reach the last line, and its next button is
		// enabled.
		for (int i = 0; i < 17; i++) Run("OPening(Clone) nextText", "wait 1.3");
		Assert.Equal("おじいさんが帰ってくるのを…", Label("OPening(Clone)/Text"));
		Assert.Equal("3", Sprite("OPening(Clone)/Images/Img1"));
		Assert.True(GameObject.Find("OPening(Clone)/NextBtn").GetComponent<BoxCollider>().enabled);
		// The final tap closes the opening after 4 s and starts the tutorial. It also saves the
		// first fish: CharaID_1 is 30, it has a non-empty name and quality is 70.
		Run("OPening(Clone) nextText", "wait 4");
		Assert.Null(GameObject.Find("OPening(Clone)"));
		Assert.NotNull(GameObject.Find("TutorialPanel(Clone)"));
		Assert.NotNull(GameObject.Find("Chara1(Clone)"));
		Assert.Equal(1, PlayerPrefs.GetInt("Opening"));
		Assert.Equal(30, PlayerPrefs.GetInt("CharaID_1"));
		Assert.NotEqual("", PlayerPrefs.GetString("Name1"));
		Assert.Equal(70, PlayerPrefs.GetInt("iQuality"));
		Assert.Equal("70", Label("QualityTxt"));
		NoException();
	}

	[Fact]
	public void TutorialWalksItsSteps()
	{
		Run("Manager endOPStory", "wait 1", "Manager execTutorial", "Manager ctrlPopUpFood 1 1");
		Assert.Equal("window_food1", Sprite("FoodPanel(Clone)/FoodImg"));
		// Fifteen seconds after feeding, the panel moves to tutorial step 2. Opening the fish
		// detail and going to the aquarium leads to step 3.
		Run("Manager selectFoodChara", "Manager giveFood 1 1", "wait 15");
		Assert.Equal("window_tutorial2", Sprite("TutorialPanel(Clone)/Img"));
		Run("Manager execTutorial");
		Assert.NotNull(GameObject.Find("Chara1(Clone)/Arrow(Clone)"));
		Run("Manager ctrlPopUpCharaDetail 1 1", "Manager goAquarium");
		Assert.Null(GameObject.Find("CharaDetail(Clone)"));
		Assert.Equal("window_tutorial3", Sprite("TutorialPanel(Clone)/Img"));
		// Cleaning raises quality from 70 to 100 and advances to step 4. Step 5 sets
		// isTutorailEnd, and the last execTutorial removes the panel and shows the day-1 login
		// bonus.
		Run("Manager execTutorial", "Manager cleaning", "wait 2");
		Assert.Equal(100, PlayerPrefs.GetInt("iQuality"));
		Assert.Equal("window_tutorial4", Sprite("TutorialPanel(Clone)/Img"));
		Run("Manager execTutorial");
		Assert.Equal("window_tutorial5", Sprite("TutorialPanel(Clone)/Img"));
		Assert.Equal(1, PlayerPrefs.GetInt("isTutorailEnd"));
		Run("Manager execTutorial", "wait 2");
		Assert.Null(GameObject.Find("TutorialPanel(Clone)"));
		Assert.Equal("1日目", Label("LoginBonus(Clone)/LoginDay"));
		NoException();
	}

	[Fact]
	public void TutorialRefusesStepsOutOfOrder()
	{
		// Food slot 2 is refused at the feeding step, and cleaning early leaves quality at 70 with
		// no White effect.
		Run("Manager endOPStory", "wait 1", "Manager execTutorial", "Manager ctrlPopUpFood 1 2");
		Assert.Null(GameObject.Find("FoodPanel(Clone)"));
		Run("Manager cleaning", "wait 2");
		Assert.Equal(70, PlayerPrefs.GetInt("iQuality"));
		Assert.Null(GameObject.Find("White(Clone)"));
		// Even after a correct feeding, step 2 wants the fish detail, so cleaning is still refused
		// and the step stays at 2.
		Run("Manager ctrlPopUpFood 1 1", "Manager selectFoodChara", "Manager giveFood 1 1", "wait 15", "Manager execTutorial", "Manager cleaning", "wait 2");
		Assert.Equal(70, PlayerPrefs.GetInt("iQuality"));
		Assert.Equal(2, GameObject.Find("Manager").GetComponent<PPMng>().iTutorialStep);
		NoException();
	}

	[Fact]
	public void LaterLaunchRestoresTheSave()
	{
		FinishTutorial();
		// This is the current time in whole seconds, since DateTime ticks are 100 ns units.
		long lNow = DateTime.Now.Ticks / 10000000;
		// The dirty time is set 16 h back and the food time 5 h 30 s back. The relaunched save is
		// expected to show quality 90 and fullness 60.
		PlayerPrefs.SetString("sDirtyTime", (lNow - 16 * 3600).ToString());
		PlayerPrefs.SetString("foodTime1", (lNow - 5 * 3600 - 30).ToString());
		string strName = PlayerPrefs.GetString("Name1");
		Relaunch();
		Assert.Null(GameObject.Find("OPening(Clone)"));
		Assert.NotNull(GameObject.Find("StartUp(Clone)"));
		Assert.Equal(strName, Game.S_CharaData[0].Name);
		Assert.NotNull(GameObject.Find("Chara1(Clone)"));
		Assert.Equal("90", Label("QualityTxt"));
		Assert.Equal("0", Label("MoneyTxt"));
		Assert.Equal("1日目", Label("LoginDayTxt"));
		Assert.Equal(60f, PlayerPrefs.GetFloat("Manpuku1"));
		Run("Manager delStartUp", "wait 1");
		Assert.Null(GameObject.Find("StartUp(Clone)"));
		NoException();
	}

	[Fact]
	public void GameTimeIsTheNtpAnswerPlusTheTimeSince()
	{
		// Six hundred simulated seconds put the game clock 590–615 s ahead of the real time.
		Run("Manager endOPStory", "wait 600");
		Assert.InRange((Ntp.Date - DateTime.Now).TotalSeconds, 590, 615);
		// After pause and resume, a short real sleep and one small step bring the clock back to
		// within 5 s of real time.
		Run("pause", "resume");
		Thread.Sleep(300);
		Run("wait 0.1");
		Assert.InRange((Ntp.Date - DateTime.Now).TotalSeconds, -5, 5);
		NoException();
	}

	// 名前が引けない、または答えない(受けるだけで黙っている)サーバー
	[Theory]
	[InlineData("fugukit.invalid")]
	[InlineData("127.0.0.3")]
	public void UnresolvableOrSilentNtpServerShowsTheWarning(string strServer)
	{
		using UdpClient udpSilent = new UdpClient(new IPEndPoint(IPAddress.Parse("127.0.0.3"), 123));
		Run("Manager endOPStory", "wait 1");
		Ntp.strServer = strServer;
		Run("pause", "resume");
		// Polls for up to 50 × 100 ms of real time, stepping the host each time, until the warning
		// popup appears.
		for (int i = 0; i < 50 && GameObject.Find("CommonText(Clone)") == null; i++) { Thread.Sleep(100); UnityHost.Step(); }
		Assert.StartsWith("通信をONにして", Label("CommonText(Clone)/Text"));
		NoException();
	}
}
