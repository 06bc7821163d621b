/*
 * Plays the shared music track, looped, while the music switch is on and it is not already
 * playing, and stops it when asked.
 */
using UnityEngine;

public class BgmCtrl : MonoBehaviour
{
	public AudioSource music;

	public void StartPlayMusic()
	{
		if (SoundMgr.mMusicOn && !music.isPlaying)
		{
			music.loop = true;
			music.Play();
		}
	}

	public void StopPlayMusic()
	{
		music.Stop();
	}
}
