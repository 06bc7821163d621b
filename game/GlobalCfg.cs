using UnityEngine;
#if UNITY_ANDROID
using CommonPayment;
#endif

public class GlobalCfg : MonoBehaviour {
	public static GlobalCfg mInstance;

	public static string mVersionString = string.Empty;
	public EVersionType mVersionType;
	
	void Awake()
	{
		mInstance = this;

		switch (mVersionType) {
		case EVersionType.EVT_None:
			mVersionString = string.Empty;
			break;
		case EVersionType.EVT_GooglePlay:
			mVersionString = "GooglePlay";
			break;
		case EVersionType.EVT_MI:
			mVersionString = "MI";
			break;
		case EVersionType.EVT_BAIDU_PAN:
			mVersionString = "BaiduPan";
			break;
		case EVersionType.EVT_360:
			mVersionString = "360";
			break;
		case EVersionType.EVT_YinYou:
			mVersionString = "YinYou";
			break;
		}
	}

	// Use this for initialization
	void Start () {
	
	}

	public static bool IsIAPEnabled()
	{
		if (mInstance == null) {
			return false;
		}

		switch (mInstance.mVersionType) {
		case EVersionType.EVT_None:
			return false;
		case EVersionType.EVT_GooglePlay:
			return false;
		case EVersionType.EVT_MI:
			return true;
		case EVersionType.EVT_BAIDU_PAN:
			return false;
		case EVersionType.EVT_360:
			return false;
		case EVersionType.EVT_YinYou:
			return true;
		}
		return false;
	}

	public void Update()
	{
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			if(mInstance.mVersionType == EVersionType.EVT_YinYou)
			{
				CmBillingAndroid.Instance.ExitWithUI();
			}
		}
	}
}
