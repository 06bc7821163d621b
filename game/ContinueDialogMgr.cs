/*
 * Shows the price of the next continue and reports the player's choice through the two callbacks
 * given to SetCallBack. The OK button only starts a purchase. The dialog closes and the continue
 * callback runs only when EventMgr's BuyContinueDone event arrives while the dialog is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public delegate void ContinueDialogCallBack();

/// <summary>
/// The paid continue after a crash: IAPManager sells five continues a run, each at its own price.
/// </summary>
public class ContinueDialogMgr : MonoBehaviour
{
	public static ContinueDialogMgr mInstance = null;

	public GameObject dialogObj;
	public Text priceText;

	private ContinueDialogCallBack onCloseCallBack;
	private ContinueDialogCallBack onContinueCallBack;
	private int continueCnt = 0;		// 本局已购买的续航次数
	private int maxContinueCnt = 5;

	void Awake()
	{
		// The last instance to awake is the one reachable through mInstance.
		mInstance = this;
		dialogObj.SetActive(false);
	}

	void OnEnable()
	{
		// The dialog listens only while this script is enabled, so a purchase finishing while it
		// is disabled is not counted.
		EventMgr.AddEventHandler("BuyContinueDone", OnBuyContinueDone);
	}

	void OnDisable()
	{
		EventMgr.RemoveEventHandler("BuyContinueDone", OnBuyContinueDone);
	}

	public void SetCallBack(ContinueDialogCallBack onClose, ContinueDialogCallBack onContinue)
	{
		onCloseCallBack = onClose;
		onContinueCallBack = onContinue;
	}

	public bool WillShow()
	{
		// No dialog is offered when in-app purchase is off, or once five continues have been
		// bought this run.
		return GlobalCfg.IsIAPEnabled() && continueCnt < maxContinueCnt;
	}

	public void DelayShow(float delay)
	{
		// Invoke finds Show by its name, so renaming Show stops the dialog from appearing.
		Invoke("Show", delay);
	}

	void Show()
	{
		// The price depends on how many continues were bought: 0 for the first offer, up to 4 for
		// the fifth.
		priceText.text = IAPManager.mInstance.GetBuyContinuePrice(continueCnt).ToString();
		dialogObj.SetActive(true);
	}

	public bool IsShowing()
	{
		return dialogObj.activeSelf;
	}

	// 点击确定按钮: 购买续航, 购买成功后才继续
	public void OnOkBtn()
	{
		IAPManager.mInstance.BuyContinue(continueCnt);
	}

	// 点击关闭按钮
	public void OnCloseBtn()
	{
		dialogObj.SetActive(false);
		onCloseCallBack();
	}

	public void OnBuyContinueDone(string param)
	{
		// A BuyContinueDone event while the dialog is closed is ignored, so a purchase finishing
		// after the player closed the dialog neither counts nor continues.
		if (!IsShowing())
		{
			return;
		}
		dialogObj.SetActive(false);
		continueCnt ++;
		onContinueCallBack();
	}
}
