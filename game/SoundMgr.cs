using UnityEngine;

public class SoundMgr : MonoBehaviour
{
	public static SoundMgr mInstance = null;
	public static bool mMusicOn = true;
	public static bool mSndEffectOn = true;

	public BgmCtrl bgm;

	void Awake()
	{
		mInstance = this;
		mMusicOn = PlayerPrefs.GetInt("MusicOn", 1) == 1;
		mSndEffectOn = PlayerPrefs.GetInt("SndEffectOn", 1) == 1;
	}

	// The effect sounds of each newly loaded scene follow the switch too.
	void OnLevelWasLoaded(int level)
	{
		MuteSndEffects();
	}

	public void SetMusic(bool on)
	{
		mMusicOn = on;
		PlayerPrefs.SetInt("MusicOn", on ? 1 : 0);
		PlayerPrefs.Save();
		if (on)
		{
			bgm.StartPlayMusic();
		}
		else
		{
			bgm.StopPlayMusic();
		}
	}

	public void SetSndEffect(bool on)
	{
		mSndEffectOn = on;
		PlayerPrefs.SetInt("SndEffectOn", on ? 1 : 0);
		PlayerPrefs.Save();
		MuteSndEffects();
	}

	// Every audio source but the music's plays an effect sound.
	void MuteSndEffects()
	{
		AudioSource[] sources = Resources.FindObjectsOfTypeAll<AudioSource>();
		for (int i = 0; i < sources.Length; i ++)
		{
			if (sources[i] != bgm.music)
			{
				sources[i].mute = !mSndEffectOn;
			}
		}
	}
}
