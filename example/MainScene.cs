// The host's part of MainScene: what the Unity scene file holds (objects, tags, inspector values).
using UnityEngine;

public static class MainScene
{
	/// <summary>
	/// Set by Register. Build copies it into AppMng, and Program.Refused lets debug messages
	/// through only while it is true.
	/// </summary>
	public static bool bDebug;

	// MainScene と、コードが自分では付けないプレハブのスクリプトとタグを登録する
	public static void Register(bool debug)
	{
		// Stored before the scene is built, because Build reads it when it fills in AppMng.
		bDebug = debug;
		UnityHost.RegisterPrefab("Opening/OPening", null, typeof(StoryOp));
		UnityHost.RegisterPrefab("Aquarium/AquariumMain", null, typeof(Aquarium));
		UnityHost.RegisterPrefab("Game/Book/BookList", null, typeof(BookList));
		// This is the only prefab here that gets a tag as well as a script.
		UnityHost.RegisterPrefab("Common/Hint", "Hint", typeof(Hint));
		// フグのプレハブ: ImgChara のボタンの引数と、アニメーションクリップの終わりのイベント(絵がないので長さは仮に 1 秒)
		for (int n = 1; n <= 3; n++)
		{
			// Each n gets a new array, shared by both prefabs of that n. For n = 2,
			// Game/Chara/Chara2 and Game/Chara/CharaGrow2 both get the same { "1", "2" } instance.
			string[] strArrArg = { "1", n.ToString() };
			foreach (string strPrefab in new[] { "Game/Chara/Chara", "Game/Chara/CharaGrow" })
				UnityHost.RegisterPrefab(strPrefab + n, go => go.transform.FindChild("ImgChara").GetComponent<BtnMng>().strArrArg = strArrArg);
		}
		// Each clip gets a length of 1 second and the name of the message sent when it ends. That
		// name must match the receiving method exactly as it is spelled here.
		UnityHost.RegisterClip("BackStrokeAnimation", 1f, "endBackStoroke");
		UnityHost.RegisterClip("GoodByeMove", 1f, "goobByeFinish");
		// Build runs when Program loads the scene named MainScene.
		UnityHost.RegisterScene("MainScene", Build);
	}

	/// <summary>
	/// Objects made by Placeholder, and their children, create a missing component when
	/// GetComponent asks for it. This is why the component lookups on Header's children below
	/// return components. SetParent with false keeps the local position and scale as given.
	/// </summary>
	static GameObject Blank(string name, GameObject parent, string tag = null)
	{
		GameObject go = UnityHost.Placeholder(name);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		if (tag != null) go.tag = tag;
		return go;
	}

	public static void Build()
	{
		GameObject goRoot = new GameObject("UI Root");
		goRoot.AddComponent<NGUIUtilScalableUIRoot>();
		// With this scale, a UI height of 1136 units spans 2 world units: 1136 × 2/1136 = 2.
		goRoot.transform.localScale = Vector3.one * (2f / 1136f);	// NGUI の UIRoot が縮める大きさ(画面の高さ 1136)
		GameObject goCamera = new GameObject("Camera");
		goCamera.transform.SetParent(goRoot.transform, false);
		goCamera.tag = "MainCamera";
		goCamera.AddComponent<Camera>();
		// Panel1 to Panel5 sit at indices 0 to 4 and are handed to GameMng's goPanel1 to goPanel5
		// in that order.
		GameObject[] goPanels = new GameObject[5];
		for (int i = 0; i < 5; i++) goPanels[i] = Blank("Panel" + (i + 1), goRoot);
		Blank("WallTop", goRoot).transform.localPosition = new Vector3(0f, 300f, 0f);
		Blank("WallDown", goRoot).transform.localPosition = new Vector3(0f, -250f, 0f);
		Blank("WallRight", goRoot).transform.localPosition = new Vector3(250f, 0f, 0f);
		Blank("WallLeft", goRoot).transform.localPosition = new Vector3(-250f, 0f, 0f);
		Transform tfClearMode = Blank("Header", goRoot, "Header").transform.FindChild("Status/ClearMode");
		tfClearMode.gameObject.SetActive(false);	// クリアモードは買うまで隠れている
		tfClearMode.FindChild("ClearModeBg").GetComponent<BtnMng>().strFuncName = "changeClearMode";	// スイッチのボタン(引数はコードが入れる)
		Blank("Footer", goRoot, "Footer");
		Blank("BtnSNS", goRoot, "BtnSNS");
		GameObject goBubble = Blank("BubbleParticle", goRoot);
		goBubble.AddComponent<ParticleSystem>();
		GameObject goDebugOpen = Blank("DebugOpen", goRoot);
		// GameObject.Find skips inactive objects, so typed commands can't reach DebugOpen,
		// DebugBtns or AllNoneActive until game code activates them.
		goDebugOpen.SetActive(false);
		GameObject goDebugBtns = Blank("DebugBtns", goRoot);
		// The tween is disabled so it does not play until code turns it on.
		goDebugBtns.AddComponent<TweenPosition>().enabled = false;
		goDebugBtns.SetActive(false);
		GameObject goAllNoneActive = Blank("AllNoneActive", goRoot);
		goAllNoneActive.SetActive(false);
		// タッチ演出のテンプレート(非アクティブな入れ物の中)
		GameObject goTemplates = Blank("Templates", goRoot);
		// The children keep activeSelf true but are inactive in the hierarchy, and Program.Show
		// leaves out the whole container.
		goTemplates.SetActive(false);
		GameObject goTouchBubble = Blank("TouchBubble", goTemplates);
		goTouchBubble.AddComponent<ParticleSystem>();
		GameObject goTouchRipple = Blank("TouchRipple", goTemplates);
		goTouchRipple.AddComponent<UISprite>().spriteName = "ripple";
		goTouchRipple.AddComponent<TweenAlpha>();
		goTouchRipple.AddComponent<TweenScale>();

		GameObject goManager = new GameObject("Manager");
		goManager.tag = "Manager";
		// The Manager stays inactive while its components are added and GameMng's fields are
		// filled. As in Unity, no Awake runs before its siblings and fields exist, and activating
		// it at the end wakes them all.
		goManager.SetActive(false);
		goManager.AddComponent<TextChange>();
		goManager.AddComponent<AudioManager>();
		GameMng gcGame = goManager.AddComponent<GameMng>();
		goManager.AddComponent<PPMng>();
		goManager.AddComponent<AppMng>().bDebug = bDebug;
		goManager.AddComponent<SocialMng>();
		goManager.AddComponent<BonusManager>();
		goManager.AddComponent<PushManager>();
		goManager.AddComponent<NtpTimeManager>().strServer = "127.0.0.1";
		goManager.AddComponent<LoginBonusManager>();
		AdfurikunMovieRewardUtility aur = goManager.AddComponent<AdfurikunMovieRewardUtility>();
		aur.completeMessage = "setVideoReward";
		gcGame.aur = aur;
		// These prefixes end in a slash and match the first folder of the prefab paths registered
		// in Register.
		gcGame.strCommonResPath = "Common/";
		gcGame.strOpeningResPath = "Opening/";
		gcGame.strGameResPath = "Game/";
		gcGame.goPanel1 = goPanels[0];
		gcGame.goPanel2 = goPanels[1];
		gcGame.goPanel3 = goPanels[2];
		gcGame.goPanel4 = goPanels[3];
		gcGame.goPanel5 = goPanels[4];
		gcGame.goBubbleParticle = goBubble;
		gcGame.goDebugOpen = goDebugOpen;
		gcGame.goDebugBtns = goDebugBtns;
		gcGame.goAllNoneActive = goAllNoneActive;
		gcGame.goTouchBubbleObj = goTouchBubble;
		gcGame.goTouchRippleObj = goTouchRipple;
		goManager.SetActive(true);
	}
}
