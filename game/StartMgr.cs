/*
 * Splash scene: after 3.5 seconds, loads the Menu scene and starts the background music.
 */
using UnityEngine;

public class StartMgr : MonoBehaviour
{
	public BgmCtrl bgm;

	// Use this for initialization
	void Start ()
	{
		Screen.sleepTimeout = 120;
		
		Invoke("LoadMenuScene", 3.5f);
	}

	public void LoadMenuScene()
	{
		Application.LoadLevel("Menu");
		bgm.StartPlayMusic();
	}
}
