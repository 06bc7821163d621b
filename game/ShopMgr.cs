/*
 * Drives the ship shop screen. When enabled, it subscribes to global events, selects the ship in
 * use and fills a detail panel with that ship's name image, descriptions, prices and an animated
 * copy of its prefab. Buttons buy the ship with energy or through IAPManager, or make it the ship
 * in use. Events for ownership, energy and price changes refresh the buttons, the energy count
 * and, for drive changes, the ShipSelection slots. The IAP mask disables scrolling while it is
 * shown.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ShopMgr : MonoBehaviour
{
	public Text energyCntText;
	public Image detailNameImg;
	public Text detailDescText;
	public Text detailFuncDescText;
	public Button detailDriveBtn;
	public Button detailEnergyBuyBtn;
	public Text detailEnergyPriceText;
	public Button detailMoneyBuyBtn;
	public Text detailMoneyPriceText;
	public Transform detailShipCreatePos;
	private GameObject detailShip;
	private int curSelectShipID;
	private int curSelectShipNeedEnergy;
	/// <summary>
	/// Handle of the ship-swap animation, cleared when it finishes; a new selection stops it before
	/// starting another, so two swaps never run at once.
	/// </summary>
	private Coroutine curRunningCreateShipCoroutine;
	public ShipSelection[] shipSelection;
	
	public GameObject scrollUpArrow;
	public GameObject scrollDownArrow;
	public ScrollControl scrollCtrl;
	public GameObject iapMaskObject;
	public GameObject restoreBtn;
	
	void Start ()
	{
		iapMaskObject.SetActive(false);
		scrollCtrl.onScrollValueChangedCallBack = OnScrollValueChanged;
		restoreBtn.SetActive(false);
	}

	void OnEnable()
	{
		EventMgr.AddEventHandler("ShipOwnStateChanged", OnShipOwnStateChanged);
		EventMgr.AddEventHandler("DriveStateChanged", OnDriveStateChanged);
		EventMgr.AddEventHandler("EnergyCntChanged", OnEnergyCntChanged);
		EventMgr.AddEventHandler("ShipPriceChanged", OnShipPriceChanged);
		EventMgr.AddEventHandler("ShowIAPMask", ShowIAPMask);
		EventMgr.AddEventHandler("HideIAPMask", HideIAPMask);
		// Each time the shop opens, it starts on the ship in use, not the last one browsed.
		curSelectShipID = GlobalData.sCurUseShipID;
		LoadShipDetailInfo(curSelectShipID);
		UpdateTitleInfo();
		scrollUpArrow.SetActive(false);
	}

	void OnDisable()
	{
		EventMgr.RemoveEventHandler("ShipOwnStateChanged", OnShipOwnStateChanged);
		EventMgr.RemoveEventHandler("DriveStateChanged", OnDriveStateChanged);
		EventMgr.RemoveEventHandler("EnergyCntChanged", OnEnergyCntChanged);
		EventMgr.RemoveEventHandler("ShipPriceChanged", OnShipPriceChanged);
		EventMgr.RemoveEventHandler("ShowIAPMask", ShowIAPMask);
		EventMgr.RemoveEventHandler("HideIAPMask", HideIAPMask);
	}

	private void LoadShipDetailInfo(int shipID)
	{
		ShipProto curShipProto = GlobalData.GetShipProtoData(shipID);
		if(curShipProto == null)
		{
			return;
		}
		// Set only after the proto lookup succeeds, so an unknown ID keeps the panel on the
		// previous ship.
		curSelectShipID = shipID;
		if(GlobalData.sIsChinese)
		{
			detailNameImg.sprite = curShipProto.mNameImg_cn;
			detailNameImg.SetNativeSize();
			detailDescText.text = curShipProto.mDesc_cn;
			detailFuncDescText.text = curShipProto.mFuncDesc_cn;
		}
		else
		{
			detailNameImg.sprite = curShipProto.mNameImg_en;
			detailNameImg.SetNativeSize();
			detailDescText.text = curShipProto.mDesc_en;
			detailFuncDescText.text = curShipProto.mFuncDesc_en;
		}

		if(curRunningCreateShipCoroutine != null)
		{
			StopCoroutine(curRunningCreateShipCoroutine);
		}
		curRunningCreateShipCoroutine = StartCoroutine(CreateDetailShip(GlobalData.GetShipPrefab(shipID)));

		detailEnergyPriceText.text = curShipProto.mEnergyPrice.ToString();
		curSelectShipNeedEnergy = curShipProto.mEnergyPrice;
		detailMoneyPriceText.text = curShipProto.mMoneyPrice.ToString();

		UpdateDetailButtonState();
	}

	IEnumerator CreateDetailShip(GameObject newPrefab)
	{
		//先删除以前的图片
		if(detailShip != null)
		{
			// The old ship floats 4 units up over one second and is destroyed as that move ends;
			// the new one starts 9 units below the spot and rises into it.
			Vector3 toPos = detailShipCreatePos.position;
			toPos.y += 4;
			iTween.MoveTo(detailShip, toPos, 1.0f);
			Destroy(detailShip, 1.0f);
		}
		yield return null;

		if(newPrefab != null)
		{
			//创建新的飞船图片
			detailShip = Instantiate(newPrefab);
			Vector3 fromPos = detailShipCreatePos.position;
			fromPos.y -= 9;
			detailShip.transform.position = fromPos;
			detailShip.transform.localScale = new Vector3(1, 1, 1);
			iTween.MoveTo(detailShip, detailShipCreatePos.position, 1.0f);
			//等待飞船移到创建点之后结束
			yield return new WaitForSeconds(0.5f);
		}

		// Reached after the half-second wait, while the new ship still has half a second of its
		// one-second rise left.
		curRunningCreateShipCoroutine = null;
	}

	void UpdateDetailButtonState()
	{
		if(GlobalData.IsShipOwned(curSelectShipID))
		{
			detailEnergyBuyBtn.gameObject.SetActive(false);
			detailMoneyBuyBtn.gameObject.SetActive(false);
			detailDriveBtn.gameObject.SetActive(true);
			// Drive stays visible for the ship already in use, but it is disabled.
			if(curSelectShipID == GlobalData.sCurUseShipID)
			{
				detailDriveBtn.interactable = false;
			}
			else
			{
				detailDriveBtn.interactable = true;
			}
		}
		else
		{
			detailEnergyBuyBtn.gameObject.SetActive(true);
			if(GlobalCfg.IsIAPEnabled())
			{
				detailMoneyBuyBtn.gameObject.SetActive(true);
			}
			else
			{
				detailMoneyBuyBtn.gameObject.SetActive(false);
			}
			// Example: a price of 300 with 250 energy shows the energy buy button disabled; at
			// exactly 300 energy it is enabled, because the test is strictly greater.
			if(curSelectShipNeedEnergy > GlobalData.sEnergyCnt)
			{
				detailEnergyBuyBtn.interactable = false;
			}
			else
			{
				detailEnergyBuyBtn.interactable = true;
			}

			detailDriveBtn.gameObject.SetActive(false);
		}
	}

	void UpdateTitleInfo()
	{
		energyCntText.text = GlobalData.sEnergyCnt.ToString();
	}

	public void OnSelectShipSelection(string strShipID)
	{
		int shipID = int.Parse(strShipID);
		LoadShipDetailInfo(shipID);
	}

	public void OnReturnBtn()
	{
		Invoke("LoadMenuLevel", 0.2f);
	}

	private void LoadMenuLevel()
	{
		Application.LoadLevel("Menu");
	}

	public void OnFreeEnergyBtn()
	{

	}

	public void OnEnergyBuyBtn()
	{
		ShipProto curShipProto = GlobalData.GetShipProtoData(curSelectShipID);
		if(curShipProto == null)
		{
			return;
		}
		// The purchase is reported and the ship passed to BuyShipSuccess only when
		// SpendEnergyCount reports success.
		if(GlobalData.SpendEnergyCount(curShipProto.mEnergyPrice))
		{
			Umeng.GA.Buy("Ship" + curShipProto.mID, 1, curShipProto.mEnergyPrice);
			GlobalData.BuyShipSuccess(curSelectShipID);
		}
	}

	public void OnMoneyBuyBtn()
	{
		IAPManager.mInstance.BuyShip(curSelectShipID);
	}

	public void OnDriveBtn()
	{
		GlobalData.SetCurUseShipID(curSelectShipID);
	}

	public void OnRestoreBtn()
	{
		IAPManager.mInstance.Restore();
	}

	public void OnScrollValueChanged(float newValue)
	{
		// Within 0.05 of either end, the arrow for that direction hides; for example, 0.97 hides
		// the down arrow, while 0.5 shows both.
		if(newValue >= 0.95f)
		{
			scrollDownArrow.SetActive(false);
		}
		else
		{
			scrollDownArrow.SetActive(true);
		}
		if(newValue <= 0.05)
		{
			scrollUpArrow.SetActive(false);
		}
		else
		{
			scrollUpArrow.SetActive(true);
		}
	}

	public void OnShipOwnStateChanged(string param)
	{
		UpdateDetailButtonState();
	}

	public void OnDriveStateChanged(string param)
	{
		UpdateDetailButtonState();
		// Slots listen for ownership changes themselves but not for drive changes, so every slot
		// in shipSelection is refreshed here.
		for(int i = 0; i < shipSelection.Length; i++)
		{
			shipSelection[i].UpdateShipState();
		}
	}

	public void OnEnergyCntChanged(string param)
	{
		UpdateTitleInfo();
		UpdateDetailButtonState();
	}

	public void OnShipPriceChanged(string param)
	{
		// A price change for any other ship is ignored; for the shown ship, the whole panel
		// reloads, which restarts the ship animation too.
		int shipID = int.Parse(param);
		if(shipID == curSelectShipID)
		{
			LoadShipDetailInfo(shipID);
		}
	}

	public void ShowIAPMask(string param)
	{
		iapMaskObject.SetActive(true);
		scrollCtrl.disabled = true;
	}

	public void HideIAPMask(string param)
	{
		iapMaskObject.SetActive(false);
		scrollCtrl.disabled = false;
	}
}
