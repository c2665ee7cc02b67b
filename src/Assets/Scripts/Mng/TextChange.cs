/*
 * Loads the game's text tables from CSV files in Resources and serves rows, cells and random picks
 * from them. The character, name and attitude tables load in Awake. Help, hints, rewards and talk
 * load only when their read method is called, and delText drops them again. Awake also publishes
 * this component through the static Instance, so the last one to wake wins.
 */
using UnityEngine;
using MyLibrary_CSVLoad;

//=============================================================================
// テキスト（Resources/Text/*.csv）の読み込みと受け渡し
// MyCSVLoad の表は「ファイルの行数 + 1」行（最後の2行は空）
//=============================================================================
public class TextChange : MonoBehaviour
{
	public static TextChange Instance;

	// キャラ表（行 = ID-1）0 図鑑番号 1 名前 2 レア度 3 育つ前のキッズ 4 エサ 5 説明 6 種類 7 部屋 8 成長時間 9 値段
	[System.NonSerialized] public string[,] sLoadCharaDetailText;

	string[,] sLoadNameText;		// フグの名前（1列）
	string[,] sLoadAttitudeText;	// 性格（3列）
	string[,] sLoadHelpText;		// ヘルプ（見出し行あり）0 ヘルプ番号 1 タイトル 2 本文 3 START
	string[,] sLoadHintText;		// ヒント 0 番号 1 名前 2-8 説明7行
	string[,] sLoadRewardText;		// 動画のごほうび（見出し行あり）0 種類 1 数 2 重み
	string[,] sLoadTalkText;		// オープニング・エンディングの会話（1列）
	int iDetailMaxPage;

	void Awake()
	{
		Instance			= this;
		// The other tables stay null until they are read: getHintDetail before readHintText
		// throws, while getHelpDetailByID reads the help table itself.
		sLoadCharaDetailText	= loadText("characters");
		sLoadNameText		= loadText("names");
		sLoadAttitudeText	= loadText("attitudes");
	}

	string[,] loadText(string strName)
	{
		return MyCSVLoad.CSVLoad(Resources.Load<TextAsset>("Text/" + strName));
	}

	// データ行の数（見出し行なしの表）
	int getDataRows(string[,] sText)
	{
		// Removes the two empty trailing rows, so the valid data rows run from 0 to the result
		// minus 1.
		return sText.GetLength(0) - 2;
	}

	string[] getRow(string[,] sText, int iRow)
	{
		string[] sRow = new string[sText.GetLength(1)];
		for (int i = 0; i < sRow.Length; i++)
		{
			// Empty cells come back as an empty string instead of null.
			sRow[i] = sText[iRow, i] ?? "";
		}
		return sRow;
	}

	//---------------------------------------------------------------- キャラ
	public string getCharaDetail(int iRow, int iCol)
	{
		return sLoadCharaDetailText[iRow, iCol];
	}

	public string getRandomCharaName()
	{
		return sLoadNameText[Random.Range(0, getDataRows(sLoadNameText)), 0];
	}

	// 性格の3語（列ごとに1つ）
	public string[] getRandomAttitude()
	{
		string[] strRes = new string[sLoadAttitudeText.GetLength(1)];
		for (int i = 0; i < strRes.Length; i++)
		{
			// Each column picks its own random row, so the three words need not come from one
			// line.
			strRes[i] = sLoadAttitudeText[Random.Range(0, getDataRows(sLoadAttitudeText)), i];
		}
		return strRes;
	}

	//---------------------------------------------------------------- ヘルプ
	public void readHelpText()
	{
		sLoadHelpText = loadText("help");
	}

	// ファイルの行数（見出し行と最後の空行を含む）
	public int getHelpRength()
	{
		return sLoadHelpText.GetLength(0) - 1;
	}

	public string[] getHelpDetail(int iRow)
	{
		return getRow(sLoadHelpText, iRow);
	}

	// ヘルプ番号のページ（行 = ページ-1）
	public string[,] getHelpDetailByID(int iHelpID)
	{
		if (sLoadHelpText == null)
		{
			readHelpText();
		}
		iDetailMaxPage = 0;
		// The result is as large as the whole table. Only rows 0 to iDetailMaxPage - 1 are filled,
		// and the rest stay null.
		string[,] sPages = new string[getHelpRength(), sLoadHelpText.GetLength(1)];
		for (int i = 1; i < getHelpRength(); i++)
		{
			// Row 0 is the header, so the search starts at 1. The match compares text, so ID 3
			// matches "3" but not "03".
			if (sLoadHelpText[i, 0] == iHelpID.ToString())
			{
				string[] sRow = getRow(sLoadHelpText, i);
				for (int c = 0; c < sRow.Length; c++)
				{
					sPages[iDetailMaxPage, c] = sRow[c];
				}
				iDetailMaxPage++;
			}
		}
		return sPages;
	}

	// 直前に getHelpDetailByID したヘルプのページ数
	public int getDetailMaxPage()
	{
		return iDetailMaxPage;
	}

	//---------------------------------------------------------------- ヒント
	public void readHintText()
	{
		sLoadHintText = loadText("hints");
	}

	public string getHintDetail(int iRow, int iCol)
	{
		return sLoadHintText[iRow, iCol];
	}

	//---------------------------------------------------------------- 動画のごほうび
	public void readRewardText()
	{
		sLoadRewardText = loadText("rewards");
	}

	public int getRewardTextLength()
	{
		return sLoadRewardText.GetLength(0) - 1;
	}

	// ごほうびID（= 行）の 0 種類 1 数 2 重み
	public string[] getRewardText(int iRewardID)
	{
		// There is no header offset here. Because row 0 is the header, reward ID n is row n, and
		// getRewardPer(n - 1) reads its weight.
		return getRow(sLoadRewardText, iRewardID);
	}

	public int getRewardPer(int iIndex)
	{
		// int.Parse throws if the weight cell is empty or not a whole number.
		return int.Parse(sLoadRewardText[iIndex + 1, 2]);
	}

	//---------------------------------------------------------------- 会話
	public void readOpText()
	{
		sLoadTalkText = loadText("opening");
	}

	public void readEndingText()
	{
		// Opening and ending share one table, so reading one replaces the other.
		sLoadTalkText = loadText("ending");
	}

	// 会話の1行目を StoryOp のラベルに出し、次へボタンを押せるようにする
	public void startTalking()
	{
		// Only an active object with the instantiated prefab's clone name is found. Without it,
		// nothing changes.
		GameObject goStory = GameObject.Find("OPening(Clone)");
		if (!goStory)
		{
			return;
		}
		goStory.transform.FindChild("Text").gameObject.GetComponent<UILabel>().text = MyCSVLoad._TextReplacement(sLoadTalkText[0, 0], '@');
		goStory.transform.FindChild("NextBtn").gameObject.GetComponent<BoxCollider>().enabled = true;
	}

	// 読み込んだテキストを手放す（はじめからやり直す前）
	public void delText()
	{
		// The character, name and attitude tables are kept.
		sLoadHelpText	= null;
		sLoadHintText	= null;
		sLoadRewardText	= null;
		sLoadTalkText	= null;
	}
}
