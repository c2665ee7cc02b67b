/*
 * Base class for scene tests: each instance gets its own temp save file, resets the host and the
 * static notification, ads, social and purchase stubs, seeds Unity's random with 1, then loads
 * MainScene on that save before the test body runs. Tests drive the game with text commands
 * through Run, move ahead with FinishTutorial and Relaunch, and read state by finding GameObjects.
 * Parallel runs are turned off because all tests share this static host state. Dispose resets the
 * host again and deletes the save file.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// MainScene を新しいセーブで読み込み、プレイヤーのタップと同じメッセージを送る
public abstract class SceneTest : IDisposable
{
	/// <summary>
	/// The Guid makes the file name unique per test instance, so no test starts on a save left by
	/// another one.
	/// </summary>
	protected readonly string strPrefs = Path.Combine(Path.GetTempPath(), "fugukit-test-" + Guid.NewGuid() + ".json");

	protected SceneTest()
	{
		UnityHost.Reset();
		LocalNotificationCenter.Clear();
		AdsManager.Clear();
		SocialConnectorManager.Clear();
		CompleteProject.PurchaseM.Clear();
		// The path is set after the resets and before LoadScene, so the scene reads this new,
		// empty save.
		UnityHost.SetPrefsPath(strPrefs);
		// A fixed seed makes random draws in the scene repeat the same way on every run.
		UnityEngine.Random.InitState(1);
		MainScene.Register(false);
		UnityHost.LoadScene("MainScene");
		Program.Settle();
	}

	// 例のコマンドを一行ずつ実行し、最後の出力を返す
	protected static string Run(params string[] strArrLine)
	{
		string strOut = "";
		// Only the output of the last line is kept; earlier outputs are dropped, and an empty list
		// returns "".
		foreach (string strLine in strArrLine) strOut = Program.Run(strLine);
		return strOut;
	}

	// オープニングの後からチュートリアルを終えるまで、プレイヤーと同じメッセージで進める
	protected static void FinishTutorial()
	{
		Run("Manager endOPStory", "wait 1", "Manager execTutorial", "Manager ctrlPopUpFood 1 1", "Manager selectFoodChara",
			"Manager giveFood 1 1", "wait 15", "Manager execTutorial", "Manager ctrlPopUpCharaDetail 1 1", "Manager goAquarium",
			"Manager execTutorial", "Manager cleaning", "wait 2", "Manager execTutorial", "Manager execTutorial", "wait 2");
	}

	// アプリを終了して、同じセーブで起動し直す
	protected static void Relaunch()
	{
		UnityHost.ApplicationQuit();
		UnityHost.LoadScene("MainScene");
		Program.Settle();
	}

	protected static string Label(string strPath) => GameObject.Find(strPath).GetComponent<UILabel>().text;
	protected static string Sprite(string strPath) => GameObject.Find(strPath).GetComponent<UISprite>().spriteName;
	// ゲームの時計(NTP)の今、秒
	protected static long Now => GameObject.Find("Manager").GetComponent<NtpTimeManager>().getNowMathTicks();

	protected static GameMng Game => GameObject.Find("Manager").GetComponent<GameMng>();

	/// <summary>
	/// Tests call this last, so an exception logged by the game at any earlier step fails the test.
	/// </summary>
	protected static void NoException() => Assert.Empty(UnityHost.Exceptions);

	public void Dispose()
	{
		UnityHost.Reset();
		// The file is deleted after the reset, once the host is no longer using it.
		File.Delete(strPrefs);
	}
}
