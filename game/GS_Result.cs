using UnityEngine;
using System.Collections;
using UnityEngine.UI;
#if UNITY_ANDROID
using CommonPayment;
#endif

public class GS_Result : MonoBehaviour {
	public GameObject uiObject;
	public Text scoreText;
	public Text highScoreText;
	public Text energyCntText;
	public GameObject shipShopBtn;
	public GameObject replayBtn;
	public GameObject shareTitle;
	public GameObject shareBtn;
	public GameObject tipText;
	public Slider scoreProgress;
	public Image scorePlayerTitle;
	public Slider highScoreProgress;
	public Image highScorePlayerTitle;
	public GameObject repairAnimRootObj;
	public DingPlayer dingPlayer;
	public BlinkUIText highScoreBlink;

	private int energyCnt;
	private int extraEnergyCnt;
	private int curShowEnergyCnt;

	private GameObject shipObj;

	private ShipProto curSelectShipProto;

	private int oldHighScore;

	public Animator animPluto;

	public GameObject removeAdBtn;

	public GameObject iapMaskObject;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	void OnEnable ()
	{
		uiObject.SetActive (true);
		animPluto.gameObject.SetActive(true);
		animPluto.Play("PlutoShow");

		if (GameLogic.mInstance == null) {
			return;
		}

		removeAdBtn.SetActive(false);
		iapMaskObject.SetActive(false);

		curSelectShipProto = GlobalData.GetShipProtoData (GlobalData.sCurUseShipID);
		
		int score = GameLogic.mInstance.score;
		int highScore = PlayerPrefs.GetInt ("HighScore", 0);
		bool newBest = false;
		oldHighScore = highScore;
		if (score > highScore) {
			newBest = true;
			highScore = score;
			PlayerPrefs.SetInt ("HighScore", highScore);
			PlayerPrefs.Save();
		}

		//处理得分转化为能量
		energyCnt = GlobalData.sEnergyCnt;
		curShowEnergyCnt = energyCnt;
		//暂时是10分钟转化为一个能量
		int scoreToEnergyCnt = score / 10;
		energyCnt += scoreToEnergyCnt;
		extraEnergyCnt = 0;
		
		//处理飞船带来的额外能量
		if (curSelectShipProto != null) {
			if (curSelectShipProto.mFuncType == EShipFuncType.ESFT_ScoreToEnergy_AddEnergy) {
				extraEnergyCnt = curSelectShipProto.mIntFuncParam;
			}
		}
		GlobalData.SetEnergyCount (energyCnt + extraEnergyCnt);

		energyCntText.text = "X" + curShowEnergyCnt.ToString ();
		Umeng.GA.Bonus(scoreToEnergyCnt + extraEnergyCnt, Umeng.GA.BonusSource.游戏奖励);

		scoreProgress.value = 0;
		scorePlayerTitle.sprite = null;
		scoreText.text = "0";

		highScorePlayerTitle.sprite = TitleMgr.mInstance.GetTitleImg (oldHighScore);
		highScoreProgress.value = TitleMgr.mInstance.CalculatePercent (oldHighScore);
		highScoreText.text = oldHighScore.ToString ();
		shipShopBtn.SetActive (false);
		replayBtn.SetActive (false);
		shareTitle.SetActive(false);
		shareBtn.SetActive(false);
		tipText.SetActive(false);
		StartCoroutine (ShowProcess (score, highScore, newBest));

		//播放当前飞船的修复动画
		shipObj = GameObject.Instantiate(curSelectShipProto.mShipPrefab);
		shipObj.transform.parent = repairAnimRootObj.transform;
		shipObj.transform.position = Vector3.zero;
		shipObj.GetComponent<Ship>().HideFlare();
		GameObject tmpAnimObj = GameObject.Instantiate(curSelectShipProto.mShipRepairAnimPrefab);
		tmpAnimObj.transform.parent = shipObj.transform;
		tmpAnimObj.transform.localPosition = Vector3.zero;

		EventMgr.AddEventHandler ("OnBuyRemoveAdSucc", OnAdRemoved);
		EventMgr.AddEventHandler ("ShowIAPMask", ShowIAPMask);
		EventMgr.AddEventHandler ("HideIAPMask", HideIAPMask);
		EventMgr.AddEventHandler ("ADAddEnergy", OnADAddEnergy);
	}

	void OnDisable()
	{
		EventMgr.RemoveEventHandler ("EnergyCntChanged", OnEnergyCntChanged);
		EventMgr.RemoveEventHandler ("OnBuyRemoveAdSucc", OnAdRemoved);
		EventMgr.RemoveEventHandler ("ShowIAPMask", ShowIAPMask);
		EventMgr.RemoveEventHandler ("HideIAPMask", HideIAPMask);
		EventMgr.RemoveEventHandler ("ADAddEnergy", OnADAddEnergy);

		if (uiObject != null) {
			uiObject.SetActive (false);
		}
	}

	IEnumerator ShowProcess(int curScore, int highScore, bool newBest)
	{
		float curDisplayScore = 0.0f;
		float curDisplayHighScore = oldHighScore;

		yield return null;

		int tmpInt = 0;

		//逐渐累加显示当前得分
		while (curDisplayScore < curScore) {
			curDisplayScore += Time.deltaTime * 60.0f;
			tmpInt = (int)curDisplayScore;
			
			scoreText.text = tmpInt.ToString ();
			scoreProgress.value = TitleMgr.mInstance.CalculatePercent (tmpInt);
			scorePlayerTitle.sprite = TitleMgr.mInstance.GetTitleImg (tmpInt);
			scorePlayerTitle.SetNativeSize();
			dingPlayer.PlayDing1();
			yield return null;
		}

		scoreText.text = curScore.ToString ();
		scoreProgress.value = TitleMgr.mInstance.CalculatePercent (curScore);
		scorePlayerTitle.sprite = TitleMgr.mInstance.GetTitleImg (curScore);
		scorePlayerTitle.SetNativeSize();
		
		while (curDisplayHighScore < highScore) {
			curDisplayHighScore += Time.deltaTime * 60.0f;
			tmpInt = (int)curDisplayHighScore;
			
			highScoreText.text = tmpInt.ToString ();
			highScoreProgress.value = TitleMgr.mInstance.CalculatePercent (tmpInt);
			highScorePlayerTitle.sprite = TitleMgr.mInstance.GetTitleImg (tmpInt);
			highScorePlayerTitle.SetNativeSize();
			yield return null;
		}
		
		highScoreText.text = highScore.ToString ();
		highScoreProgress.value = TitleMgr.mInstance.CalculatePercent (highScore);
		highScorePlayerTitle.sprite = TitleMgr.mInstance.GetTitleImg (highScore);
		highScorePlayerTitle.SetNativeSize();
		if(newBest)
		{
			yield return new WaitForSeconds(0.5f);
			highScoreBlink.Blink(4.0f, 0.5f);
		}

		yield return new WaitForSeconds (0.5f);
		shipShopBtn.SetActive (true);
		yield return new WaitForSeconds (0.3f);
		replayBtn.SetActive (true);
		yield return new WaitForSeconds (0.3f);
		shareBtn.SetActive(true);
		yield return new WaitForSeconds (0.3f);
		shareTitle.SetActive(true);
		yield return new WaitForSeconds (0.3f);
		tipText.SetActive(true);

		//逐渐增加能量
		yield return new WaitForSeconds (1.0f);

		int deltaEnergy = 0;
		while (curShowEnergyCnt < energyCnt) {
			deltaEnergy = Mathf.Max(1, (int)(30 * Time.deltaTime));
			curShowEnergyCnt += deltaEnergy;
			if (curShowEnergyCnt > energyCnt) {
				curShowEnergyCnt = energyCnt;
			}
			energyCntText.text = "X" + curShowEnergyCnt.ToString ();
			dingPlayer.PlayDing1();
			yield return null;
		}

		yield return new WaitForSeconds (1.0f);

		//处理飞船带来的能量增长
		while (curShowEnergyCnt < (energyCnt + extraEnergyCnt)) {
			deltaEnergy = 1;
			curShowEnergyCnt += deltaEnergy;
			if (curShowEnergyCnt > (energyCnt + extraEnergyCnt)) {
				curShowEnergyCnt = (energyCnt + extraEnergyCnt);
			}
			energyCntText.text = "X" + curShowEnergyCnt.ToString ();
			dingPlayer.PlayDing1();
			yield return new WaitForSeconds(0.3f);
		}
	}

	public void OnClickReplay()
	{
		animPluto.Play("PlutoHide");
		Invoke("RestartGame", 0.3f);
	}

	void RestartGame()
	{
		Application.LoadLevel ("Game");
	}

	public void OnClickShareBtn()
	{
		EventMgr.AddEventHandler ("EnergyCntChanged", OnEnergyCntChanged);
		SocialMgr.mInstance.OpenShareDlg ();
	}
	
	public void OnClickShopBtn()
	{
		Application.LoadLevel ("Shop");
	}

	void MakeShipMoveAnim()
	{
		Vector3 startPos = new Vector3 (1.44f, -6.6f, -9.5f);
		shipObj.transform.parent = gameObject.transform;
		shipObj.transform.localScale = new Vector3(1,1,1);
		shipObj.transform.position = startPos;
		startPos.y = 6.6f;

		iTween.MoveTo (shipObj, iTween.Hash ("position", startPos, "time", 25.0f,  "easetype", iTween.EaseType.linear));

		Invoke ("MakeShipMoveAnim", 26.0f);
	}

	public void OnEnergyCntChanged(string param)
	{
		energyCntText.text = "X" + GlobalData.sEnergyCnt.ToString ();
		dingPlayer.PlayDing1 ();
	}

	public void OnRemoveAdBtn()
	{
		IAPManager.mInstance.BuyRemoveAD ();
	}

	public void OnADAddEnergy(string param)
	{
		energyCntText.text = "X" + GlobalData.sEnergyCnt.ToString ();
		dingPlayer.PlayDing1 ();
	}

	void OnAdRemoved(string param)
	{
		removeAdBtn.SetActive (false);
	}

	public void ShowIAPMask(string param)
	{
		iapMaskObject.SetActive (true);
	}

	public void HideIAPMask(string param)
	{
		iapMaskObject.SetActive (false);
	}
}
