using System;
using System.Text.RegularExpressions;
using System.Linq;
using UnityEngine;



namespace MyLibrary_CSVLoad
{
    /// <summary>
    /// CSV読み込みを行う
    /// </summary>
    public class MyCSVLoad : MonoBehaviour
    {


        /// <summary>
        /// CSV取得処理
        /// </summary>
        /// <returns>csv要素配列</returns>
        public static string[,] CSVLoad(TextAsset CsvText,bool DebugFlg = false)
        {
            //返り値取得
            string[,] rtnSplitCsvGrid = SplitCsvGrid(CsvText.text);

            return rtnSplitCsvGrid;
        }


        /// <summary>
        /// テキスト分解
        /// </summary>
        /// <returns>The csv grid.</returns>
        /// <param name="csvText">Csv text.</param>
        private static string[,] SplitCsvGrid(string csvText)
        {
            // The text is split on '\n' only, so a CRLF line keeps its '\r'. The field regex
            // excludes '\r', so it never reaches a cell.
            string[] lines = csvText.Split("\n"[0]);

            // 要素数を取得する
            int cols = 0;
            for (var i = 0; i < lines.Length; i++)
            {
                string[] row = SplitCsvLine(lines[i]);

                // cols is the widest row. Shorter rows leave their trailing cells null.
                cols = Mathf.Max(cols, row.Length);
            }

            //１つ大きな配列、宣言時に要素0が実装されている
            //デバッグエラー蒸している場合は行要素に-1の状態で実装される
            string[,] outText = new string[lines.Length + 1, cols];

            //データの書き込み
            for (var l = 0; l < lines.Length; l++)
            {
                // Each line is parsed twice, once to size the grid and once here to fill it.
                string[] row = SplitCsvLine(lines[l]);


                //read row data
                for (var c = 0; c < row.Length; c++)
                {
                    // Quotes around a quoted field are already removed by the regex, and doubled
                    // quotes inside it become single ones.
                    outText[l, c] = row[c];
                    //----------------------------
                    // テキスト整形-------------------
                    outText[l, c] = outText[l, c].Replace("\"\"", "\"");//ダブルコーテーションは許可しない。
                }
            }

            return outText;
        }


        //==========================================================================

        /// <summary>
        /// CSV文字列列置換（変換パラメータを変更可能）("@"→"\n")
        /// </summary>
        /// <returns>The replacement.</returns>
        /// <param name="stText">St text.</param>
        /// <param name="TargetText">Target text.</param>
        public static string _TextReplacement(string stText, char TargetText = '@')
        {
            string rtnText = string.Empty;

            // Returns an empty string for empty input. Otherwise, for example, "a@b" becomes
            // "a\nb".
            if (string.Empty != stText)
            {
                rtnText = stText.Replace(TargetText, '\n');
            }

            return rtnText;

        }



        /// <summary>
        /// テキスト分解処理
        /// </summary>
        /// <returns>The CSV line.</returns>
        /// <param name="line">Line.</param>
        private static string[] SplitCsvLine(string line)
        {
            // ExplicitCapture stops the unnamed groups from capturing, so Groups[1] is the named
            // group x: an empty field, the inside of a quoted field, or a plain run of text
            // without commas.
            return (from Match m in Regex.Matches(line,
                @"(((?<x>(?=[,\r\n]+))|""(?<x>([^""]|"""")+)""|(?<x>[^,\r\n]+)),?)",//正規表現
                    RegexOptions.ExplicitCapture)
                    select m.Groups[1].Value).ToArray();
        }//end-SplitCsvLine


    }







}
