/*
 * Runs the pre-game ready phase. On enable it either plays a guide, counted in the PlayerPrefs key
 * "GuideShowCnt", or shows the fill-energy dialog. The guide path chains ShowGuideProcess into
 * ReadyProcess, which fades the game background in and then asks GameLogic to switch to EGS_Game.
 * The dialog path reaches the same switch through the close button or the "BuyFillEnergyDone"
 * event. Switching state deactivates this object, so OnDisable hides readyUI and unregisters the
 * handler.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GS_Ready : MonoBehaviour {
	public GameObject readyUI;
	public SpriteRenderer blackMask;
	public SpriteRenderer gameBg;
	public GameObject gameGuide;
	public Image guideBlack;
	public Image guideImg;
	public Text	clickScreenTip;
	
	private bool bCanTouchSkipGuide;
	private bool bSkipTouched;

	public GameObject animPluto;

	public GameObject fillEnergyDialog;

	// Use this for initialization
	void OnEnable ()
	{
		Debug.Log("Ready State");
		EventMgr.AddEventHandler("BuyFillEnergyDone",OnBuyFillEnergyDone);

		readyUI.SetActive(true);
		animPluto.SetActive(false);

		// Both sprites start fully transparent, so ReadyProcess raises gameBg alpha from 0.
		Color tmpColor = blackMask.color;
		tmpColor.a = 0.0f;
		blackMask.color = tmpColor;

		tmpColor = gameBg.color;
		tmpColor.a = 0.0f;
		gameBg.color = tmpColor;

		gameGuide.SetActive(false);
		clickScreenTip.gameObject.SetActive(false);
		blackMask.gameObject.SetActive(false);

		int iShowCnt = PlayerPrefs.GetInt("GuideShowCnt",0);
		// Stored counts 0 and 1 show the guide, so it appears on the first two entries; from 2 on,
		// the dialog is shown instead.
		if(iShowCnt <= 1)
		{
			fillEnergyDialog.SetActive(false);
			//opening
			bCanTouchSkipGuide = false;
			bSkipTouched = false;
			PlayerPrefs.SetInt("GuideShowCnt", iShowCnt + 1);
			StartCoroutine(ShowGuideProcess());
		}
		else
		{
			fillEnergyDialog.SetActive(true);
		}
	}

	void OnDisable()
	{
		readyUI.SetActive (false);
		EventMgr.RemoveEventHandler("BuyFillEnergyDone",OnBuyFillEnergyDone);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Taps only count once ShowGuideProcess has shown the tip, so input during its first
		// second is ignored.
		if(bCanTouchSkipGuide)
		{
			if(Input.touchCount > 0)
			{
				bSkipTouched = true;
			}
			else if(Input.GetMouseButtonDown(0))
			{
				bSkipTouched = true;
			}
		}
	}

	IEnumerator ReadyProcess()
	{
		yield return new WaitForSeconds(0.5f);

		Color tmpColor = gameBg.color;

		while (true)
		{
			tmpColor.a += Time.deltaTime;
			gameBg.color = tmpColor;
			if(tmpColor.a >= 1.0f)
			{
				break;
			}
			yield return null;
		}

		readyUI.SetActive (false);
		GameLogic.mInstance.SwitchState (EGameState.EGS_Game);
	}

	IEnumerator ShowGuideProcess()
	{
		gameGuide.SetActive(true);
		clickScreenTip.gameObject.SetActive(false);
		yield return new WaitForSeconds(1.0f);
		clickScreenTip.gameObject.SetActive(true);
		bCanTouchSkipGuide = true;

		// Polls every 0.2 s up to 30 times, so the guide stays at most about 6 s unless a tap ends
		// it sooner.
		int tCount = 0;
		while(tCount < 30)
		{
			yield return new WaitForSeconds(0.2f);
			if(bSkipTouched)
			{
				break;
			}
			tCount ++;
		}

		Color tmpColor = guideBlack.color;
		while (true)
		{
			// Fades at 2 alpha per second, so from 1.0 this takes about 0.5 s.
			tmpColor.a -= 2.0f * Time.deltaTime;
			if(tmpColor.a <= 0.0f)
			{
				break;
			}
			guideBlack.color = tmpColor;
			guideImg.color = tmpColor;
			clickScreenTip.color = tmpColor;
			yield return null;
		}
		gameGuide.SetActive(false);

		StartCoroutine(ReadyProcess());
	}

	public void OnBuyFillEnergyBtn()
	{
		IAPManager.mInstance.BuyFillEnergy();
	}
	public void OnCloseFillEnergyBtn()
	{
		fillEnergyDialog.SetActive(false);
		readyUI.SetActive (false);
		GameLogic.mInstance.SwitchState (EGameState.EGS_Game);
	}

	public void OnBuyFillEnergyDone(string param)
	{
		if(param == "success")
		{
			GS_Game.sPreFillEnergy = true;
		}
		else
		{
			GS_Game.sPreFillEnergy = false;
		}
		fillEnergyDialog.SetActive(false);
		readyUI.SetActive (false);
		GameLogic.mInstance.SwitchState (EGameState.EGS_Game);
	}
}
