/*
 * Drives the main menu. Start hides the info page and settings panel and shows the quit button on
 * every platform but iPhone. Button handlers load the Game or Shop scene after 0.2 seconds, open
 * the share dialog and pass the music and sound-effect toggles to SoundMgr. The toggles are
 * reloaded from SoundMgr's flags at Start and each time the settings panel opens, so they show the
 * stored state.
 */
using UnityEngine;

public class MenuMgr : MonoBehaviour 
{
	public GameObject infoPage;
	public GameObject quitBtn;
	public GameObject setupPanelObj;
	public UnityEngine.UI.Toggle setupBtn;
	public UnityEngine.UI.Toggle musicSwitch;
	public UnityEngine.UI.Toggle sndEffectSwitch;

	// Use this for initialization
	void Start () 
	{
		// Screen.sleepTimeout is in seconds, so the device may sleep after two idle minutes.
		Screen.sleepTimeout = 120;
		infoPage.SetActive(false);
		setupPanelObj.SetActive(false);
		musicSwitch.isOn = SoundMgr.mMusicOn;
		sndEffectSwitch.isOn = SoundMgr.mSndEffectOn;
		if ( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			quitBtn.SetActive(false);
		}
		else
		{
			quitBtn.SetActive(true);
		}
	}

	// 点击启动按钮
	public void OnLaunchBtnClicked () 
	{
		Invoke("LoadGameLevel" , 0.2f );
	}

	// 加载游戏关卡
	void LoadGameLevel()
	{
		Application.LoadLevel("Game");
	}

	// 点击商店按钮
	public void OnClickShopBtn () 
	{
		Invoke("LoadShopLevel" , 0.2f );
	}

	// 加载商店关卡
	void LoadShopLevel()
	{
		Application.LoadLevel("Shop");
	}

	// 点击分享按钮
	public void OnClickShareBtn()
	{
		SocialMgr.mInstance.OpenShareDlg();
	}

	// 点击Info按钮
	public void OnClickInfoBtn()
	{
		infoPage.SetActive(true);
		infoPage.GetComponent<Animator>().Play("InfoPageOpen");
	}

	// 点击Info关闭按钮
	public void OnCloseInfoPage()
	{
		infoPage.GetComponent<Animator>().Play("InfoPageClose");
		// Hiding waits 0.6 seconds so the close animation can play before the page is deactivated.
		Invoke("DeactiveInfoPage" , 0.6f );
	}

	void DeactiveInfoPage()
	{
		infoPage.SetActive(false);
	}

	// 点击退出按钮
	public void OnQuitBtn()
	{
		if ( GlobalCfg.mInstance.mVersionType == EVersionType.EVT_PrireTor )
		{
			CmBillingAndroid.Instance.ExitWithUI();
		}
		else
		{
			Application.Quit();
		}
	}

	// 老版更多游戏按钮
	public void OnMoreGameBtn()
	{
		if ( GlobalCfg.mInstance.mVersionType == EVersionType.EVT_PrireTor )
		{
			CmBillingAndroid.Instance.ShowMoreGames();
		}
	}

	// 点击设置按钮
	public void OnSetupBtn(bool value)
	{
		// The value argument is not read; the panel follows setupBtn.isOn.
		setupPanelObj.SetActive( setupBtn.isOn );
		if ( setupBtn.isOn )
		{
			musicSwitch.isOn = SoundMgr.mMusicOn;
			sndEffectSwitch.isOn = SoundMgr.mSndEffectOn;
		}
	}
	
	// 点击背景音乐开关按钮
	public void OnMusicSwitchBtn(bool value)
	{
		SoundMgr.mInstance.SetMusic( musicSwitch.isOn );
	}
	
	// 点击音效开关按钮
	public void OnSndEffectSwitchBtn(bool value)
	{
		SoundMgr.mInstance.SetSndEffect( sndEffectSwitch.isOn );
	}

}
