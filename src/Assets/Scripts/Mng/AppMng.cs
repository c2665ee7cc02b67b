/*
 * Routes share actions to SocialConnectorManager and, when chkTweetDate allows, gives a ticket
 * through PPMng and lets GameMng finish with snsComp. Awake caches PPMng and GameMng from this
 * object, so share and debug calls must come after it.
 */
using UnityEngine;

public class AppMng : MonoBehaviour {
	
	public string AndroidReviewUrl = string.Empty;
	[SerializeField]
	private string AndroidLineUrl;
	[SerializeField]
	private string AndroidTwitterUrl;
	
	public string iOSReviewUrl = string.Empty;
	[SerializeField]
	private string iOSLineUrl;
	[SerializeField]
	private string iOSTwitterUrl;
	
	public bool bDebug = false;
	public int iLevelMaxNum;
	
	private PPMng gcPP;
	private GameMng gcGame;

	/// <summary>
	/// Clears all stored data only when bDebug is true.
	/// </summary>
	public void DebugSet() {
		if (bDebug) {
			gcPP.deleteAllPP ();
		}
	}

	public void DebugInit() {
		if (bDebug) {
			gcPP.deleteAllPP ();
		}
	}
	
	void Awake () {
		gcPP = GetComponent<PPMng>();
		gcGame = GetComponent<GameMng>();
	}

	// Use this for initialization
	void Start () {
	    AdsManager.instance.ctrlShowBanner(1, true);
	}

	public void callTwitterExec() {
		SocialConnectorManager.Instance.call_SNS_Default ();
		gcGame.DestroySNS();

		// The reward runs only if chkTweetDate passes. It records the tweet time and then has
		// GameMng run snsComp 1.5 seconds later.
		if (gcPP.chkTweetDate()) {
			GameObject obData = GameObject.FindWithTag("BtnSNS");
			gcGame.setSNSBtnCollider(obData);
			
			gcPP.setTweetTime();
			gcPP.setTicketNum(1);
			
			gcGame.Invoke("snsComp", 1.5f);
		}
	}
	
	/// <summary>
	/// Shares with no reward check.
	/// </summary>
	public void callTwitter() {
		SocialConnectorManager.Instance.call_SNS_Default ();
	}
	
	public void callTwitterSS() {
		SocialConnectorManager.Instance.call_SNS_SS_Default ();
		
		if (gcPP.chkTweetDate()) {
			GameObject obData = GameObject.FindWithTag("BtnSNS");
			gcGame.setSNSBtnCollider(obData);
			
			gcPP.setTweetTime();
			gcPP.setTicketNum(1);
			
			gcGame.Invoke("snsComp", 1.5f);
		}
	}
}
