/*
 * Runs in-app purchases: UI code calls the Buy methods, which show a waiting mask and, on the
 * EVT_YinYou version, start a CmBillingAndroid billing request. Results come back as strings to
 * OnCMBillingResult, OnIAPSucceeded or OnIAPFailed, which hide the mask and grant the item through
 * GlobalData or EventMgr events. A product ID is matched first against the constant ID fields and
 * otherwise looked up as a ship's IAP ID. Price fields start at defaults, can be overwritten by
 * UpdateProductPrice, and feed both the continue price query and purchase analytics. Other scripts
 * reach the component through the static mInstance set in Awake.
 */
using UnityEngine;

public class IAPManager : MonoBehaviour {

	
	/// <summary>
	/// Optional overlay; when it is null, Show/HideBlackMask skip it but still fire their mask
	/// events.
	/// </summary>
	public GameObject waitingBlackMask;
	
	bool mThirdPartLoginDone = false;
	
	#region Android Billing
	AndroidJavaClass mJClass;
	#endregion
	
	private string cRemoveAdID = "com.quasadex.DpInTheUni.RemoveAD";
	private string cContinueID_1 = "007";
    private string cContinueID_2 = "008";
    private string cContinueID_3 = "009";
    private string cContinueID_4 = "010";
    private string cContinueID_5 = "011";
	private string cFillEnergyID = "012";

	/// <summary>
	/// Defaults until UpdateProductPrice replaces them; index 0..4 in BuyContinue and
	/// GetBuyContinuePrice maps to fields _1.._5.
	/// </summary>
	private float cContinuePrice_1 = 1.0f;
	private float cContinuePrice_2 = 1.0f;
	private float cContinuePrice_3 = 3.0f;
	private float cContinuePrice_4 = 5.0f;
	private float cContinuePrice_5 = 5.0f;
	/// <summary>
	/// Used only for fill-energy analytics; UpdateProductPrice has no branch that changes it.
	/// </summary>
	private float cFillEnergyPrice = 1.0f;
	
	#region 类单例化
	public static IAPManager mInstance = null;
	void Awake ()
	{
		// Whichever instance wakes last becomes the shared one.
		mInstance = this;
	}
	#endregion
	// Use this for initialization
	void Start () {
		// Invoke looks the method up by name, so renaming InitIAP silently stops initialization;
		// it runs 0.1 seconds after Start.
		Invoke("InitIAP", 0.1f);
	}

	private void InitIAP()
	{
		// is YY
        if (GlobalCfg.mInstance.mVersionType == EVersionType.EVT_YinYou)
        {
            CmBillingAndroid.Instance.InitializeApp();
            // One billing-side flag drives both music and sound effects together.
            if (CmBillingAndroid.Instance.IsMusicEnabled())
            {
                SoundMgr.mInstance.SetMusic(true);
                SoundMgr.mInstance.SetSndEffect(true);
            }
            else
            {
                SoundMgr.mInstance.SetMusic(false);
                SoundMgr.mInstance.SetSndEffect(false);
            }
        }
	}
	
	#region buy product
	// 通过产品ID来购买
	public void BuyShip(int shipID)
	{
		ShipProto proto = GlobalData.GetShipProtoData(shipID);
		// An unknown ship ID does nothing, not even showing the mask.
		if (proto != null)
		{
			BuyShip(proto.mIapID);
		}
	}
	
	public void BuyShip(string productIdentifier)
	{
		if (productIdentifier != string.Empty)
		{
			if (GlobalCfg.mInstance.mVersionType == EVersionType.EVT_YinYou)
			{
				// The two trailing strings match this class and OnCMBillingResult, so renaming
				// either must update every DoBilling call.
				CmBillingAndroid.Instance.DoBilling(true, false, productIdentifier, string.Empty, "IAPManager", "OnCMBillingResult");
			}
			// The mask is shown on every version, and only a result handler hides it again.
			ShowBlackMask();
		}
	}
	
	public void BuyRemoveAD()
	{
		ShowBlackMask();
	}
	
	public void BuyContinue(int count)
	{
		string productID = string.Empty;
		// Count is zero-based, e.g. count 2 selects cContinueID_3; any count outside 0..4 leaves
		// the ID empty.
		if (count == 0)
			productID = cContinueID_1;
		else if (count == 1)
			productID = cContinueID_2;
		else if (count == 2)
			productID = cContinueID_3;
		else if (count == 3)
			productID = cContinueID_4;
		else if (count == 4)
			productID = cContinueID_5;

		// Out-of-range counts return before any billing call or mask.
		if (productID == string.Empty) return;
		

		if (GlobalCfg.mInstance.mVersionType == EVersionType.EVT_YinYou)
		{
			CmBillingAndroid.Instance.DoBilling(true, true, productID, string.Empty, "IAPManager", "OnCMBillingResult");
		}
		ShowBlackMask();
	}
	
	public void BuyFillEnergy()
	{
	
		if (GlobalCfg.mInstance.mVersionType == EVersionType.EVT_YinYou)
		{
			CmBillingAndroid.Instance.DoBilling(true, true, cFillEnergyID, string.Empty, "IAPManager", "OnCMBillingResult");
		}
		ShowBlackMask();
	}
	#endregion 
	
	public void Restore()
	{
		if (GlobalCfg.mInstance.mVersionType == EVersionType.EVT_MI)
		{
			
		}
	}
	
	public void ShowBlackMask()
	{
		if (waitingBlackMask != null)
		{
			waitingBlackMask.SetActive(true);
		}
		// Listeners get the event even when no overlay object is assigned.
		EventMgr.FireEvent("ShowIAPMask", string.Empty);
	}
	
	public void HideBlackMask()
	{
		if (waitingBlackMask != null)
		{
			waitingBlackMask.SetActive(false);
		}
		EventMgr.FireEvent("HideIAPMask", string.Empty);
	}

	public void OnIAPFailed(string param)
	{
		HideBlackMask();
	}

	public void OnIAPSucceeded(string param)
	{
		HideBlackMask();
		// The parameter is the purchased product ID, checked against remove-ad, then the continue
		// IDs, then ship IAP IDs.
		if (cRemoveAdID == param)
		{
			GlobalData.mInstance.SetRemoveResultAD();
			
			Umeng.GA.Pay (1, Umeng.GA.PaySource.AppStore, "RemoveAD", 1, 1);
			
		}
		else if (cContinueID_1 == param ||
            cContinueID_2 == param ||
            cContinueID_3 == param ||
            cContinueID_4 == param ||
            cContinueID_5 == param)
		{
			EventMgr.FireEvent("BuyContinueDone", string.Empty);
		}
		else 
		{
			// ship
			ShipProto proto = GlobalData.GetShipProtoData(param);
			// IDs matching no ship are dropped after the mask is already hidden.
			if (proto != null)
			{
				GlobalData.BuyShipSuccess(proto.mID);
				
				// !!!! MI 永远都是1,有长宽嘛
				Umeng.GA.Pay (1, Umeng.GA.PaySource.AppStore, "Ship" + proto.mID.ToString(), 1, 1);
				
				TDGAItem.OnPurchase(param, 1, proto.mMoneyPrice);
			}
		}
	}
	
	// 更新价格
	public void UpdateProductPrice(string param)
	{
		// Expects "productID|price", e.g. "008|2.5" sets cContinuePrice_2 to 2.5; any other piece
		// count is logged and ignored.
		string[] strarray = param.Split("|".ToCharArray());
		if (strarray.Length != 2)
		{
			Debug.LogError("UpdateProductPrice received an invalid param:" + param);
			return;
		}

		string productid = strarray[0];
		// float.Parse throws on non-numeric text and reads the number in the current culture's
		// format.
		float price = float.Parse(strarray[1]);
		
		if (productid == cContinueID_1)
        {
            cContinuePrice_1 = price;
        }
		else if (productid == cContinueID_2)
        {
            cContinuePrice_2 = price;
        }
		else if (productid == cContinueID_3)
        {
            cContinuePrice_3 = price;
        }
        else if (productid == cContinueID_4)
        {
            cContinuePrice_4 = price;
        }
        else if (productid == cContinueID_5)
        {
            cContinuePrice_5 = price;
        }
		else
		{
			// IDs matching neither a continue ID nor a ship are ignored; a ship match updates its
			// price and broadcasts the ship ID.
			ShipProto proto = GlobalData.GetShipProtoData(productid);
			if (proto != null)
			{
				proto.mMoneyPrice = price;
				EventMgr.FireEvent("ShipPriceChanged", proto.mID.ToString());
			}
		}	
	}
	
	// 第三方登陆成功
	public void OnThirdPartLoginSuccess()
	{
		mThirdPartLoginDone = true;
	}

    public float GetBuyContinuePrice(int curCount)
    {
        // Returns 0 for counts outside 0..4, the same range BuyContinue accepts.
        if (curCount == 0)
            return cContinuePrice_1;
        else if (curCount == 1)
            return cContinuePrice_2;
        else if (curCount == 2)
            return cContinuePrice_3;
        else if (curCount == 3)
            return cContinuePrice_4;
        else if (curCount == 4)
            return cContinuePrice_5;
        else
            return 0.0f;
    }
	
	#region YY Billing
	public void OnCMBillingResult(string resultStr)
	{
		// Hiding first means even a malformed result clears the waiting mask.
		HideBlackMask();
		
		string[] strarray = resultStr.Split("|".ToCharArray());
		if (strarray.Length != 2)
		{
			Debug.LogError("OnCMBillingResult received an invalid param:" + resultStr);
			return;
		}

		// Expects "productID|status"; only status "1" counts as success, and any other value takes
		// the failure branch.
		if (strarray[1] == "1")
		{
			// remove ad
			if (cRemoveAdID == strarray[0])
			{
				GlobalData.mInstance.SetRemoveResultAD();
				Umeng.GA.Pay (1, Umeng.GA.PaySource.AppStore, "RemoveAD", 1, 1);
			}
			else if (cContinueID_1 == strarray[0]
				     || cContinueID_2 == strarray[0]
				     || cContinueID_3 == strarray[0]
                     || cContinueID_4 == strarray[0]
                     || cContinueID_5 == strarray[0])
			{
				EventMgr.FireEvent("BuyContinueDone", string.Empty);

                // Analytics use the current price field, so values pushed by UpdateProductPrice
                // are reported instead of the defaults.
                if (cContinueID_1 == strarray[0])
                {
                    Umeng.GA.Pay (cContinuePrice_1, Umeng.GA.PaySource.YinYou, "续航1", 1, 1);
                    TDGAItem.OnPurchase(cContinueID_1, 1, cContinuePrice_1);
                }
                else if (cContinueID_2 == strarray[0])
                {
                    Umeng.GA.Pay (cContinuePrice_2, Umeng.GA.PaySource.YinYou, "续航2", 1, 1);
                    TDGAItem.OnPurchase(cContinueID_2, 1, cContinuePrice_2);
                }
                else if (cContinueID_3 == strarray[0])
                {
                    Umeng.GA.Pay (cContinuePrice_3, Umeng.GA.PaySource.YinYou, "续航3", 1, 1);
                    TDGAItem.OnPurchase(cContinueID_3, 1, cContinuePrice_3);
                }
                else if (cContinueID_4 == strarray[0])
                {
                    Umeng.GA.Pay (cContinuePrice_4, Umeng.GA.PaySource.YinYou, "续航4", 1, 1);
                    TDGAItem.OnPurchase(cContinueID_4, 1, cContinuePrice_4);
                }
                else if (cContinueID_5 == strarray[0])
                {
                    Umeng.GA.Pay (cContinuePrice_5, Umeng.GA.PaySource.YinYou, "续航5", 1, 1);
                    TDGAItem.OnPurchase(cContinueID_5, 1, cContinuePrice_5);
                }
            
			}
			else if (cFillEnergyID == strarray[0])
			{
				EventMgr.FireEvent("BuyFillEnergyDone", "success");
				
				Umeng.GA.Pay (cFillEnergyPrice, Umeng.GA.PaySource.YinYou, "能量蓄满", 1, 1);
				
				TDGAItem.OnPurchase(cFillEnergyID, 1, cFillEnergyPrice);
			}
			else 
			{
				// ship
				ShipProto proto = GlobalData.GetShipProtoData(strarray[0]);
				if (proto != null)
				{
					// The ship is granted before analytics, using its current mMoneyPrice.
					GlobalData.BuyShipSuccess(proto.mID);
					
					Umeng.GA.Pay (proto.mMoneyPrice, Umeng.GA.PaySource.YinYou, "Ship" + proto.mID.ToString(), 1, 1);
					TDGAItem.OnPurchase(proto.mIapID, 1, proto.mMoneyPrice);
				}
			}
		}
		else
		{
			// Only fill-energy failures are reported; other failed purchases just hide the mask.
			if (cFillEnergyID == strarray[0])
			{
				EventMgr.FireEvent("BuyFillEnergyDone", "failed");
			}
		}
	}
	#endregion
}
