using UnityEngine;
using Umeng;
#if UNITY_ANDROID
using CommonPayment;
#endif

public class GlobalData : MonoBehaviour {
	public static GlobalData mInstance;
	public ShipProto[] shipProtoData;
	
	public static int sCurUseShipID;
	public static int sEnergyCnt;
	public static bool sIsResultAdRemoved;
	public static bool sIsChinese = true;
	
	void Awake()
	{
		mInstance = this;

		if(Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional)
		{
			sIsChinese = true;
		}
		else
		{
			sIsChinese = false;
		}
	}

	// Use this for initialization
	void Start ()
	{
		sCurUseShipID = PlayerPrefs.GetInt ("sCurUseShipID", 0);
		sEnergyCnt = PlayerPrefs.GetInt ("sEnergyCnt", 0);

		PlayerPrefs.SetInt("ownship0", 1);

		sIsResultAdRemoved = PlayerPrefs.GetInt ("IsResultAdRemoved", 0) == 0 ? false : true;

		InitUmeng ();

		//Init talking data
		InitTalkingData ();
	}

	void OnDestroy()
	{
		CloseTalkingData ();
	}

	public static void SetEnergyCount(int newCnt)
	{
		if (newCnt >= 0) {
			sEnergyCnt = newCnt;
			PlayerPrefs.SetInt ("sEnergyCnt", sEnergyCnt);
			PlayerPrefs.Save ();
			EventMgr.FireEvent ("EnergyCntChanged", sEnergyCnt.ToString ());
		}
	}

	public static void AddEnergyCount(int addCnt)
	{
		if (addCnt >= 0) {
			sEnergyCnt += addCnt;
			PlayerPrefs.SetInt ("sEnergyCnt", sEnergyCnt);
			PlayerPrefs.Save ();
			EventMgr.FireEvent ("EnergyCntChanged", sEnergyCnt.ToString ());
		}
	}

	public static bool SpendEnergyCount(int spendCnt)
	{
		if (spendCnt >= 0 && sEnergyCnt >= spendCnt) {
			sEnergyCnt -= spendCnt;
			PlayerPrefs.SetInt ("sEnergyCnt", sEnergyCnt);
			PlayerPrefs.Save ();
			EventMgr.FireEvent ("EnergyCntChanged", sEnergyCnt.ToString ());
			return true;
		}
		return false;
	}

	public static void SetCurUseShipID(int newID)
	{
		if (mInstance != null) {
			for(int i = 0; i < mInstance.shipProtoData.Length; i ++)
			{
				if(mInstance.shipProtoData[i].mID == newID)
				{
					if(sCurUseShipID != newID)
					{
						sCurUseShipID = newID;
						PlayerPrefs.SetInt ("sCurUseShipID", sCurUseShipID);
						PlayerPrefs.Save ();
						EventMgr.FireEvent ("DriveStateChanged", sCurUseShipID.ToString());
					}
					break;
				}
			}
		}
	}

	public static bool IsShipOwned(int shipID)
	{
		bool owned = false;
		
		int ownFlag = PlayerPrefs.GetInt ("ownship" + shipID.ToString(), 0);
		if (ownFlag > 0) {
			owned = true;
		}

		return owned;
	}

	public static void BuyShipSuccess(int shipID)
	{
		PlayerPrefs.SetInt ("ownship" + shipID.ToString(), 1);
		PlayerPrefs.Save ();
		EventMgr.FireEvent ("ShipOwnStateChanged", shipID.ToString());
	}
	
	public static ShipProto GetShipProtoData(int shipID)
	{
		if (mInstance != null) {
			for(int i = 0; i < mInstance.shipProtoData.Length; i ++)
			{
				if(mInstance.shipProtoData[i].mID == shipID)
				{
					return mInstance.shipProtoData[i];
				}
			}
			return null;
		} else {
			return null;
		}
	}

	public static ShipProto GetShipProtoData(string iapID)
	{
		if (mInstance != null) {
			for(int i = 0; i < mInstance.shipProtoData.Length; i ++)
			{
				if(mInstance.shipProtoData[i].mIapID == iapID)
				{
					return mInstance.shipProtoData[i];
				}
			}
			return null;
		} else {
			return null;
		}
	}

	public static GameObject GetShipPrefab(int shipID)
	{
		GameObject prefab = null;

		if (mInstance != null) {
			
			for(int i = 0; i < mInstance.shipProtoData.Length; i ++)
			{
				if(mInstance.shipProtoData[i].mID == shipID)
				{
					prefab = mInstance.shipProtoData[i].mShipPrefab;
					break;
				}
			}
		}

		if (prefab == null) {
			prefab = Resources.Load("ShipPrefabs/ShipType0") as GameObject;
		}
		
		return prefab;
	}

	private void InitUmeng()
	{
		Analytics.StartWithAppKeyAndChannelId ("YOUR_UMENG_APP_KEY", GlobalCfg.mVersionString);
		Analytics.SetLogEnabled (false);
		Analytics.UpdateOnlineConfig ();
	}

	public void SetRemoveResultAD()
	{
		sIsResultAdRemoved = true;
		PlayerPrefs.SetInt ("IsResultAdRemoved", 1);
		PlayerPrefs.Save ();

		EventMgr.FireEvent ("OnBuyRemoveAdSucc", string.Empty);
	}

	private void InitTalkingData()
	{
		Debug.Log ("Init TalkingData");
		TalkingDataGA.OnStart ("YOUR_TALKINGDATA_APP_ID", "YinYou");
		TDGAAccount.SetAccount (TalkingDataGA.GetDeviceId ());
	}

	private void CloseTalkingData()
	{
		TalkingDataGA.OnEnd ();
	}
}
