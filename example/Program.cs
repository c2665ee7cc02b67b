// The start: loads MainScene, steps frames and plays the game from typed commands (see README).
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		// This is the default save file. A --prefs followed by a path overrides it, and the index
		// skips past that path so it is not read as another flag. A trailing --prefs with no path
		// is ignored.
		string strPrefs = "fugukit.prefs.json";
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--prefs" && i + 1 < args.Length) strPrefs = args[++i];
		}
		Console.OutputEncoding = Encoding.UTF8;
		UnityHost.SetPrefsPath(strPrefs);
		MainScene.Register(args.Contains("--debug"));
		UnityHost.LoadScene("MainScene");
		// Startup waits for the first NTP reply before any command runs.
		Settle();
		UnityHost.Wait(2f);	// オープニングの最初の台詞まで
		string strLine;
		while ((strLine = Console.ReadLine()) != null)
		{
			strLine = strLine.Trim();
			// Blank lines and lines starting with # are skipped, so command files can hold
			// comments.
			if (strLine == "" || strLine.StartsWith("#")) continue;
			if (strLine == "quit") break;
			// A failing command prints its message, and the loop goes on with the next line.
			try { Console.Write(Run(strLine)); }
			catch (Exception e) { Console.WriteLine("error: " + e.Message); }
		}
		UnityHost.ApplicationQuit();
		Environment.Exit(0);	// NTP の受信スレッドを待たない
		return 0;
	}

	// 一行のコマンドを実行し、表示する文字列を返す
	public static string Run(string strLine)
	{
		// Runs of spaces collapse. Main passes only trimmed, non-empty lines, so word 0 always
		// exists; a missing later word throws, and Main reports it.
		string[] strArrWord = strLine.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (strArrWord[0])
		{
		case "show":
			return Show();
		case "wait":
			// Invariant culture keeps "0.5" meaning half a second whatever the machine's locale.
			UnityHost.Wait(float.Parse(strArrWord[1], System.Globalization.CultureInfo.InvariantCulture));
			return "";
		case "pause":
			UnityHost.ApplicationPause(true);
			// One frame runs so the game handles the pause before the next command.
			UnityHost.Step();
			return "";
		case "resume":
			UnityHost.ApplicationPause(false);
			// Resume waits the way startup does: for the NTP reply, then one more second.
			Settle();
			return "";
		case "tap":
			Find(strArrWord[1]).SendMessage("OnClick");
			break;
		case "type":
			UIInput input = Find(strArrWord[1]).GetComponent<UIInput>();
			input.value = string.Join(" ", strArrWord.Skip(2));
			// UIInput.current stays pointing at this input for handlers that later commands run
			// and that read it.
			UIInput.current = input;
			break;
		default:
			// Any other line has the form "<object> <method> [args]". A method on the Refused list
			// throws before anything is sent.
			if (Refused(strArrWord[1])) throw new InvalidOperationException(strArrWord[1] + " is not sent by a player's tap");
			Send(Find(strArrWord[0]), strArrWord[1], strArrWord.Skip(2).ToArray());
			break;
		}
		// Tap, type and sent messages each run one frame afterwards, so the next command sees
		// their effects.
		UnityHost.Step();
		return "";
	}

	// プレイヤーのタップが送らないメッセージ: ストアの購入通知、ストアを通らない課金アイテム、タップで送るクリアモードのスイッチ、デバッグ版のボタン
	static bool Refused(string strMethod)
	{
		if (strMethod == "getRealMoneyItem" || strMethod == "debugClearMode" || strMethod == "changeClearMode") return true;
		// The first three names are always refused. Names starting with debug, Debug or bebug are
		// refused only when the program was started without --debug.
		return !MainScene.bDebug && new[] { "debug", "Debug", "bebug" }.Any(s => strMethod.StartsWith(s, StringComparison.Ordinal));
	}

	// NTP の答えが届くまで実時間を待ちながらフレームを進め、そのあと 1 秒進める
	public static void Settle()
	{
		NtpTimeManager gcNT = GameObject.Find("Manager").GetComponent<NtpTimeManager>();
		FieldInfo fi = typeof(NtpTimeManager).GetField("threadRunning", BindingFlags.NonPublic | BindingFlags.Instance);
		// Reads the private field threadRunning by reflection and steps a frame every 10 ms while
		// it is true. It gives up after 300 rounds, about 3 seconds of real time.
		for (int i = 0; i < 300 && (bool)fi.GetValue(gcNT); i++)
		{
			System.Threading.Thread.Sleep(10);
			UnityHost.Step();
		}
		UnityHost.Wait(1f);
	}

	static GameObject Find(string strName)
	{
		GameObject go = GameObject.Find(strName);
		// Only active objects are found, so a hidden button can't be tapped.
		if (go == null) throw new ArgumentException("no active object " + strName);
		return go;
	}

	// ボタンが送るのと同じメッセージ: 引数は string[]、受け手が一つの値を取るならその型で
	static void Send(GameObject go, string strMethod, string[] strArrArg)
	{
		// Without arguments, the message carries no value.
		if (strArrArg.Length == 0) { go.SendMessage(strMethod); return; }
		foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
		{
			for (Type t = mb.GetType(); t != null; t = t.BaseType)
			{
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
				{
					ParameterInfo[] pis = mi.GetParameters();
					// Searches each MonoBehaviour and its base classes for a one-parameter method
					// of that name whose parameter is not string[]. The first match decides the
					// type.
					if (mi.Name != strMethod || pis.Length != 1 || pis[0].ParameterType == typeof(string[])) continue;
					// Only the first word is converted and sent; for a receiver taking int, 5
					// arrives as the int 5, and any other words are dropped.
					go.SendMessage(strMethod, Convert.ChangeType(strArrArg[0], pis[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture));
					return;
				}
			}
		}
		// When no such method exists, all the words go as one string[], the way a button sends its
		// arguments.
		go.SendMessage(strMethod, strArrArg);
	}

	// 画面: UI Root の下のアクティブなオブジェクトと、そのラベルの文字とスプライト名、切られたコライダーは (off)
	public static string Show()
	{
		StringBuilder sb = new StringBuilder();
		GameObject goRoot = GameObject.Find("UI Root");
		if (goRoot != null) Show(goRoot.transform, 0, sb);
		return sb.ToString();
	}

	static void Show(Transform tf, int iDepth, StringBuilder sb)
	{
		// An inactive object and everything under it are left out.
		if (!tf.gameObject.activeSelf) return;
		sb.Append(new string(' ', iDepth * 2)).Append(tf.gameObject.name);
		UILabel uil = tf.gameObject.GetComponents<UILabel>().FirstOrDefault();
		// Only the first label and the first sprite count. Newlines are written as \n so each
		// object stays on one line.
		if (uil != null && uil.enabled && !string.IsNullOrEmpty(uil.text)) sb.Append(" \"").Append(uil.text.Replace("\n", "\\n")).Append('"');
		UISprite uis = tf.gameObject.GetComponents<UISprite>().FirstOrDefault();
		if (uis != null && uis.enabled && !string.IsNullOrEmpty(uis.spriteName)) sb.Append(" [").Append(uis.spriteName).Append(']');
		// (off) appears if any BoxCollider on the object is disabled.
		if (tf.gameObject.GetComponents<BoxCollider>().Any(bc => !bc.enabled)) sb.Append(" (off)");
		sb.Append('\n');
		for (int i = 0; i < tf.childCount; i++) Show(tf.GetChild(i), iDepth + 1, sb);
	}
}
