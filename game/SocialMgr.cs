/*
 * Sets up the Umeng social sharing library and opens a share dialog with the player's high score
 * and a share image. A share that reports success grants one energy award per day. Start sets up
 * the library at once and reads the award size and share page from online config a second later,
 * so a share before then uses the defaults. The award date is checked against TimeMgr's network
 * time and stored in PlayerPrefs, so no award is possible until that time is available.
 */
using UnityEngine;
using Umeng;

public class SocialMgr : MonoBehaviour
{
	public static SocialMgr mInstance = null;

	public Texture2D shareTexture;

	private int shareAwardEnergyCnt = 30; //分享一次奖励能量单位数量
	private string sharePage = "http://www.game-studio.example/DeepInTheUniverseSailing.html"; //游戏分享页面

	void Awake()
	{
		mInstance =  this;
	}

	// Use this for initialization
	void Start () 
	{
		InitUmengSocial();
		Invoke("LoadOnlineCfg", 1.0f);
	}

	//从服务器读取在线配置参数
	void LoadOnlineCfg () 
	{
		string str = Analytics.GetConfigParamForKey("ShareEnergyCurrency");
		if ( !string.IsNullOrEmpty( str ) )
		{
			// An unset value keeps the default of 30; a value that is not an integer makes int.Parse
			// throw.
			shareAwardEnergyCnt = int.Parse( str );
		}

		// An unset page keeps the default one.
		string page = Analytics.GetConfigParamForKey("PrireTorSharePage");
		if ( !string.IsNullOrEmpty( page ) )
		{
			sharePage = page;
		}
	}

	void GiveShareAward()
	{
		if ( !TimeMgr.mInstance.IsAvailable() )
		{
			return;
		}
		System.DateTime dt = TimeMgr.mInstance.Now();
		// The key is year, month and day joined as plain numbers. It is compared with the last
		// award's key to allow one award per day.
		string todayKey = dt.Year.ToString() + dt.Month.ToString() + dt.Day.ToString();
		string lastKey = PlayerPrefs.GetString("LastShareAwardDate",string.Empty);
		
		if ( todayKey == lastKey )
			return;
		
		// The date is saved before the energy is added, so a second success callback on the same
		// day adds nothing.
		PlayerPrefs.SetString("LastShareAwardDate",todayKey);
		
		GlobalData.AddEnergyCount( shareAwardEnergyCnt );
		
		GA.Bonus( shareAwardEnergyCnt , GA.BonusSource.分享奖励 );
	}

	// 检查是否可以领取分享奖励
	public bool CanGiveShareAward()
	{
		if ( !TimeMgr.mInstance.IsAvailable() )
		{
			return false;
		}
		System.DateTime dt = TimeMgr.mInstance.Now();
		string todayKey = dt.Year.ToString() + dt.Month.ToString() + dt.Day.ToString();
		string lastKey = PlayerPrefs.GetString("LastShareAwardDate",string.Empty);
		
		if ( todayKey == lastKey )
			return false;

		return true;
	}

	//友盟，分享功能初始化
	void InitUmengSocial()
	{
		Social.SetAppKey("YOUR_UMENG_APP_KEY");

		//设置下载地址
		Social.SetTargetUrl(sharePage); 
	}
	
	//打开分享对话框
	public void OpenShareDlg()
	{
		Platform[] platforms = new Platform[5]{Platform.WEIXIN_CIRCLE,Platform.WEIXIN,Platform.SINA,Platform.INSTAGRAM,Platform.TWITTER};
		//微信
		string wxAppID = "YOUR_WECHAT_APP_ID";
		
		//微信
		Social.SetWechatAppIdAndSecret( wxAppID , wxAppID );
		
		//instagram
		Social.OpenInstagram();
		
		//twitter
		Social.OpenTwitter();

		Social.SetTargetUrl(sharePage);

		//分享图片
		int highScore = PlayerPrefs.GetInt("HighScore",0);

		string shareText = "你能打败我的最高纪录[" + highScore.ToString() + "]分么？只有四核的大脑才能玩的溜这款游戏哦！" + sharePage;

		AndroidJavaClass vPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject vActivity = vPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		
		// The Java call runs on the Android UI thread through runOnUiThread, using the activity
		// fetched just above.
		vActivity.Call("runOnUiThread",new AndroidJavaRunnable(()=> {
			AndroidJavaClass vClass = new AndroidJavaClass("com.quasadex.UmsocialPlugin.UmSocialWxAddon");
			vClass.CallStatic("SetWxTtitleAndUrl",new object[]{vActivity,
				wxAppID,
				wxAppID,
				shareText,
				sharePage} ) ;
		} ) );

		// The share image is written to icon.png in persistentDataPath on every call, replacing
		// the previous file. The same path is passed to the share call below.
		System.IO.File.WriteAllBytes( Application.persistentDataPath + "/icon.png" , shareTexture.EncodeToPNG() );

		// Only status code 200 counts as a success and leads to the daily award check.
		Social.ShareDelegate shareDelegate = ( Platform platform, int stCode, string errorMsg) => 
		{ 
			if (stCode == 200) 
			{ 
				Debug.Log( "分享成功" ); 
				GiveShareAward();
			} 
			else 
			{ 
				Debug.Log( "分享失败" + errorMsg ); 
			} 
		};

		Social.OpenShareWithImagePath(platforms,shareText ,Application.persistentDataPath + "/icon.png", shareDelegate);

	}


}
