/*
 * Checks sending a grown fish to the aquarium, the aquarium record list, the picture book, the
 * completion bonuses, the ending and a data reset. The tests set up save keys, drive the scene
 * through Run steps, and then assert on saved keys, found GameObjects and label texts. GrowFish is
 * the shared set-up: it lets a caller write more save data before the relaunch that evolves slot
 * 1. SendFish and then FinishGoodBye are the steps most tests take next. SetBook and SetBookComp
 * set how full the book is and which completion bonuses were already paid.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// 水族館へ送る・水族館・図鑑・エンディング・データリセット
public class AquariumBookTest : SceneTest
{
	// チュートリアルの後、1 の成長終了時刻を過ぎたことにして（セーブの用意 setup も）起動し直し、進化を見届ける。大人の ID を返す
	static int GrowFish(System.Action<int> setup = null)
	{
		FinishTutorial();
		long lNow = Now;
		// Growth ended 30 before Now, so the relaunched game treats slot 1 as grown and runs its
		// evolution.
		PlayerPrefs.SetString("growEndTicks_1", (lNow - 30).ToString());
		int iGrowID = PlayerPrefs.GetInt("GrowID_1");
		// Runs after GrowID_1 is read and before Relaunch, so what it writes is part of the save
		// that the relaunched game loads.
		setup?.Invoke(iGrowID);
		Relaunch();
		Run("wait 10", "Manager finishLvUp", "Manager delStartUp", "wait 2");
		// Evolution is done: slot 1's CharaID is now the former GrowID.
		Assert.Equal(iGrowID, PlayerPrefs.GetInt("CharaID_1"));
		return iGrowID;
	}

	static void SetBookComp(int iBookComp)
	{
		PlayerPrefs.SetInt("BookComp", iBookComp);
		// Flags BookComp1..n as paid; for example, 2 marks the 10 % and 30 % bonuses as taken, as
		// the theory's cases show.
		for (int i = 1; i <= iBookComp; i++) PlayerPrefs.SetInt("BookComp" + i, 1);
	}

	// 図鑑: iOwned 種を持っている（iGrowID 以外を前から）
	static void SetBook(int iOwned, int iGrowID) =>
		PlayerPrefsX.SetBoolArray("bBookDataArr", Enumerable.Range(1, 29).Select(id => id != iGrowID && iOwned-- > 0).ToArray());

	static void SendFish() => Run("Manager ctrlPopUpCharaDetail 1 1", "Manager goAquarium", "wait 4");

	static void FinishGoodBye() => Run("wait 2", "Manager returnEvoPart", "wait 3");


	/// <summary>
	/// Column 9 of the 0-based detail row iID - 1, parsed as the price that the Money asserts
	/// expect to be added.
	/// </summary>
	static int Price(int iID) => int.Parse(TextChange.Instance.getCharaDetail(iID - 1, 9));

	[Fact]
	public void GrownFishGoesToAquarium()
	{
		int iID = GrowFish();
		string strName = PlayerPrefs.GetString("Name1");
		int iMoney = PlayerPrefs.GetInt("Money");
		SendFish();
		Assert.NotNull(GameObject.Find("Bottle(Clone)"));
		// A record is six '|'-separated fields, with the fish ID first and its name last.
		string[] strArrRec = PlayerPrefs.GetString("AquariumData_0").Split('|');
		Assert.Equal(6, strArrRec.Length);
		Assert.Equal(iID.ToString(), strArrRec[0]);
		Assert.Equal(strName, strArrRec[5]);
		Assert.Equal(iMoney + Price(iID), PlayerPrefs.GetInt("Money"));
		Assert.True(PlayerPrefsX.GetBoolArray("bBookDataArr")[iID - 1]);
		Run("wait 2");
		Assert.Equal(strName, Label("GoodByeResult(Clone)/Detail/Record/Name"));
		Assert.Equal(Price(iID).ToString(), Label("GoodByeResult(Clone)/Detail/Price"));
		Run("Manager returnEvoPart", "wait 3");
		Assert.Null(GameObject.Find("GoodByeResult(Clone)"));
		// 水槽が空なので新しいキッズ
		Assert.True(PlayerPrefs.GetInt("CharaID_1") >= 30);
		Assert.NotNull(GameObject.Find("Chara1(Clone)"));
		NoException();
	}

	[Fact]
	public void KidIsRefused()
	{
		FinishTutorial();
		// Without GrowFish, slot 1 still holds a kid, so the send is refused with the kid warning,
		// the detail closes and no record is written.
		Run("Manager DestroyWarning", "Manager ctrlPopUpCharaDetail 1 1", "Manager goAquarium", "wait 1");
		Assert.Equal("window_kid", GameObject.Find("Warning(Clone)/Img").GetComponent<UISprite>().spriteName);
		Assert.Null(GameObject.Find("CharaDetail(Clone)"));
		Assert.False(PlayerPrefs.HasKey("AquariumData_0"));
		Assert.Equal(1, PlayerPrefs.GetInt("Chara1Active"));
		NoException();
	}

	// 10/30/60/80 % で一度ずつ: チケット・1000・チケット・5000
	[Theory]
	[InlineData(2, 0, 1, 0, 1)]
	[InlineData(8, 1, 0, 1000, 2)]
	[InlineData(17, 2, 1, 0, 3)]
	[InlineData(23, 3, 0, 5000, 4)]
	[InlineData(3, 1, 0, 0, 1)]	// 10 % の分はもらった: 次は 30 % まで何もない
	public void CompletionBonusOncePerStep(int iOwned, int iBookComp, int iTicket, int iMoney, int iBookCompAfter)
	{
		// The sent fish adds one species to iOwned, out of 29. So 3 ≈ 10.3 % pays a ticket, 9 ≈ 31
		// % pays 1000, 18 ≈ 62 % pays a ticket and 24 ≈ 83 % pays 5000. The last case reaches 4 ≈
		// 13.8 % with step 1 already paid, so it gets nothing.
		int iID = GrowFish(id => { SetBook(iOwned, id); SetBookComp(iBookComp); });
		int iMoneyBefore = PlayerPrefs.GetInt("Money"), iTicketBefore = PlayerPrefs.GetInt("iTicketNum");
		SendFish();
		FinishGoodBye();
		Assert.Equal(iTicketBefore + iTicket, PlayerPrefs.GetInt("iTicketNum"));
		Assert.Equal(iMoneyBefore + Price(iID) + iMoney, PlayerPrefs.GetInt("Money"));
		Assert.Equal(iBookCompAfter, PlayerPrefs.GetInt("BookComp"));
		GameObject goImg = GameObject.Find("CompBonus(Clone)/Img");
		// The window shows the new step's image only when BookComp went up; otherwise it must not
		// appear.
		if (iBookCompAfter > iBookComp) Assert.Equal("window_bonus" + iBookCompAfter, goImg.GetComponent<UISprite>().spriteName);
		else Assert.Null(goImg);
		NoException();
	}

	// 水族館がいっぱい（10、30 枠を買えば 30）: 先に記録を一つ消してから送る
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void FullAquariumAsksForDeletionFirst(bool bBought)
	{
		int iID = GrowFish(id => {
			// Ten records, with fish IDs 3 to 12, fill the 10 base slots.
			for (int i = 0; i < 10; i++) PlayerPrefs.SetString("AquariumData_" + i, (i + 3) + "|a|b|c|2026/1/1|rec" + i);
			// Sends the store's purchase callback for item 2 before the relaunch; with 30 slots,
			// the fish is saved at once as AquariumData_10.
			if (bBought) CompleteProject.PurchaseM.CompleteForTest(2);
		});
		SendFish();
		if (bBought)
		{
			Assert.StartsWith(iID + "|", PlayerPrefs.GetString("AquariumData_10"));
			NoException();
			return;
		}
		Assert.Null(GameObject.Find("Bottle(Clone)"));
		Assert.Equal("10", Label("AquariumRecord(Clone)/GetNum"));
		Assert.Equal("/10匹", Label("AquariumRecord(Clone)/AllNum"));
		Assert.Equal(1, PlayerPrefs.GetInt("Chara1Active"));
		// Deleting record 0 shifts the rest down, so rec1 becomes AquariumData_0 and the sent fish
		// takes the freed index 9.
		Run("Manager delOver", "AquariumMain(Clone) delRecordConfirm 0", "AquariumMain(Clone) delRecord 0", "wait 3");
		Assert.Contains("rec0", Label("CommonText(Clone)/Text"));
		Run("tap CommonText(Clone)/OK", "wait 4");
		Assert.NotNull(GameObject.Find("Bottle(Clone)"));
		Assert.EndsWith("rec1", PlayerPrefs.GetString("AquariumData_0"));
		Assert.StartsWith(iID + "|", PlayerPrefs.GetString("AquariumData_9"));
		FinishGoodBye();
		Assert.Null(GameObject.Find("AquariumMain(Clone)"));
		NoException();
	}

	// 7 件 = 3 ページ。最後のページの 1 件を消すと詰めて 2 ページ
	[Fact]
	public void AquariumRecordsPageAndDelete()
	{
		FinishTutorial();
		// Seven records at three per page fill pages of 3, 3 and 1, so two page steps reach rec6
		// alone.
		for (int i = 0; i < 7; i++) PlayerPrefs.SetString("AquariumData_" + i, (i + 3) + "|a|b|c|2026/1/1|rec" + i);
		Relaunch();
		Run("Manager delStartUp", "Manager callBookList", "wait 1", "Manager callAquarium", "wait 2");
		Transform tfAquarium = GameObject.Find("AquariumMain(Clone)").transform;
		Assert.Equal(7, Enumerable.Range(0, tfAquarium.childCount).Count(i => tfAquarium.GetChild(i).name == "CharaGrow(Clone)"));
		// Record index 2 is rec2, whose name the detail shows.
		Run("AquariumMain(Clone) showDetail 1 2");
		Assert.Equal("rec2", Label("AquariumCharaDetail(Clone)/Name"));
		Run("AquariumMain(Clone) showDetail 0 0", "AquariumMain(Clone) callRecordList", "AquariumMain(Clone) changeRecordListPage plus", "AquariumMain(Clone) changeRecordListPage plus");
		Assert.Equal("rec6", Label("AquariumRecord(Clone)/Grid/Record1/Name"));
		Assert.Null(GameObject.Find("AquariumRecord(Clone)/Grid/Record2"));
		// The index is the record's own, not the row's place on the page: rec1 is deleted and rec2
		// moves into AquariumData_1.
		Run("AquariumMain(Clone) delRecordConfirm 1", "AquariumMain(Clone) delRecord 1", "wait 3");
		Assert.Equal("記録を削除しました。\r\nバイバイ\r\nrec1!", Label("CommonText(Clone)/Text"));
		Assert.EndsWith("rec2", PlayerPrefs.GetString("AquariumData_1"));
		Assert.False(PlayerPrefs.HasKey("AquariumData_6"));
		Assert.Equal("6", Label("AquariumRecord(Clone)/GetNum"));
		// 3 ページ目はもうない: 2 ページ目の 3 件、次へは押せない
		Assert.Equal("rec6", Label("AquariumRecord(Clone)/Grid/Record3/Name"));
		Assert.False(GameObject.Find("AquariumRecord(Clone)/Right").GetComponent<BoxCollider>().enabled);
		// 残った 6 匹はまた泳ぐ
		Vector3[] Places() => Enumerable.Range(0, tfAquarium.childCount).Select(i => tfAquarium.GetChild(i)).Where(tf => tf.name == "CharaGrow(Clone)").Select(tf => tf.localPosition).ToArray();
		Vector3[] v3ArrBefore = Places();
		Run("wait 5");
		Assert.Equal(6, v3ArrBefore.Length);
		// Each of the six x positions must change over the 5 s wait, so any fish left standing
		// still fails the test.
		Assert.All(v3ArrBefore.Zip(Places()), p => Assert.NotEqual(p.First.x, p.Second.x));
		Run("tap CommonText(Clone)/OK", "Manager destroyAquarium", "wait 1");
		Assert.Null(GameObject.Find("CommonText(Clone)"));
		Assert.Null(GameObject.Find("AquariumMain(Clone)"));
		Assert.NotNull(GameObject.Find("BookList(Clone)"));
		NoException();
	}

	[Fact]
	public void EmptyAquariumSaysNoneYet()
	{
		FinishTutorial();
		Run("Manager DestroyWarning", "Manager delLoginBonus", "Manager callBookList", "wait 1", "Manager callAquarium", "wait 2");
		Assert.StartsWith("水族館に送ったフグはまだいません。", Label("CommonText(Clone)/Text"));
		NoException();
	}

	// 6 種ずつ、持っている種は名前、ほかは ???。詳細の前後は持っている種へ飛ぶ
	[Fact]
	public void PictureBookPagesAndDetail()
	{
		FinishTutorial();
		// Species 2, 5, 7 and 13 are owned: 4 of 29 ≈ 13.8 %, shown as 14 %.
		PlayerPrefsX.SetBoolArray("bBookDataArr", Enumerable.Range(1, 29).Select(id => id == 2 || id == 5 || id == 7 || id == 13).ToArray());
		Relaunch();
		Run("Manager delStartUp", "Manager callBookList", "wait 1");
		Assert.Equal("4", Label("BookList(Clone)/Title/CompNum"));
		Assert.Equal("コンプリート率:14％", Label("BookList(Clone)/CompletePer/Text"));
		Assert.Equal("No.01\r\n???", Label("BookList(Clone)/CharaGrid/CharaGrid1/Chara1/Name"));
		Assert.Equal("No.02\r\n" + TextChange.Instance.getCharaDetail(1, 1), Label("BookList(Clone)/CharaGrid/CharaGrid1/Chara2/Name"));
		Run("BookList(Clone) changeListPage plus");
		// Six species per page, so page 2 starts at No.07.
		Assert.StartsWith("No.07", Label("BookList(Clone)/CharaGrid/CharaGrid1/Chara1/Name"));
		Run("BookList(Clone) showDetail 1 5");
		GameObject goRight = GameObject.Find("CharaBookDetail(Clone)/Right"), goLeft = GameObject.Find("CharaBookDetail(Clone)/Left");
		// The arrows' strArrArg[1] is the owned species they jump to: from 5, the next is 7 and
		// the previous is 2.
		Assert.Equal(("7", "2"), (goRight.GetComponent<BtnMng>().strArrArg[1], goLeft.GetComponent<BtnMng>().strArrArg[1]));
		Run("BookList(Clone) showDetail 1 7");
		Assert.Equal(("13", "5"), (goRight.GetComponent<BtnMng>().strArrArg[1], goLeft.GetComponent<BtnMng>().strArrArg[1]));
		Run("BookList(Clone) showDetail 1 13");
		// 13 is the last owned species, so the right arrow is off; at 2, the first, the left arrow
		// is off.
		Assert.False(goRight.GetComponent<BoxCollider>().enabled);
		Run("BookList(Clone) showDetail 1 2");
		Assert.True(goRight.GetComponent<BoxCollider>().enabled);
		Assert.False(goLeft.GetComponent<BoxCollider>().enabled);
		Run("BookList(Clone) showDetail 0 2");
		Assert.Null(GameObject.Find("CharaBookDetail(Clone)"));
		Run("Manager destroyBookList");
		Assert.Null(GameObject.Find("BookList(Clone)"));
		NoException();
	}

	// 図鑑を 100 % にしたフグ: さよならの後にエンディングの話、水族館、証明書、水槽へ
	[Fact]
	public void EndingAfterLastBookEntry()
	{
		// 28 others plus the sent fish make 29 of 29, and SetBookComp(4) marks every bonus step as
		// paid.
		GrowFish(id => { SetBook(28, id); SetBookComp(4); });
		SendFish();
		FinishGoodBye();
		Assert.Equal(1, PlayerPrefs.GetInt("endingShow"));
		Run("wait 2");
		Assert.Equal("ED", AudioManager.instance.strNowBGM);
		Assert.Equal("「ねぇねぇ、見て見て！」", Label("OPening(Clone)/Text"));
		// Eighteen text steps 1.5 s apart, then 4 s before OPening(Clone) must be gone.
		for (int i = 0; i < 18; i++) Run("OPening(Clone) nextText", "wait 1.5");
		Run("wait 4");
		Assert.Null(GameObject.Find("OPening(Clone)"));
		Run("Manager setEndingStart", "wait 10");
		Assert.Equal("コンプリート率:100％", Label("AquariumMain(Clone)/CompletePer/Text"));
		Assert.NotNull(GameObject.Find("AquariumMain(Clone)/ConfettiParticle1"));
		Assert.Equal(PlayerPrefs.GetString("clearDate"), Label("AquariumMain(Clone)/Complete2/ClearDate"));
		Run("tap AquariumMain(Clone)/Complete2", "wait 2");
		Assert.Null(GameObject.Find("AquariumMain(Clone)"));
		Assert.NotNull(GameObject.Find("Chara1(Clone)"));
		Assert.False(Game.bEnding);
		NoException();
	}

	[Fact]
	public void EndingShownOnce()
	{
		// With endingShow already 1, the same full-book send goes straight back to the tank.
		GrowFish(id => { SetBook(28, id); SetBookComp(4); PlayerPrefs.SetInt("endingShow", 1); });
		SendFish();
		FinishGoodBye();
		Assert.Null(GameObject.Find("OPening(Clone)"));
		Assert.NotNull(GameObject.Find("Chara1(Clone)"));
		NoException();
	}

	// セーブを消して MainScene を読み直す: 新しいシーンのシングルトンでオープニングから
	[Fact]
	public void DataResetStartsOver()
	{
		FinishTutorial();
		GameMng gcOld = Game;
		Run("Manager resetGameData", "wait 1");
		Assert.NotNull(GameObject.Find("ResetWindow(Clone)/Yes"));
		Run("Manager setPPResetGameData", "wait 3");
		Assert.False(PlayerPrefs.HasKey("isTutorailEnd"));
		Assert.False(PlayerPrefs.HasKey("Name1"));
		// Asserted with == rather than Assert.Null because the reference itself is still held;
		// only UnityEngine.Object's == reports a destroyed object as null.
		Assert.True(gcOld == null);
		GameObject goManager = GameObject.Find("Manager");
		// The reloaded scene's singletons all sit on its new Manager object.
		Assert.Same(Game, GameMng.instance);
		Assert.Same(goManager, TextChange.Instance.gameObject);
		Assert.Same(goManager, AudioManager.instance.gameObject);
		Assert.Equal("OP", AudioManager.instance.strNowBGM);
		Assert.Equal("「ねぇねぇ、何してるの？」", Label("OPening(Clone)/Text"));
		Assert.Null(GameObject.Find("Chara1(Clone)"));
		NoException();
	}
}
