// Stand-in for Adfurikun's video reward component: "plays" a video for a second of game time, then sends the completion message, for FuguKit's headless run.
using System.Collections;
using UnityEngine;

public class AdfurikunMovieRewardUtility : MonoBehaviour
{
	public string completeMessage = "";   // inspector setting: the message sent to this object when a video ends
	public float movieSeconds = 1f;
	public int MoviesPlayed;

	public void playMovieReward()
	{
		MoviesPlayed++;
		StartCoroutine(PlayMovie());
	}

	IEnumerator PlayMovie()
	{
		yield return new WaitForSeconds(movieSeconds);
		if (completeMessage != "") gameObject.SendMessage(completeMessage);
	}
}
