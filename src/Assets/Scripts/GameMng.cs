/*
 * Runs the main aquarium screen of a pufferfish-raising game as one part of the partial GameMng
 * class. Awake keeps a single instance and caches sibling managers. Start loads saved state
 * through gcPP and shows either the opening story or the game screen, and endOPStory later joins
 * that same path. The game screen either runs the scripted tutorial, which execTutorial advances
 * one step per call, or runs the elapsed-time checks in startChk (and again on resume in
 * OnApplicationPause). Those checks lower water quality, may kill hungry fish in a dirty tank and
 * lead to giveFish for a replacement, while cleaning restores quality and reschedules local
 * notifications.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using MyLibrary;

public partial class GameMng : GamePropertyMng
{
	/// <summary>
	/// Backing field for the single live manager; Awake fills it once, and any later copy destroys
	/// itself instead.
	/// </summary>
	private static GameMng		GameManagerInstance;

	// ポーズのフラグ
	private bool				bPauseJudge				= false;

	/// <summary>
	/// Set when giveFish hands out a free fish because no fishing tickets are left.
	/// </summary>
	private bool giveFlg = false;
	private string				sFoodNo;
	private string				sCharaNo;

	/// <summary>
	/// Holds the random name from the most recent setInitChara call.
	/// </summary>
	private string tmpCharaName = "";

	private bool					bMinus					= false;

	public static string[,] sTextLvUp;

	private int chkNo = 1;

	private int iGetID = 1;

	private bool				bCompBonusShow			= false;
	
	private bool				bNewFlg					= false;

	#region 残り時間計算
	private DateTime		EndTime						= new DateTime();
	private long			lEndTime					= 0;
	private DateTime		nowtimes					= new DateTime();
	private TimeSpan		timeDiff					= new TimeSpan();
	private long			nowTicks					= 0;
	#endregion
	private GameObject		goTmpBg						= null;

	private	int				iCreateCharaNo				= 0;

	private int				iDetailCharaNo				= 0;
	private bool			bDetailTapFlg				= false;

	private GameObject		goComplete2					= null;

	private GameObject		goSNSCompPopUp = null;

	public static string[,] sText = null;

	public static GameMng instance
	{
		get { return GameManagerInstance; }
	}
	// アタッチ
	void Awake()
	{
		// A second GameMng, for example from reloading a scene that holds one, removes its whole
		// GameObject so only the first instance and its cached components stay active.
		if( GameManagerInstance != null )
		{
			Destroy( this.gameObject );
		}
		else
		{
			GameManagerInstance = this;
			initialiseMng();
		}
	}
	/// <summary>
	/// Caches the managers that sit on the same GameObject, plus the UI root found by name; Start
	/// and every later method use these references, so this must run before Start.
	/// </summary>
	private void initialiseMng()
	{
		gcPP				= GetComponent<PPMng>();
		goUIRoot			= GameObject.Find( "UI Root" );
		gcApp				= GetComponent<AppMng>();
		gcSm				= GetComponent<SocialMng>();
		gcBM				= GetComponent<BonusManager>();
		gcPush				= GetComponent<PushManager>();
		gcNT				= GetComponent<NtpTimeManager>();
	}

	// Manager関連準備
	void Start()
	{
		GamePropertyMng.iScreenNo = 1;
		AdsManager.instance.ctrlShowBanner(1,true);
		// The saved values are loaded in this order before anything reads gcPP.iOpeningState,
		// money or the dirty/hunger mode below.
		gcNGUIScalable = goUIRoot.GetComponent<NGUIUtilScalableUIRoot>( );
		gcPP.getPPOpeningState();
		gcPP.getPPHaveMoney();
		gcPP.getNowEND();
		gcPP.getPPCompCMState();
		// In the long dirty/hunger mode both intervals are doubled once here, so chkDirtyTime
		// divides elapsed hours by the doubled fDtiryTime.
		if( gcPP.isDirtyAndHungerLong() )
		{
			decreaseInterval = decreaseInterval * 2f;
			fDtiryTime = fDtiryTime * 2f;
		}

		goWallTop			= GameObject.Find( "WallTop" );
		goWallDown			= GameObject.Find( "WallDown" );
		goWallRight 		= GameObject.Find( "WallRight" );
		goWallLeft			= GameObject.Find( "WallLeft" );
		if( gcApp.bDebug)
		{
			goDebugOpen.SetActive( true );
		}
		// A finished opening goes straight to the game screen; any other state replays the
		// opening, whose story later calls endOPStory.
		if( gcPP.iOpeningState == (int) PP_KEY.OPENING_STATE.FINISH )
		{
			isStart				= true;
			setGameDisplay();
		}
		else
		{
			setOpeningDisplay();
		}
	}

	// 更新
	void Update()
	{

	}

	private void openDebugBtns()
	{
		goDebugBtns.GetComponent<TweenPosition>().enabled = true;
		goDebugBtns.SetActive( true );
	}
	/// <summary>
	/// Turning the object off and on again makes Unity call OnDisable and OnEnable on its
	/// components, which restarts anything driven by enabling.
	/// </summary>
	public void openEnd()
	{
		goDebugBtns.SetActive( false );
		goDebugBtns.SetActive( true );
	}
	/// <summary>
	/// Resetting the tween to its beginning lets the next openDebugBtns play the slide from the
	/// start position.
	/// </summary>
	private void closeDebugBtns()
	{
		goDebugBtns.GetComponent<TweenPosition>().enabled = false;
		goDebugBtns.GetComponent<TweenPosition>().ResetToBeginning();
		goDebugBtns.SetActive( false );
	}
	/// <summary>
	/// アプリがポーズ、ポーズ解除した際の処理
	/// </summary>
	/// <param name="isPause"></param>
	private void OnApplicationPause( bool isPause )
	{
		DebugLogger.Log("OnApplicationPause !!!! " + isPause);
		// trueがポーズが開始したとき、falseがポーズが終了したとき
		if( isPause )
		{
			// Pausing only records the flag; all time-based work happens when the app resumes.
			bPauseJudge	= true;
		}
		else
		{
			// ポーズの終了
			DebugLogger.Log("isStart ::: " + isStart);
			// Both conditions must hold, so nothing is recomputed during the tutorial or before
			// the game screen has started.
			if(gcPP.isTutorailEnd())
			if(isStart)
			{
				// The order matches startChk: dirt and hunger are applied first, growth is checked
				// only if no fish died, and the two evolution timers only while no evolution is
				// already running.
				chkDirtyTime();
				chkDecreaseTime();
				if(!bDieFlg)
				{
					chkGrow(1);
					if(!bEvoFlg)
					{
						chkDirtyEvoTime();
						if(!bDirtyEvoFlg)
						{
							chkDecreaseEvoTime();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// BGM名を返却
	/// </summary>
	/// <returns>The bgm name.</returns>
	public string getNomarlBGMName()
	{
		// While the bonus character object exists its track replaces the normal one; otherwise the
		// name comes from the background in use, for example background 3 gives "BGM3".
		if( S_ObjBonusChara.goObj )
		{
			return "BGM_Add";
		}
		else
		{
			return "BGM" + gcPP.getUseBg().ToString();
		}
	}

	/// <summary>
	/// BGMをセットする
	/// 
	/// ※ 一度BGMを停止して、開放し、新しいBGMをセットする
	/// </summary>
	/// <param name="strBgmName">String bgm name.</param>
	public void	setBgm( string strBgmName = "", bool loopFlg = true )
	{
		// Everything playing is stopped and destroyed and unused assets are unloaded before the
		// new track is loaded, so only one BGM is ever held.
		AudioManager.instance._Audio_StopALL();
		AudioManager.instance._Audio_DestroyALL();
		Resources.UnloadUnusedAssets();
		AudioManager.instance._BGM_SetData( strBgmName, false, AudioManager.instance.getBGMVol(), loopFlg );
		AudioManager.instance._BGM_Play( strBgmName );
	}

	/// <summary>
	/// SEをセットする
	/// </summary>
	/// <param name="strSEName">String SE name.</param>
	public void setOneShot( string strSEName )
	{
		AudioManager.instance._SE_PlayVolume( strSEName, AudioManager.instance.getSEVol(), false );
	}

	/// <summary>
	/// オープニング表示セット
	/// </summary>
	public void	setOpeningDisplay()
	{
		// Hides the native ad, starts the looping opening music, and hides header and footer;
		// setHeader runs first so both objects are found and cached before they are turned off.
		AdsManager.instance.NendAdNative_View(false);
		AudioManager.instance._BGM_SetData( "OP", false, AudioManager.instance.getBGMVol(), true );
		AudioManager.instance._BGM_Play( "OP" );
		goBubbleParticle.SetActive(false);
		setHeader();
		S_Footer.goObj.SetActive( false );
		S_Header.goObj.SetActive( false );
		goPanel3.SetActive(true);
		goPanel4.SetActive(true);
		goOpening	= MyLibrary.MyMethod.setInstantiate( strOpeningResPath + "OPening" );
		MyLibrary.MyMethod.setParrent( ref goOpening, ref goPanel3, Vector3.one, Vector3.zero, "Under" );
	}

	/// <summary>
	/// オープニングを消す
	/// </summary>
	public void delOpening()
	{
		// The field is nulled so later checks treat the opening as gone.
		Destroy( goOpening );
		goOpening	= null;
	}

	/// <summary>
	/// オープニング表示
	/// </summary>
	/// <param name="strNum">String number.</param>
	public void	setObjOpening( string strNum )
	{
		// Each story part is loaded by number under goPanel5, for example strNum "2" loads the
		// "OP2" prefab.
		goOpening	= MyLibrary.MyMethod.setInstantiate( strOpeningResPath + "OP" + strNum );
		MyLibrary.MyMethod.setParrent( ref goOpening, ref goPanel5, Vector3.one, Vector3.zero, "Under" );
	}

	/// <summary>
	/// オープニングストーリーの終了
	/// </summary>
	public void	endOPStory()
	{
		// Frees opening assets before the game screen is built, then shows the native ad that
		// setOpeningDisplay hid.
		Resources.UnloadUnusedAssets();
		isStart	= true;
		setGameDisplay();
		AdsManager.instance.NendAdNative_View(true);
	}

	/// <summary>
	/// ゲーム画面の表示
	/// </summary>
	public void	setGameDisplay()
	{
		// Saving the opening state first means the next Start skips the opening even if the app
		// closes during this setup.
		gcPP.setPPOpeningState();
		setCharaPosData();
		createBg(1);
		setHeader();
		goBubbleParticle.SetActive(true);
		// During the tutorial the tank starts at quality 70, so setDirty shows the dirt overlay
		// and the first cleaning step has something to clean.
		if( !gcPP.isTutorailEnd() )
		{
			gcPP.setQuality(70);
			setQualityText();
			setDirty();
			// チュートリアルパネルをセット
			goTutoPanel	= MyLibrary.MyMethod.setInstantiate( "Tutorial/TutorialPanel" );
			MyLibrary.MyMethod.setParrent( ref goTutoPanel, ref goPanel4, Vector3.one, Vector3.zero, "Under" );
			uisTutoPanel = goTutoPanel.transform.FindChild("Img").gameObject.GetComponent<UISprite>();
			// チュートリアル矢印
			goTutoArrow	= MyLibrary.MyMethod.setInstantiate( "Tutorial/Arrow" );
			MyLibrary.MyMethod.setParrent( ref goTutoArrow, ref goPanel3, Vector3.one, goTutoArrow.transform.localPosition, "Under" );
			iTween.MoveTo(goTutoArrow,iTween.Hash("x",goTutoArrow.transform.localPosition.x - 15f,"easeType","linear","isLocal" ,true,"time",0.8f,"looptype",iTween.LoopType.pingPong));
			// Both arrays are sized by gcPP.iUserGrowMax and filled with fresh objects; only slot
			// 0 gets a fish, saved in PlayerPrefs as character 1 with ID 30.
			S_CharaData			= new MyLibrary.MyDataType.CharaData[ gcPP.iUserGrowMax ];
			S_ObjChara			= new MyLibrary.MyDataType.ObjCharaType[ gcPP.iUserGrowMax ];
			for( int a=0; a<gcPP.iUserGrowMax; a++ )
			{
				S_CharaData[a]		= new MyLibrary.MyDataType.CharaData();
				S_ObjChara[a]		= new MyLibrary.MyDataType.ObjCharaType();
			}
			// ここでデータセット
			setInitChara( ref S_CharaData[0], 1, false, 30 );
			// キャラ生成
			createChara();
		}
		else
		{
			// Character slots in PlayerPrefs are numbered from 1 while the arrays are indexed from
			// 0, hence a+1.
			bool		bCharaFlg	= false;
			for( int a=0; a<gcPP.iUserGrowMax; a++ )
			{
				if( gcPP.isCharaActive( a+1 ) )
				{
					bCharaFlg = true;
					break;
				}
			}

			AdsManager.instance.NendAdNative_View(true);
			if( bCharaFlg )
			{
				gcBM.setTimeAddFlg( true );
  				setQualityText();
				// The start-up panel is skipped when the fish has died or a dirt evolution is
				// pending.
				if(!bDieFlg && !bDirtyEvoFlg)
				{
					goStartUp = MyLibrary.MyMethod.setInstantiate( strCommonResPath + "StartUp" );
					MyLibrary.MyMethod.setParrent( ref goStartUp, ref goPanel3, Vector3.one, goStartUp.transform.localPosition, "Under" );
				}
			}
			else {
				// An empty tank gets a fish through giveFish after a short delay, unless a death
				// is already being handled.
				if (!bDieFlg) {
					iCreateCharaNo = 1;
					Invoke ("giveFish", 0.1f);
				}
			}
			if(gcPP.getUseBg() != 1)
			{
				// Only a non-default background is passed to chkItemlimit.
				chkItemlimit(gcPP.getUseBg(),2);
			}

			// The time checks are delayed like giveFish so they run after the setup above has
			// finished.
			Invoke( "startChk", 0.1f);
		}
	}

	/// <summary>
	/// Same time checks as on resume from pause, run once when the game screen opens; see
	/// OnApplicationPause for the order.
	/// </summary>
	private void startChk()
	{
		if(gcPP.isTutorailEnd())
		if(isStart)
		{
			chkDirtyTime();
			chkDecreaseTime();
			if(!bDieFlg)
			{
				chkGrow(1);
				if(!bEvoFlg)
				{
					chkDirtyEvoTime();
					if(!bDirtyEvoFlg)
					{
						chkDecreaseEvoTime();
					}
				}
			}
		}
	}

	/// <summary>
	/// スタートアップパネルを消す
	/// </summary>
	public void delStartUp()
	{
		Destroy( goStartUp );
		goStartUp	= null;
	}

	/// <summary>
	/// ゲーム開始時にフグを取得する時のデータセットメソッド
	/// </summary>
	private void	setInitChara( ref MyDataType.CharaData CharaData, int iCharaNo, bool bRandomFlg = true, int chara_id=0 )
	{
		// キャラクターのアクティブ化
		PlayerPrefs.SetInt( "Chara" + iCharaNo.ToString() + "Active", (int)CHECK.ON );
		// 人生のスタート時間をセット
		PlayerPrefs.SetString ("startTime" + iCharaNo.ToString (), gcNT.getNowMathTicks ().ToString ());
		// The start time is kept both in PlayerPrefs and in the in-memory character data, as the
		// same NTP-based value.
		CharaData.startTime = gcNT.getNowMathTicks ().ToString ();
		// Name 設定
		CharaData.Name	= TextChange.Instance.getRandomCharaName();
		tmpCharaName = CharaData.Name;
		PlayerPrefs.SetString( "Name" + iCharaNo.ToString(), CharaData.Name );
		// キャラごとのデータセット
		gcPP.setManpuku( iCharaNo, iInitManpuku );
		gcPP.setCharaDecreaseTime(iCharaNo);
		sCharaNo		= iCharaNo.ToString();
		setDecreaseTime();
		//初期ふぐちゃんの種類をセット
		if( bRandomFlg )
		{
			// Random.Range with int arguments excludes the upper bound, so a random fish gets an
			// ID from 30 to 33.
			CharaData.ID	= UnityEngine.Random.Range( 30, 34 );
		}
		else
		{
			// A non-positive chara_id falls back to ID 30, the same ID the tutorial and giveFish
			// pass in.
			if(chara_id > 0)
			{
				CharaData.ID	= chara_id;
			}
			else
			{
				CharaData.ID	= 30;
			}
		}
		// Every new fish starts in the CHILD growth stage and the prefs are written to disk at
		// once.
		PlayerPrefs.SetInt( "growingFlg_" + iCharaNo.ToString(), (int) PP_KEY.GROW.CHILD );
		PlayerPrefs.SetInt( "CharaID_" + iCharaNo.ToString(), CharaData.ID );
		PlayerPrefs.Save();
	}

	/// <summary>
	/// チュートリアル制御メソッド
	/// </summary>
	private void	execTutorial()
	{
		// The step is increased before the branch, so each call moves the tutorial to the next
		// step and shows it; callers include cleaning, which schedules this after a delay.
		gcPP.iTutorialStep++;
		#region チュートリアルステップ1
		if( gcPP.iTutorialStep == 1 )
		{
			goTutoPanel.SetActive( false );
		}
		#endregion
		#region チュートリアルステップ2
		else if ( gcPP.iTutorialStep == 2 )
		{
			goTutoPanel.SetActive( false );
			goTutoArrow	= MyLibrary.MyMethod.setInstantiate( "Tutorial/Arrow" );
			MyLibrary.MyMethod.setParrent( ref goTutoArrow,
			                              ref S_ObjChara[ 0 ].goObj,
			                              Vector3.one,
			                              new Vector3( 0, 110f, 0 ),
			                              "Under" );
			goTutoArrow.transform.localRotation = Quaternion.Euler(0, 0, 180);
			iTween.MoveTo(goTutoArrow,iTween.Hash("y",goTutoArrow.transform.localPosition.y - 15f,"easeType","linear","isLocal" ,true,"time",0.8f,"looptype",iTween.LoopType.pingPong));
		}
		#endregion
		#region チュートリアルステップ3
		else if ( gcPP.iTutorialStep == 3 )
		{
			// Opens the detail popup for the first fish, the only one the tutorial creates.
			ctrlPopUpCharaDetail( new string[]{ "0", "0" } );
			uisTutoPanel.spriteName	= "window_tutorial3";
			goTutoPanel.SetActive( true );
		}
		#endregion
		#region チュートリアルステップ4
		else if ( gcPP.iTutorialStep == 4 )
		{
			goTutoPanel.SetActive( false );
			goTutoArrow	= MyLibrary.MyMethod.setInstantiate( "Tutorial/Arrow" );
			// Points at a fixed spot on goPanel5, unlike step 2 which points at the fish.
			MyLibrary.MyMethod.setParrent( ref goTutoArrow, ref goPanel5, Vector3.one, new Vector3( -190f, 445f, 0f ), "Under" );
			goTutoArrow.transform.localRotation = Quaternion.Euler(0, 0, 0);
			iTween.MoveTo(goTutoArrow,iTween.Hash("y",goTutoArrow.transform.localPosition.y - 15f,"easeType","linear","isLocal" ,true,"time",0.8f,"looptype",iTween.LoopType.pingPong));
		}
		#endregion
		#region チュートリアルステップ5
		else if ( gcPP.iTutorialStep == 5 )
		{
			// Removes the white flash that cleaning creates; outside the tutorial cleaning
			// destroys it by itself.
			Destroy( goLvUpBeforeWhite );
			goLvUpBeforeWhite = null;
			uisTutoPanel.spriteName	= "window_tutorial4";
			goTutoPanel.SetActive( true );
		}
		#endregion
		#region チュートリアルステップ6
		else if ( gcPP.iTutorialStep == 6 )
		{
			uisTutoPanel.spriteName	= "window_tutorial5";
			goTutoPanel.SetActive( true );
			// チュートリアル終了をセット
			PlayerPrefs.SetInt( "isTutorailEnd", (int)CHECK.ON );
			PlayerPrefs.Save();
		}
		#endregion
		#region チュートリアルステップ7
		else if ( gcPP.iTutorialStep == 7 )
		{
			Destroy( goTutoPanel );
			goTutoPanel = null;
			// After the panel is gone the login bonus check runs, which it does not do during the
			// tutorial.
			gameObject.GetComponent<LoginBonusManager>().chkLoginBonusPlay();
		}
		#endregion
	}

	/// <summary>
	/// 水槽レベルの文字列更新メソッド
	/// </summary>
	public void	setQualityText()
	{
		setHeader();
		S_Header.S_Status.uilQualityText.text = gcPP.getQuality().ToString();
		setDirty();
	}
	
	/// <summary>
	/// おそうじの処理
	/// </summary>
	private void cleaning()
	{
		// Cleaning is ignored before tutorial step 4, while quality is already at its maximum,
		// while food is being eaten or during an evolution.
		if((!gcPP.isTutorailEnd() && gcPP.iTutorialStep < 4) || gcPP.getQuality() >= iQualityMax || foodEating || bEvoFlg)return;

		if( goTutoArrow )
		{
			Destroy( goTutoArrow );
			goTutoArrow = null;
		}

		if (goDirty)
		{
			Destroy (goDirty);
			goDirty = null;
		}

		gcPP.setQuality( iQualityMax );
		// Deleting the dirt evolution deadline lets chkDirtyTime set a new one the next time
		// quality drops to 20 or less.
		PlayerPrefs.DeleteKey( "DirtyEvoTime" );
		setQualityText();
		goLvUpBeforeWhite = MyLibrary.MyMethod.setInstantiate( strCommonResPath + "White" );
		MyLibrary.MyMethod.setParrent( ref goLvUpBeforeWhite, ref goPanel5, Vector3.one, Vector3.zero, "Under" );
		// The white overlay fades to transparent over 0.8 seconds as a flash.
		TweenAlpha.Begin( goLvUpBeforeWhite, 0.8f, 0f );
		// 汚れ時間をセット
		gcPP.setDirtyTime();
		// 水質の時間もセット
		gcPP.setQualityTime();
		// 汚れの通知をキャンセル
		gcPush.cancelLocalPush( "dirty" );
		// Each active fish has its dying notification cancelled and booked again, then the dirt
		// notification is booked, so all reminders count from this cleaning.
		for( int iLoop = 0; iLoop < gcPP.iUserGrowMax; iLoop++ )
		{
			if( gcPP.isCharaActive( iLoop + 1 ) )
			{
				gcPush.cancelLocalPush( "dying" + (iLoop + 1).ToString() );
				// 死亡通知を開始
				gcPush.reserveDyingLocalPush( iLoop + 1 );
			}
		}
		// 通知設定
		gcPush.reserveDirtyLocalPush();
		// In the tutorial the next step runs after the flash and removes the overlay; otherwise it
		// is destroyed after one second and the field is cleared now.
		if(!gcPP.isTutorailEnd())
		{
			Invoke( "execTutorial", 1.2f );
		}
		else
		{
			Destroy( goLvUpBeforeWhite, 1f );
			goLvUpBeforeWhite    = null;
		}
		Invoke( "callCleaningPopUp", 1f );
	}

	/// <summary>
	/// おそうじが完了した時呼ばれる
	/// </summary>
	private void callCleaningPopUp()
	{
		// The cleaning popup comes with an interstitial ad request.
		AdsManager.instance.ctrlShowInters(true,9999f);
		ctrlPopUpWarning();
		uisWarning.spriteName	= "window_crean";
	}

	/// <summary>
	/// Sets the dirty.
	/// </summary>
	private void	setDirty()
	{
		// The overlay is created once and reused; only its alpha follows quality, for example a
		// gap of 55 below iQualityMax gives 55 / 110 = 0.5.
		if( gcPP.getQuality() < iQualityMax )
		{
			if( !goDirty )
			{
				goDirty			= MyLibrary.MyMethod.setInstantiate( strCommonResPath + "Dirty" );
				MyLibrary.MyMethod.setParrent( ref goDirty, ref goPanel2, Vector3.one, Vector3.zero, "Under" );
				uisDirty		= goDirty.GetComponent<UISprite>();
			}
			uisDirty.alpha	= ((float)iQualityMax - (float)gcPP.getQuality()) / 110;
		}
	}

	/// <summary>
	/// Converts the saved dirt timestamp, stored in seconds, to ticks and compares it with NTP time
	/// so the device clock is not used.
	/// </summary>
	private void chkDirtyTime()
	{
		DateTime time = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("sDirtyTime"))*TimeSpan.TicksPerSecond);

		// NTPの時間を取得する
		long	lNTPTime	= gcNT.Date.Ticks;
		DateTime	nowDateTime = DateTime.FromBinary(lNTPTime);

		TimeSpan diffTime = nowDateTime - time;

		Debug.Log("DirtyTime :: " + time);

		// TotalHours is negative for any negative span, so the block only runs when the saved time
		// is not in the future.
		if( diffTime.Seconds >= 0 && diffTime.TotalHours >= 0)
		{
			// 時間チェック
			float max_hours		= (float) diffTime.TotalHours;
			// 空腹が長い人の時間計算
			if( gcPP.isDirtyAndHungerLong() )
			{
				// Elapsed time is raised to a minimum of 3.2 hours, or 1.6 in normal mode, before
				// dividing; for example 0.5 hours with fDtiryTime 1.6 counts as 1.6 / 1.6 = 1
				// step.
				if(max_hours < 3.2f)
				{
					max_hours	= 3.2f;
				}
			}
			else
			{
				if(max_hours < 1.6f)
				{
					max_hours = 1.6f;
				}
			}

			// Whole steps only: each step removes iDtiryNum quality, and the dirt and quality
			// times are reset afterwards so the next check counts from now.
			int max	= Mathf.FloorToInt(max_hours / fDtiryTime);

			gcPP.setQuality( gcPP.getQuality() - ( iDtiryNum * max ) );

			setQualityText ();
			gcPP.setDirtyTime ();
			gcPP.setQualityTime ();
		}

		#region ここにいわし判定を
		// A fish dies only when the tank is at quality 0 or below and its own fullness is also 0
		// or below; several can die in one check.
		if( gcPP.getQuality() <= 0 )
		{
			for( int iLoop = 0; iLoop < gcPP.iUserGrowMax; iLoop++ )
			{
				if( gcPP.getManpuku( iLoop + 1 ) <= 0 &&
				   gcPP.isCharaActive( iLoop + 1 ) )
				{
					bDieFlg = true;
					charaDie( iLoop );
				}
			}
		}
		else if( gcPP.getQuality() <= 20 && !PlayerPrefs.HasKey("DirtyEvoTime"))
		{
			// 汚れ進化時間をセットする！！
			// 秒に変換
			long lNowDateBinary = lNTPTime / TimeSpan.TicksPerSecond;
			// 24時間分を足す
			long lDirtyEvoEndTime = lNowDateBinary + 86400;

			PlayerPrefs.SetString ("DirtyEvoTime", lDirtyEvoEndTime.ToString ());
			PlayerPrefs.Save();
		}
		#endregion
	}

	/// <summary>
	/// index is 0-based; every saved key and notification uses index+1.
	/// </summary>
	private void charaDie( int index )
	{
		gcPP.setCharaActive( index+1, (int) CHECK.OFF );
		// 死んだフグの成長先・時刻と通知を残さない
		gcPP.clearCharaData( index+1 );
		PlayerPrefs.DeleteKey( "growEndTicks_" + (index+1).ToString() );
		gcPush.cancelLocalPush( "hungry" + (index+1).ToString() );
		gcPush.cancelLocalPush( "grow" + (index+1).ToString() );
		// The fade's onFinished calls showDieMessage when the 5-second fade ends; the root is
		// destroyed after 6 seconds so the fade can finish, and goObj is nulled at once so other
		// code sees the slot as empty.
		TweenAlpha.Begin( S_ObjChara[ index ].goObjImgChara, 5f, 0f );
		TweenAlpha	dieAlpha			= S_ObjChara[ index ].goObjImgChara.GetComponent<TweenAlpha>();
		EventDelegate.Set( dieAlpha.onFinished, showDieMessage );
		TweenAlpha.Begin ( S_ObjChara [ index ].goObjImgMouth, 5f, 0f );
		// Movement scripts, tweens and the tap collider are turned off so the fading fish cannot
		// move or be tapped.
		S_ObjChara[ index ].CharaScript.enabled = false;
		S_ObjChara[ index ].twpObj.enabled = false;
		S_ObjChara[ index ].goObj.GetComponent<TweenPosition>().enabled = false;
		S_ObjChara[ index ].twpObjImgChara.enabled = false;
		S_ObjChara[ index ].bcObjImgChara.enabled = false;
		S_ObjChara[ index ].bcObjImgChara.enabled = false;
		Destroy( S_ObjChara[ index ].goObj,6.0f);
		S_ObjChara[ index ].goObj = null;
	}

	private void showDieMessage()
	{
		setBgm( "die", true );
		goWarning	= MyLibrary.MyMethod.setInstantiate( strCommonResPath + "WarningDie" );
		MyLibrary.MyMethod.setParrent( ref goWarning, ref goPanel5, Vector3.one, Vector3.zero, "Under" );
		// The OK button calls giveFish by name through BtnMng, so the player gets a replacement
		// after confirming the death.
		goWarning.transform.FindChild("OK").gameObject.GetComponent<BtnMng>().strFuncName = "giveFish";
		// 水泡のパーティクル終了
		goBubbleParticle.SetActive( false );
	}

	/// <summary>
	/// Also reached through Invoke from setGameDisplay when the tank is empty at start.
	/// </summary>
	private void giveFish()
	{
		if( goWarning )
		{
			Destroy( goWarning );
			goWarning = null;
		}
		// An empty tank with fishing tickets opens the shop and fishing screen; with no tickets a
		// free ID 30 fish is put in slot 1 and its name plate follows the text popup.
		if( gcPP.getGrowNum () <= 0 )
		{
			if(gcPP.getTicketNum() > 0 )
			{
				setBgm( "Shop", true );
				ctrlPopUpShopMain( );
				StartCoroutine("callTsuribori");
				ctrlPopUpCommonText( "水槽にフグが1匹もいないので@新しいフグを釣りましょう。" );
			}
			else
			{
				giveFlg = true;
				iCreateCharaNo = 1;
				setInitChara( ref S_CharaData[0], 1, false, 30 );
				ctrlPopUpCommonText( "水槽にフグが1匹もいないので@新しいフグをもらいました。" );
				goCommonText.transform.FindChild("OK").gameObject.GetComponent<BtnMng>().strFuncName = "showNewCharaPlate";
				createChara();
			}
		} 
		// If the shop opened above, its BGM is kept; otherwise the normal track replaces the die
		// music.
		if( goShopMain == null )	// つりぼりを開いたならショップのBGMのまま
		{
			setBgm( getNomarlBGMName(), true );
		}
	}



	private void judgeQualityDecrease()
	{
		// Stores the end time 3600 units ahead per lQualityDecrease; weCanSocial multiplies this
		// key by TicksPerSecond, so it is read back as seconds.
		long lBonusEndTime = gcNT.getNowMathTicks() + ( 3600 * lQualityDecrease );
		PlayerPrefs.SetString( "BonusEndTime", lBonusEndTime.ToString() );
	}

	public void weCanSocial()
	{
		long lNowTime = gcNT.getNowMathTicks ();
		DateTime	nowDateTime		= System.DateTime.FromBinary( lNowTime );

		if( PlayerPrefs.HasKey( "BonusEndTime" ) )
		{
			DateTime		EndTime			= System.DateTime.FromBinary( Convert.ToInt64( PlayerPrefs.GetString("BonusEndTime") )*TimeSpan.TicksPerSecond );
			long			lEndTime		= EndTime.ToBinary();
			TimeSpan		OneMinute		= TimeSpan.FromMinutes( 1 );
			TimeSpan		timeDiff		= EndTime - nowDateTime + OneMinute;
		}
	}

	/// <summary>
	/// フッターのコライダーを変更する
	/// </summary>
	public void changeFotterCollider( bool OnOff )
	{
		// Relies on the colliders cached by the first setHeader call; toggles all five food slots
		// and the three buttons together.
		S_Footer.S_Food1.bObj.enabled = OnOff;
		S_Footer.S_Food2.bObj.enabled = OnOff;
		S_Footer.S_Food3.bObj.enabled = OnOff;
		S_Footer.S_Food4.bObj.enabled = OnOff;
		S_Footer.S_Food5.bObj.enabled = OnOff;
		S_Footer.S_Help.bObj.enabled = OnOff;
		S_Footer.S_PictureBook.bObj.enabled = OnOff;
		S_Footer.S_Shop.bObj.enabled = OnOff;
	}

	/// <summary>
	/// ヘッダーの制御
	/// </summary>
	public void setHeader()
	{
		// Header and footer are looked up by tag only the first time; later calls just reactivate
		// them, which undoes the hiding done in setOpeningDisplay.
		if( !S_Header.goObj )
		{
			S_Header.goObj = GameObject.FindGameObjectWithTag( "Header" );
			S_Header.S_Status.goObj		= S_Header.goObj.transform.FindChild( "Status" ).gameObject;
		}
		else
		{
			S_Header.goObj.SetActive(true);
		}
// Footer
		if( !S_Footer.goObj )
		{
			S_Footer.goObj = GameObject.FindGameObjectWithTag( "Footer" );
			S_Footer.S_Food1.goObj		= S_Footer.goObj.transform.FindChild( "FoodGrid/Food1" ).gameObject;
			S_Footer.S_Food2.goObj		= S_Footer.goObj.transform.FindChild( "FoodGrid/Food2" ).gameObject;
			S_Footer.S_Food3.goObj		= S_Footer.goObj.transform.FindChild( "FoodGrid/Food3" ).gameObject;
			S_Footer.S_Food4.goObj		= S_Footer.goObj.transform.FindChild( "FoodGrid/Food4" ).gameObject;
			S_Footer.S_Food5.goObj		= S_Footer.goObj.transform.FindChild( "FoodGrid/Food5" ).gameObject;
            S_Footer.S_Food1.bObj = S_Footer.S_Food1.goObj.GetComponent<BoxCollider>();
            S_Footer.S_Food2.bObj = S_Footer.S_Food2.goObj.GetComponent<BoxCollider>();
            S_Footer.S_Food3.bObj = S_Footer.S_Food3.goObj.GetComponent<BoxCollider>();
            S_Footer.S_Food4.bObj = S_Footer.S_Food4.goObj.GetComponent<BoxCollider>();
            S_Footer.S_Food5.bObj = S_Footer.S_Food5.goObj.GetComponent<BoxCollider>();

			S_Footer.S_Help.goObj		= S_Footer.goObj.transform.FindChild( "Btns/Help" ).gameObject;
			S_Footer.S_PictureBook.goObj	= S_Footer.goObj.transform.FindChild( "Btns/PictureBook" ).gameObject;
			S_Footer.S_Shop.goObj		= S_Footer.goObj.transform.FindChild( "Btns/Shop" ).gameObject;
            S_Footer.S_Help.bObj = S_Footer.S_Help.goObj.GetComponent<BoxCollider>();
            S_Footer.S_PictureBook.bObj = S_Footer.S_PictureBook.goObj.GetComponent<BoxCollider>();
            S_Footer.S_Shop.bObj = S_Footer.S_Shop.goObj.GetComponent<BoxCollider>();
           
		}
		else
		{
			S_Footer.goObj.SetActive(true);
		}
		// Each call ends by refreshing the status labels from gcPP.
		getHeaderStatusProperty( ref S_Header.S_Status );
	}

	/// <summary>
	/// 共通merge画像などをヘッダーオブジェクトにセット
	/// </summary>
	public void getHeaderBtnProperty( ref MyLibrary.MyDataType.ObjHeaderBtn S_HBtn )
	{
		S_HBtn.bmObj				= S_HBtn.goObj.GetComponent<BtnMng>();
		S_HBtn.twsObj				= S_HBtn.goObj.GetComponent<TweenScale>();
	}

	/// <summary>
	/// ヘッダーオブジェクトの持つ情報をセットする
	/// </summary>
	public void getHeaderStatusProperty()
	{
		getHeaderStatusProperty( ref S_Header.S_Status );
	}

	/// <summary>
	/// ヘッダーオブジェクトに所属しているステータサのオブジェクトを取得してまとめる
	/// </summary>
	public void getHeaderStatusProperty( ref MyLibrary.MyDataType.ObjHeaderStatus S_HStatus )
	{
		// Each child object is found once and cached in the struct, which is passed by ref so the
		// cache sticks; the label texts are refreshed on every call.
		if( !S_HStatus.goQualityText )
		{
			S_HStatus.goQualityText		= S_HStatus.goObj.transform.FindChild( "QualityBg/QualityTxt" ).gameObject;
			S_HStatus.uilQualityText	= S_HStatus.goQualityText.GetComponent<UILabel>();
		}
		S_HStatus.uilQualityText.text = gcPP.getQuality().ToString();
		if( !S_HStatus.goMoneyBg )
		{
			S_HStatus.goMoneyBg			= S_HStatus.goObj.transform.FindChild( "MoneyBg" ).gameObject;
			S_HStatus.goMoneyText		= S_HStatus.goMoneyBg.transform.FindChild( "MoneyTxt" ).gameObject;
			S_HStatus.uilMoneyText		= S_HStatus.goMoneyText.GetComponent<UILabel>();
		}
		S_HStatus.uilMoneyText.text	= gcPP.iHaveMoney.ToString();
		if( !S_HStatus.goLoginDayTxt )
		{
			S_HStatus.goLoginDayTxt		= S_HStatus.goObj.transform.FindChild( "QualityBg/LoginDayTxt" ).gameObject;
			S_HStatus.uilLoginDayTxt	= S_HStatus.goLoginDayTxt.GetComponent<UILabel>();
		}
		int iDayCnt = gcPP.getLoginDayCnt();
		// A login count of 0 shows as day 1, for example "1日目".
		if( iDayCnt == 0 )
		{
			iDayCnt	= 1;
		}
		S_HStatus.uilLoginDayTxt.text	= iDayCnt.ToString() + "日目";
		// The clear-mode widget is set up only on first lookup, and only shown if purchase 3 or 4
		// exists; the button argument is "0" while the long mode is on and "1" while it is off.
		if( !S_HStatus.goClearMode )
		{
			S_HStatus.goClearMode		= S_HStatus.goObj.transform.FindChild( "ClearMode" ).gameObject;
			S_HStatus.goClearModeBtnOn	= S_HStatus.goClearMode.transform.FindChild( "ClearModeBtnOn" ).gameObject;
			S_HStatus.goClearModeBtnOff	= S_HStatus.goClearMode.transform.FindChild( "ClearModeBtnOff" ).gameObject;
			S_HStatus.bmClearModeBg		= S_HStatus.goClearMode.transform.FindChild( "ClearModeBg" ).gameObject.GetComponent<BtnMng>();
			if( gcPP.getPurchaseArr( 3 ) || gcPP.getPurchaseArr( 4 ) )
			{
				S_HStatus.goClearMode.SetActive( true );
				if( gcPP.isDirtyAndHungerLong() )
				{
					S_HStatus.goClearModeBtnOn.SetActive( true );
					S_HStatus.goClearModeBtnOff.SetActive( false );
					S_HStatus.bmClearModeBg.strArrArg[0]	= "0";
				}
				else
				{
					S_HStatus.goClearModeBtnOn.SetActive( false );
					S_HStatus.goClearModeBtnOff.SetActive( true );
					S_HStatus.bmClearModeBg.strArrArg[0]	= "1";
				}
			}
		}
	}
	

	/// <summary>
	/// 共通merge画像などをフッターオブジェクトにセット
	/// </summary>
	public void getFooterBtnProperty( ref MyLibrary.MyDataType.ObjFooterBtn S_FBtn )
	{
		S_FBtn.bmObj				= S_FBtn.goObj.GetComponent<BtnMng>();
		S_FBtn.twsObj				= S_FBtn.goObj.GetComponent<TweenScale>();
	}
	
	/// <summary>
	/// 所持金の更新
	/// </summary>
	/// <param name="iMoney">I money.</param>
	public void updateHaveMoney( int iMoney )
	{
		// The new amount is saved through gcPP first so the label shows the stored value.
		gcPP.setPPHaveMoney( iMoney );
		updateMoneytext();
	}

	/// <summary>
	/// 金銭額文字列のアップデート
	/// </summary>
	public void updateMoneytext()
	{
		// Requires the header status to be cached by setHeader first.
		S_Header.S_Status.uilMoneyText.text = gcPP.iHaveMoney.ToString();
	}

	/// <summary>
	/// 背景を変更する
	/// </summary>
	/// <param name="iBgNo">I number.</param>
	public void	createBg( int iBgNo = 0 )
	{
		// The old background is destroyed and unused assets unloaded before the new prefab for the
		// saved background number is loaded under goPanel1.
		if( goBg != null )
		{
			GameObject.Destroy( goBg );
			goBg = null;
		}

		Resources.UnloadUnusedAssets();

		// setBgm runs both before and after the new background is created; each call stops and
		// destroys all audio before starting the track.
		setBgm( getNomarlBGMName(), true );

		goBg	= MyLibrary.MyMethod.setInstantiate( strGameResPath + "Bg/Bg" + gcPP.getUseBg().ToString() );
		MyLibrary.MyMethod.setParrent( ref goBg, ref goPanel1, Vector3.one, Vector3.zero, "Middle" );
		setBgm( getNomarlBGMName(), true );
	}
}
