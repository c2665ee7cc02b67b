/*
 * Plays music, sound effects and voices, giving each name its own AudioSource on this object, kept
 * in dicSource under "kind/name" with its clip loaded from Resources at Sound/kind/name. Every
 * play call does nothing unless the PPMng audio setting is 1. Stops and destroys that cover a
 * whole kind go through stopKind, which either stops at once or starts scFadeOut. dicFadeVol maps
 * each fading source to its volume before the fade, and setSource or _BGM_Play removing a source
 * from it is what makes that coroutine quit. Awake must run first, as it fetches PPMng and GameMng
 * from this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//=============================================================================
// BGM・SE・ボイスの再生（名前ごとに AudioSource、音は Resources/Sound/<種類>/<名前>）
// 音量は設定（PPMng "Audio" 1 = ON）に従い、OFFの間は鳴らさない
//=============================================================================
public class AudioManager : MonoBehaviour
{
	public static AudioManager instance;

	public float fBGMVolume = 0.5f;			// BGM音量
	public float fFadeTime = 1.0f;			// フェードアウト時間

	[System.NonSerialized] public string strNowBGM = "";	// 再生中のBGM名（なければ空）
	[System.NonSerialized] public string strLastSE = "";	// 最後に鳴らしたSE名

	// キー = "BGM/OP" "SE/eat" "VOICE/..."
	Dictionary<string, AudioSource> dicSource = new Dictionary<string, AudioSource>();
	Dictionary<AudioSource, float> dicFadeVol = new Dictionary<AudioSource, float>();	// フェードアウト中の音と、その前の音量
	PPMng gcPP;
	GameMng gcGame;

	void Awake()
	{
		instance	= this;
		gcPP		= GetComponent<PPMng>();
		gcGame		= GetComponent<GameMng>();
	}

	bool isSoundOn()
	{
		return gcPP.getPPAudioSetting() == 1;
	}

	public float getBGMVol()
	{
		return isSoundOn() ? fBGMVolume : 0f;
	}

	public float getSEVol()
	{
		return isSoundOn() ? gcGame.fSEVolume : 0f;
	}

	AudioSource setSource(string strKind, string strName, float fVol, bool bLoop)
	{
		AudioSource asSource;
		// The first use of a kind/name adds the source and loads the clip; later calls reuse that
		// source and overwrite its volume and loop.
		if (!dicSource.TryGetValue(strKind + "/" + strName, out asSource))
		{
			asSource		= gameObject.AddComponent<AudioSource>();
			asSource.clip	= Resources.Load<AudioClip>("Sound/" + strKind + "/" + strName);
			dicSource[strKind + "/" + strName] = asSource;
		}
		dicFadeVol.Remove(asSource);	// 鳴らし直す音のフェードは止める
		asSource.volume	= fVol;
		asSource.loop	= bLoop;
		return asSource;
	}

	// 種類（空なら全部）の音を止める・破棄する
	void stopKind(string strKind, bool bFade, bool bDestroy)
	{
		// Loops over a copy of the keys, because bDestroy removes entries while iterating.
		foreach (string strKey in new List<string>(dicSource.Keys))
		{
			// An empty kind matches every key; the added slash keeps "SE" from matching a key such
			// as "SEX/a".
			if (strKind != "" && !strKey.StartsWith(strKind + "/"))
			{
				continue;
			}
			AudioSource asSource = dicSource[strKey];
			if (bDestroy)
			{
				dicSource.Remove(strKey);
			}
			if (bFade)
			{
				// Saved so that _BGM_Play can restore this volume if the music is restarted
				// mid-fade.
				dicFadeVol[asSource] = asSource.volume;
				StartCoroutine(scFadeOut(asSource, bDestroy));
			}
			else
			{
				asSource.Stop();
				if (bDestroy)
				{
					Destroy(asSource);
				}
			}
		}
		// Cleared at once, even while a fade is still audible.
		if (strKind == "" || strKind == "BGM")
		{
			strNowBGM = "";
		}
	}

	IEnumerator scFadeOut(AudioSource asSource, bool bDestroy)
	{
		float fStartVol = asSource.volume;
		// Example: with fFadeTime 1 and a start volume of 0.5, the volume is 0.375 after 0.25 s;
		// with fFadeTime 0 the loop is skipped and the sound stops at once.
		for (float fTime = 0f; fTime < fFadeTime; fTime += Time.deltaTime)
		{
			asSource.volume = fStartVol * (1f - fTime / fFadeTime);
			yield return null;
			// Checked after the yield, so a restart during that frame keeps the volume it set.
			if (!dicFadeVol.ContainsKey(asSource))
			{
				yield break;	// 鳴らし直された
			}
		}
		dicFadeVol.Remove(asSource);
		asSource.Stop();
		asSource.volume = fStartVol;	// 次に鳴らすときの音量
		if (bDestroy)
		{
			Destroy(asSource);
		}
	}

	//---------------------------------------------------------------- BGM
	public void _BGM_SetData(string strName, bool bPlay, float fVol, bool bLoop)
	{
		setSource("BGM", strName, fVol, bLoop);
		if (bPlay)
		{
			_BGM_Play(strName);
		}
	}

	public void _BGM_Play(string strName)
	{
		AudioSource asSource;
		if (!isSoundOn() || !dicSource.TryGetValue("BGM/" + strName, out asSource))
		{
			return;
		}
		float fVol;
		if (dicFadeVol.TryGetValue(asSource, out fVol))
		{
			dicFadeVol.Remove(asSource);	// フェード中なら止めて音量を戻す
			asSource.volume = fVol;
		}
		asSource.Play();
		// Other BGM sources keep playing, so two tracks overlap unless the old one was stopped.
		strNowBGM = strName;
	}

	public void _BGM_StopALL(bool bFade)
	{
		stopKind("BGM", bFade, false);
	}

	public void _BGM_Destroy()
	{
		stopKind("BGM", false, true);
	}

	public void _BGM_DestroyALL(bool bFade)
	{
		stopKind("BGM", bFade, true);
	}

	//---------------------------------------------------------------- SE
	public void _SE_PlayVolume(string strName, float fVol, bool bLoop = false)
	{
		if (!isSoundOn())
		{
			return;
		}
		// A name has a single source, so replaying an SE that is still sounding restarts it.
		setSource("SE", strName, fVol, bLoop).Play();
		strLastSE = strName;
	}

	public void _SE_Stop(string[] strNames)
	{
		foreach (string strName in strNames)
		{
			AudioSource asSource;
			if (dicSource.TryGetValue("SE/" + strName, out asSource))
			{
				asSource.Stop();
			}
		}
	}

	public void _SE_Destroy(string[] strNames)
	{
		foreach (string strName in strNames)
		{
			AudioSource asSource;
			if (dicSource.TryGetValue("SE/" + strName, out asSource))
			{
				// Removing the key lets a later play of this name build a fresh source.
				dicSource.Remove("SE/" + strName);
				Destroy(asSource);
			}
		}
	}

	public void _SE_DestroyALL(bool bFade)
	{
		stopKind("SE", bFade, true);
	}

	//---------------------------------------------------------------- ボイス
	public void _VOICE_StopALL(bool bFade)
	{
		stopKind("VOICE", bFade, false);
	}

	public void _VOICE_DestroyALL(bool bFade)
	{
		stopKind("VOICE", bFade, true);
	}

	//---------------------------------------------------------------- 全部
	public void _Audio_StopALL()
	{
		stopKind("", false, false);
	}

	public void _Audio_DestroyALL()
	{
		stopKind("", false, true);
	}
}
