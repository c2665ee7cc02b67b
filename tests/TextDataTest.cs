using System.Linq;
using Xunit;

// テキストが MyCSVLoad を通して、コードが引く表になる
public class TextDataTest : SceneTest
{
	[Fact]
	public void CharacterTableHasEveryRowThatGrowingReads()
	{
		string[,] sChara = TextChange.Instance.sLoadCharaDetailText;
		// The first 33 rows: column 0 is the 1-based row number and column 2 lies from 1 to 5.
		for (int r = 0; r < 33; r++)
		{
			Assert.Equal(r + 1, int.Parse(sChara[r, 0]));
			Assert.InRange(int.Parse(sChara[r, 2]), 1, 5);
			if (r < 29) Assert.True(int.Parse(sChara[r, 8]) > 0 && int.Parse(sChara[r, 9]) > 0);	// 大人の成長時間と値段
		}
		// judgeGrowing の最後の頼り: どのキッズにもエサも部屋もない大人がいる
		for (int iKid = 1; iKid <= 4; iKid++)
		{
			// Among the first 25 rows, for each kid 1 to 4 there is a row with that kid in column
			// 3 and columns 4 and 7 empty.
			Assert.Contains(Enumerable.Range(0, 25), r => sChara[r, 3] == iKid.ToString() && sChara[r, 4] == "" && sChara[r, 7] == "");
		}
	}

	// 後の行の列が多くても、最後に改行がなくても読む
	[Fact]
	public void CsvTakesTheWidestLineAndTheLastLine()
	{
		// The second line has three fields and the first two; the table is 3 wide and the last
		// line, with no newline after it, is still read.
		string[,] sText = MyLibrary_CSVLoad.MyCSVLoad.CSVLoad(new UnityEngine.TextAsset("1,a\n2,b,c"));
		Assert.Equal("c", sText[1, 2]);
		Assert.Equal("2", sText[1, 0]);
	}

	[Fact]
	public void HintHelpAndRewardTablesHaveTheRowsTheCodeCounts()
	{
		TextChange.Instance.readHintText();
		for (int k = 0; k < 29; k++)
		{
			// 29 hint rows, each with columns 0 to 8 filled in.
			for (int c = 0; c <= 8; c++) Assert.False(string.IsNullOrEmpty(TextChange.Instance.getHintDetail(k, c)));
		}
		// ctrlPopUpHelp: 行 getHelpRength()-2 が最後のデータ行(スタッフ)
		TextChange.Instance.readHelpText();
		int iHelpRength = TextChange.Instance.getHelpRength();
		// The second-to-last help row is data and the last row has an empty first cell.
		Assert.Equal("5", TextChange.Instance.getHelpDetail(iHelpRength - 2)[0]);
		Assert.Equal("", TextChange.Instance.getHelpDetail(iHelpRength - 1)[0]);
		// lotteryReward: getRewardTextLength()-2 行の重み
		TextChange.Instance.readRewardText();
		// The reward weights are rows 0 to length - 3; each must be positive, and there must be
		// more than one.
		int iRewards = TextChange.Instance.getRewardTextLength() - 2;
		Assert.True(iRewards > 1);
		for (int i = 0; i < iRewards; i++)
		{
			Assert.True(TextChange.Instance.getRewardPer(i) > 0);
			// The reward text row is one after its weight row, and its first field is "1" or "2".
			Assert.Contains(TextChange.Instance.getRewardText(i + 1)[0], new[] { "1", "2" });
		}
	}
}
