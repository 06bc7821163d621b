/*
 * Shows one ship's slot in a selection list. LoadData fills the icon, and the name sprite for the
 * current language, from the ship's proto data, then calls UpdateShipState. UpdateShipState sets
 * the lock, selected and ownership signs from global ownership and the ship in use. The slot
 * re-runs UpdateShipState whenever a "ShipOwnStateChanged" event arrives while it is enabled.
 */
using UnityEngine;

public class ShipSelection : MonoBehaviour
{
	public int shipID;

	public SpriteRenderer shipIcon;
	public SpriteRenderer shipName;

	public GameObject lockSignObj;
	public GameObject selectedSignObj;
	public SpriteRenderer ownSign;
	public Sprite sprSignOwned_cn;
	public Sprite sprSignNotOwn_cn;
	public Sprite sprSignOwned_en;
	public Sprite sprSignNotOwn_en;

	void Start ()
	{
		LoadData();
		EventMgr.AddEventHandler("ShipOwnStateChanged", OnShipOwnStateChanged);
	}

	void OnEnable()
	{
		EventMgr.AddEventHandler("ShipOwnStateChanged", OnShipOwnStateChanged);
	}

	void OnDisable()
	{
		EventMgr.RemoveEventHandler("ShipOwnStateChanged", OnShipOwnStateChanged);
	}

	public void LoadData()
	{
		ShipProto curShipProto = GlobalData.GetShipProtoData(shipID);
		// An unknown shipID leaves every sprite and sign as it was set in the scene.
		if(curShipProto == null)
		{
			return;
		}

		shipIcon.sprite = curShipProto.mIcon;
		if(GlobalData.sIsChinese)
		{
			shipName.sprite = curShipProto.mNameImg_cn;
		}
		else
		{
			shipName.sprite = curShipProto.mNameImg_en;
		}

		UpdateShipState();
	}

	public void UpdateShipState()
	{
		if(GlobalData.IsShipOwned(shipID))
		{
			lockSignObj.SetActive(false);
			// Only an owned ship can show the selected sign; a locked ship always hides it.
			if(shipID == GlobalData.sCurUseShipID)
			{
				selectedSignObj.SetActive(true);
			}
			else
			{
				selectedSignObj.SetActive(false);
			}

			if(GlobalData.sIsChinese)
			{
				ownSign.sprite = sprSignOwned_cn;
			}
			else
			{
				ownSign.sprite = sprSignOwned_en;
			}
		}
		else
		{
			lockSignObj.SetActive(true);
			selectedSignObj.SetActive(false);
			if(GlobalData.sIsChinese)
			{
				ownSign.sprite = sprSignNotOwn_cn;
			}
			else
			{
				ownSign.sprite = sprSignNotOwn_en;
			}
		}
	}

	public void OnShipOwnStateChanged(string param)
	{
		UpdateShipState();
	}
}
