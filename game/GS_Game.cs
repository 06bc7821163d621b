/*
 * Runs one round of a two-lane dodging game. Two copies of the chosen ship each hop between two
 * anchors, one ship per screen half, while rocks and energy fall past them, and only gems fall
 * during the worm-hole phase. OnEnable resets the round and spawns the ships. Each frame, Update
 * moves the falling objects, returns those that leave the bottom to per-kind pools, reads taps,
 * ramps speed and spawn rate from GameState.stateTime, and spawns a pair of objects when the timer
 * runs out. Ship hits arrive through OnCollision, which scores pickups, feeds the combo and the
 * worm-hole bar, and on a rock either uses up a shield hit or ends the run through OnGameEnd or
 * the continue dialog. Accepting the continue respawns the ships and auto-fills the bar into a
 * worm hole.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GS_Game : MonoBehaviour
{
	/// <summary>
	/// Shown in OnEnable and hidden in OnDisable, so the game UI is only visible while this state
	/// is active.
	/// </summary>
	public GameObject uiObject;
	
	/// <summary>
	/// The three prefabs below are only instantiated when the matching pool is empty; otherwise a
	/// pooled object is reused.
	/// </summary>
	public GameObject rockPrefab;
	public GameObject energyPrefab;
	public GameObject gemPrefab;
	
	/// <summary>
	/// Both ships are instances of the same prefab, and CreateShips destroys and recreates them on
	/// each enable and each continue.
	/// </summary>
	private GameObject leftShipObj;
	private GameObject rightShipObj;
	
	/// <summary>
	/// Spawn points for falling objects. The left lane uses leftleft or leftright and the right
	/// lane uses rightleft or rightright, picked 50/50 for each spawn.
	/// </summary>
	public Transform leftleft_CreateRockPos;
	public Transform leftright_CreateRockPos;
	public Transform rightleft_CreateRockPos;
	public Transform rightright_CreateRockPos;
	
	/// <summary>
	/// Ship anchors. The left ship moves between leftleft and leftright, and the right ship between
	/// rightleft and rightright. The x of rightleft minus 0.1 also divides the two lanes when
	/// choosing leftSpeedRatio or rightSpeedRatio.
	/// </summary>
	public Transform leftleft_ShipPos;
	public Transform leftright_ShipPos;
	public Transform rightleft_ShipPos;
	public Transform rightright_ShipPos;

	public GameObject explodeEffectPrefab;
	public GameObject rockExplodeEffectPrefab;
	
	/// <summary>
	/// Set to half alpha while paused and faded from 0 to about 0.5 before the result screen.
	/// </summary>
	public SpriteRenderer blackMask;
	
	public SpriteRenderer gameBg;
	public SpriteRenderer gameBg2;

	public BackgroundStarMove backgroundStarMoveCtrl;
	
	public GameObject pauseBtnObj;	//pause button object
	public GameObject resumeBtnObj; //resume button object
	public Text scoreText;			//score text

	public GameObject addScorePrefab;
	public GameObject addScore2Prefab;

	public GameObject wormHoleEffect;
	public Slider wormHoleProgress;

	public AudioClip sndShipFly;

	public AudioClip[] sndGetEnergy;	//get energy sound
	/// <summary>
	/// Index of the next clip in sndGetEnergy. It wraps to 0 when it reaches the array length, so
	/// pickups cycle through the clips in order.
	/// </summary>
	private int getEnergySndIdx;

	public AudioClip sndExplode;		//explode sound

	public GameObject energyExplodeEffectPref;	//energy explode effect prefab
	public GameObject gemExplodeEffectPref;

	public GameObject comboUIObj;
	public Text comboScoreText;
	/// <summary>
	/// Energies caught without missing one, counted up by energy pickups and reset to 0 by a missed
	/// energy or a fatal crash.
	/// </summary>
	private int comboCnt;
	/// <summary>
	/// The bonus derived from comboCnt in UpdateComboScoreText. It is only added to curScore when
	/// the combo breaks.
	/// </summary>
	private int comboScore;

	public AudioSource comboSound;
	public AudioSource comboBreakSound;
	
	/// <summary>
	/// Seconds since the last spawn. Update resets it to 0 each time CreateRockOrEnergy is called.
	/// </summary>
	private float createRockTime;				//CD time before a new rock created
	private float rockAndEnergySpeed = 4f;		//rocks/energys' moving speed
	private float rockAndEnergySpeedInitValue = 4f;
	private float createRockInterval = 1.5f;	//interval for a rock created
	private float createRockIntervalInitValue = 1.5f;
	
	/// <summary>
	/// Full x distance between each ship's two anchors. It is used to scale tween time when a tap
	/// reverses a ship part-way through a move.
	/// </summary>
	private float leftShipMoveDistance;
	private float rightShipMoveDistance;
	
	private int curScore;		//current game score
	/// <summary>
	/// Float accumulator behind curDispScore, so the shown score can rise by fractions of a point
	/// per frame.
	/// </summary>
	private float curDispScoreF;

	private int curDispScore;	//current display score
	private bool gameEnd;		//game over or not
	
	private GameState stateData;
	/// <summary>
	/// True during the worm-hole phase. While set, only gems spawn, objects fall 1.8 times faster,
	/// and the progress bar shows the remaining time.
	/// </summary>
	private bool bInWormHole = false;
	/// <summary>
	/// Counts down from wormHoleTotalStayTime during a worm hole; LeaveWormHole runs when it
	/// reaches 0.
	/// </summary>
	private float wormHoleStayTime = 0f;
	private float enterWormHoleProgress = 0f;
	private int enterWormHoleCurEnergy = 0;
	/// <summary>
	/// Worm-hole length in seconds. It is extended by ships of the IncreaseWormHoleTime type.
	/// </summary>
	private float wormHoleTotalStayTime = 5f;
	/// <summary>
	/// Energy needed to fill the bar. LeaveWormHole raises it by enterWormHoleEnergyAddStep, so the
	/// thresholds go 30, 35, 40 and so on.
	/// </summary>
	private float enterWormHoleMaxEnergy = 30f;

	/// <summary>
	/// Gems caught in the current worm hole, used by the every-second-gem bonus. EnterWormHole
	/// resets it.
	/// </summary>
	private int wormHoleGetGemCounter;

	public GameObject wormHoleEnterTip;
	private int enterWormHoleEnergyAddStep = 5;
	private float wormHoleSpeedRatio = 1.8f;

	public Sprite[] bg1SpriteList;
	public Sprite[] bg2SpriteList;
	
	/// <summary>
	/// Every active falling object in spawn order. Each object's name ("rock", "energy" or "gem")
	/// decides which pool it returns to.
	/// </summary>
	private ArrayList rocksAndEnergysList = new ArrayList();
	private AudioSource audioSource;
	
	/// <summary>
	/// Mobile players read Began-phase touches, and other platforms read the Fire1 button with the
	/// mouse position.
	/// </summary>
	private bool mbMobileDevice = true;
	
	/// <summary>
	/// Taps left of this pixel x steer the left ship, and all other taps steer the right ship.
	/// </summary>
	private float halfScreenWidth = 200f;
	/// <summary>
	/// Each ship's state names the anchor it is heading to, "left" or "right", not where it is now.
	/// </summary>
	private string leftShipState = "left";
	private string rightShipState = "right";
	/// <summary>
	/// Seconds a full anchor-to-anchor move takes. Partial moves get a proportional share of this
	/// time.
	/// </summary>
	private float shipMoveTime = 0.4f;//left and right position change time
	
	//left and right speed ratio
	private float leftSpeedRatio = 1f;//used to change the speed of the left obj
	/// <summary>
	/// Both lane ratios start at 1. LeaveWormHole re-rolls each one to a random value from 0.8 to
	/// 1.3, so after a worm hole the lanes can fall at different speeds.
	/// </summary>
	private float rightSpeedRatio = 1f;
	
	/// <summary>
	/// Inactive objects waiting for reuse. They are taken from index 0 and added at the end.
	/// </summary>
	private ArrayList rockPool = new ArrayList();	//rocks pool
	private ArrayList energyPool = new ArrayList();	//energys pool
	private ArrayList gemPool = new ArrayList();
	
	private ShipProto curSelectShipProto;

	public GameObject iapMaskObject;
	
	public CountDownResume resumeCD;	//count down before game resume

	/// <summary>
	/// Set on a fatal crash so focus changes neither pause nor resume the game. It is cleared one
	/// second after a continue.
	/// </summary>
	private bool gameWillEnd = false;

	/// <summary>
	/// Static flag set by OnContinue. While it is set, Update only animates the worm-hole bar to
	/// full and then enters a worm hole.
	/// </summary>
	public static bool sPreFillEnergy = false;
	private float prefillEnergyPercent = 0f;

	/// <summary>
	/// Time of the last accepted tap on each screen half, used to drop repeat taps less than 0.1
	/// seconds apart.
	/// </summary>
	private float mTouchLeftTime;
	private float mTouchRightTime;

	//called when script loaded
	void  Start()
	{
		//get game state data
		stateData = GetComponent<GameState>();
		
		//check is mobile device or not
		if(Application.platform == RuntimePlatform.IPhonePlayer
		   || Application.platform == RuntimePlatform.Android)
		{
			// Decides once at startup whether input comes from touches or from the mouse.
			mbMobileDevice = true;
		}
		else
		{
			mbMobileDevice = false;
		}
		
		//calculate half screen width
		halfScreenWidth = Camera.main.pixelWidth / 2f;
		
		//set generate interval initial value
		createRockInterval = createRockIntervalInitValue;
		rockAndEnergySpeed = rockAndEnergySpeedInitValue;
		
		//calculate left and right obj move distance
		leftShipMoveDistance = leftright_ShipPos.localPosition.x - leftleft_ShipPos.localPosition.x;
		// Each distance is the right anchor x minus the left anchor x. OnTouchScreen divides
		// remaining distance by it to get a 0 to 1 move ratio.
		rightShipMoveDistance = rightright_ShipPos.localPosition.x - rightleft_ShipPos.localPosition.x;
		
		//get audio source component
		audioSource = GetComponent<AudioSource>();

		// Star background at normal speed. EnterWormHole raises it to 5 and LeaveWormHole sets it
		// back to 1.
		backgroundStarMoveCtrl.speedRatio = 1f;

		wormHoleEnterTip.SetActive(false);

		// Closing the continue dialog ends the run, and accepting it calls OnContinue.
		ContinueDialogMgr.mInstance.SetCallBack(OnContinueDialogClose, OnContinue);
		resumeCD.gameObject.SetActive(false);

		prefillEnergyPercent = 0f;
	}
	
	/// <summary>
	/// Both ships start at the inner anchors, leftright and rightleft, at 0.6 scale with
	/// OnCollision wired in. ShipFlyIn later moves them to the outer anchors.
	/// </summary>
	private void CreateShips()
	{
		GameObject shipPref = GlobalData.GetShipPrefab(GlobalData.sCurUseShipID);
		if(leftShipObj != null)
		{
			Destroy(leftShipObj);
			leftShipObj = null;
		}
		if(rightShipObj != null)
		{
			Destroy(rightShipObj);
			rightShipObj = null;
		}
		
		this.leftShipObj = Instantiate(shipPref);
		this.rightShipObj = Instantiate(shipPref);
		
		leftShipObj.transform.parent = transform;
		rightShipObj.transform.parent = transform;
		
		this.leftShipObj.transform.position = this.leftright_ShipPos.transform.position;
		this.rightShipObj.transform.position = this.rightleft_ShipPos.transform.position;

		leftShipObj.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);	//set size modifier
		rightShipObj.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
		
		leftShipObj.GetComponent<Ship>().SetCollisionCallBack(OnCollision);
		rightShipObj.GetComponent<Ship>().SetCollisionCallBack(OnCollision);
	}
	
	//called when game object active
	void OnEnable()
	{
		Debug.Log("Game State");
		// Without a GameLogic instance the method returns before registering handlers or creating
		// ships, so Update then has no ships to move.
		if(GameLogic.mInstance == null)
		{
			return;
		}
		
		// Removed again in OnDisable, so each enable registers the pair only once.
		EventMgr.AddEventHandler("ShowIAPMask", ShowIAPMask);
		EventMgr.AddEventHandler("HideIAPMask", HideIAPMask);
		
		curSelectShipProto = GlobalData.GetShipProtoData(GlobalData.sCurUseShipID);
		
		//set generate interval initial value
		createRockInterval = createRockIntervalInitValue;
		rockAndEnergySpeed = rockAndEnergySpeedInitValue;

		CreateShips();

		//clear obj list
		rocksAndEnergysList.Clear();
		// Ships stay hidden until ShipFlyIn runs 0.1 seconds later, and OnGameEnd's CancelInvoke
		// can stop that call.
		leftShipObj.SetActive(false);
		rightShipObj.SetActive(false);
		Invoke("ShipFlyIn", 0.1f);
		
		bInWormHole = false;
		enterWormHoleProgress = 0f;
		enterWormHoleCurEnergy = 0;

		// Ships of the ReduceNeedEnergyCnt type start with a head start on the bar. For example, a
		// parameter of 5 gives 5/30, about 0.17, before any pickup.
		if(curSelectShipProto != null && curSelectShipProto.mFuncType == EShipFuncType.ESFT_ReduceNeedEnergyCntForWormHole){
			enterWormHoleCurEnergy += curSelectShipProto.mIntFuncParam;
		}
		UpdateWormHoleProgress();

		if(curSelectShipProto != null && curSelectShipProto.mFuncType == EShipFuncType.ESFT_IncreaseWormHoleTime){
			wormHoleTotalStayTime += curSelectShipProto.mFloatFuncParam;
		}
		
		//init score
		curScore = 0;
		// Score, display score and combo are all reset before the text refresh below, so the round
		// opens showing 0 with the combo panel hidden.
		curDispScore = 0;
		curDispScoreF = 0f;

		comboCnt = 0;

		UpdateScoreText();
		UpdateComboScoreText();

		gameEnd = false;
		// The spawn timer starts at 0, so the first pair appears one createRockInterval (1.5 s)
		// into the round.
		createRockTime = 0f;
		
		uiObject.SetActive(true);
		pauseBtnObj.SetActive(true);
		resumeBtnObj.SetActive(false);

		Umeng.GA.StartLevel("GAME");
	}

	/// <summary>
	/// Places each ship 2.5 units below its outer anchor and tweens it up over 1 second. The states
	/// are set to match the outer anchors so the first tap moves the ships inward.
	/// </summary>
	private void ShipFlyIn()
	{
		this.leftShipObj.SetActive(true);
		this.rightShipObj.SetActive(true);

		Vector3 tmpV3 = leftleft_ShipPos.localPosition;
		tmpV3.y -= 2.5f;
		this.leftShipObj.transform.localPosition = tmpV3;
		iTween.MoveTo(this.leftShipObj, this.leftleft_ShipPos.position, 1f);
		this.leftShipState = "left";

		tmpV3 = rightright_ShipPos.localPosition;
		tmpV3.y -= 2.5f;
		this.rightShipObj.transform.localPosition = tmpV3;
		iTween.MoveTo(this.rightShipObj, this.rightright_ShipPos.position, 1f);
		this.rightShipState = "right";

		// Restores full background alpha, keeping the current RGB, which a worm-hole fade may have
		// changed.
		Color tmpColor = this.gameBg.color;
		tmpColor.a = 1f;
		this.gameBg.color = tmpColor;
		this.gameBg2.color = tmpColor;
		
		this.audioSource.clip = this.sndShipFly;
		this.audioSource.Play();
	}

	//called when game object deactive
	void OnDisable()
	{
		// The null check covers teardown, when the referenced UI object may already be destroyed.
		if(uiObject != null)
		{
			uiObject.SetActive(false);		//disable ui object
		}

		EventMgr.RemoveEventHandler("ShowIAPMask", ShowIAPMask);
		EventMgr.RemoveEventHandler("HideIAPMask", HideIAPMask);

		Umeng.GA.FinishLevel("GAME");
	}

	//called every frame
	void  Update()
	{
		// The whole frame is frozen while the continue dialog is open: no score counting,
		// movement, input or spawning.
		if(ContinueDialogMgr.mInstance.IsShowing()){
			return;
		}

		//update score text
		if(curDispScore < curScore){
			if(gameEnd){
				curDispScoreF += 100f * Time.deltaTime;
			}else{
				curDispScoreF += 10f * Time.deltaTime;
			}
			curDispScore = (int)curDispScoreF;

			if(curDispScore > curScore){
				curDispScore = curScore;
			}

			UpdateScoreText();
		}
		
		//if game end, skip update
		if(gameEnd)
		{
			return;
		}

		// The prefill runs for 1.5 seconds with the bar following min(1, elapsed). The background
		// darkening starts on the single frame the bar crosses 0.5, because the previous frame's
		// value was still at or below 0.5. The return skips movement, input and spawning until the
		// worm hole starts.
		if(sPreFillEnergy){
			prefillEnergyPercent += Time.deltaTime;
			if(wormHoleProgress.value <= 0.5 && prefillEnergyPercent > 0.5){
				StartCoroutine(TurnBgToColor(Color.black));
			}

			if(prefillEnergyPercent > 1.5f){
				EnterWormHole();
				sPreFillEnergy = false;
			}

			wormHoleProgress.value = Mathf.Min(1f, prefillEnergyPercent);
			return;
		}

		//do moving for all obj
		int i=0;
		// The index only advances when nothing was removed, because RemoveAt shifts the next
		// object into the current slot.
		while(i<this.rocksAndEnergysList.Count)
		{
			GameObject go = this.rocksAndEnergysList[i] as GameObject;

			Vector3 tmpV3 = go.transform.localPosition;

			float tmpRatio = 1f;

			// The lane is chosen by world x. Objects left of the right ship's left anchor, minus
			// 0.1, use the left ratio.
			if(go.transform.position.x < rightleft_ShipPos.position.x - 0.1){
				tmpRatio = leftSpeedRatio;
			}else{
				tmpRatio = rightSpeedRatio;
			}

			// For example, at speed 4, deltaTime 0.02 and ratio 1, an object falls 0.08 units
			// normally and 0.144 in a worm hole (times 1.8).
			if(!bInWormHole){
				tmpV3.y -= this.rockAndEnergySpeed * Time.deltaTime * tmpRatio;
			}else{
				tmpV3.y -= this.rockAndEnergySpeed * Time.deltaTime * tmpRatio * wormHoleSpeedRatio;
			}
			
			go.transform.localPosition = tmpV3;
			
			//remove obj
			if(tmpV3.y < -5.7)
			{
				// Objects below y -5.7 are deactivated and pooled by name. Only a missed energy
				// breaks the combo, and the combo bonus is still banked into the score.
				if(go.name == "energy"){
					this.energyPool.Add(go);
					go.SetActive(false);

					OnComboBreak();
					this.comboBreakSound.Play();
				}else if(go.name == "rock"){
					this.rockPool.Add(go);
					go.SetActive(false);
				}else if(go.name == "gem"){
					this.gemPool.Add(go);
					go.SetActive(false);
				}

				this.rocksAndEnergysList.RemoveAt(i);
			}
			else
			{
				i++;
			}
		}
		
		//touch screen handler
		if(mbMobileDevice)
		{
			// Only touches in their Began phase count, so holding a finger down does not
			// retrigger. Several new touches in one frame are each handled.
			for(int idx=0; idx<Input.touchCount; idx++)
			{
				if(Input.touches[idx].phase == TouchPhase.Began)
				{
					OnTouchScreen(Input.touches[idx].position);
				}
			}
		}
		else
		{
			if(Input.GetButtonDown("Fire1"))
			{
				OnTouchScreen(Input.mousePosition);
			}
		}
		
		//calculate moving speed of rock & energy
		if(rockAndEnergySpeed <= 10f){
			// The speed is recomputed as 4 + stateTime * 0.03 while it is at most 10, so at
			// stateTime 100 it is 7. It stops updating on the first frame it passes 10.
			rockAndEnergySpeed = (float)(rockAndEnergySpeedInitValue + (stateData.stateTime * 0.03f));
		}

		if(createRockInterval > 0.5){
			// The interval is 1.5 - stateTime * 0.02, reaching 0.5 at stateTime 50. It freezes
			// once it is at or below 0.5.
			createRockInterval = (float)(createRockIntervalInitValue - (stateData.stateTime * 0.02f));
		}

		this.createRockTime += Time.deltaTime;
		// Outside the worm hole the ramped interval is used. Inside it, pairs spawn every fixed
		// 0.5 seconds.
		if(!bInWormHole){
			if(this.createRockTime >= this.createRockInterval)
			{
				CreateRockOrEnergy();
				this.createRockTime = 0f;
			}
		}else{
			if(this.createRockTime >= 0.5){
				CreateRockOrEnergy();
				this.createRockTime = 0f;
			}
		}

		// Runs after spawning, so an EnterWormHole here pools the pair spawned in this same frame.
		this.UpdateWormHole();
	}
	
	//generate rock or energy
	private void CreateRockOrEnergy()
	{
		// Spawns one object in each lane per call: rn picks the kind and rn2 picks one of the
		// lane's two spawn points. Outside a worm hole the left lane gets a rock 60% of the time.
		int rn = UnityEngine.Random.Range(0, 100);
		int rn2 = UnityEngine.Random.Range(0, 100);
		
		GameObject go;
		if(!bInWormHole){
			if(rn < 60){
				//use rock obj in pool
				if(rockPool.Count > 0){
					go = rockPool[0] as GameObject;
					rockPool.RemoveAt(0);
					
					go.SetActive(true);
				}else{
					go = Instantiate(this.rockPrefab);
				}
				go.name = "rock";
			}else{
				//use energy obj in pool
				if(energyPool.Count > 0){
					go = energyPool[0] as GameObject;
					energyPool.RemoveAt(0);
					
					go.SetActive(true);
				}else{
					go = Instantiate(this.energyPrefab);
				}
				go.name = "energy";
			}
		}else{
			// With less than 0.5 seconds of worm hole left, the method returns before spawning
			// either lane, so no gem appears that the phase could not last long enough to deliver.
			if(this.wormHoleTotalStayTime - this.wormHoleStayTime < 0.5){
				return;
			}

			if(gemPool.Count > 0){
				go = gemPool[0] as GameObject;
				gemPool.RemoveAt(0);
				
				go.SetActive(true);
			}else{
				go = Instantiate(this.gemPrefab);
			}
			go.name = "gem";
		}
		
		// Parented to this object so the localPosition changes in Update move it in this object's
		// space.
		go.transform.parent = gameObject.transform;
		
		//set position randomly
		if(rn2 < 50){
			go.transform.position = this.leftleft_CreateRockPos.transform.position;
		}else{
			go.transform.position = this.leftright_CreateRockPos.transform.position;
		}
		
		this.rocksAndEnergysList.Add(go);
		
		//generate the next rock or energy
		rn = UnityEngine.Random.Range(0, 100);
		rn2 = UnityEngine.Random.Range(0, 100);
		// The right lane gets gems in a worm hole. Otherwise it gets rocks and energy 50/50,
		// unlike the left lane's 60/40.
		if(bInWormHole){
			if(gemPool.Count > 0){
				go = gemPool[0] as GameObject;
				gemPool.RemoveAt(0);
				
				go.SetActive(true);
			}else{
				go = Instantiate(this.gemPrefab);
			}
			go.name = "gem";
		}else if(rn < 50){
			//use rock obj in pool
			if(rockPool.Count > 0){
				go = rockPool[0] as GameObject;
				rockPool.RemoveAt(0);
				
				go.SetActive(true);
			}else{
				go = Instantiate(this.rockPrefab);
			}
			go.name = "rock";
		}else{
			//use energy obj in pool
			if(energyPool.Count > 0){
				go = energyPool[0] as GameObject;
				energyPool.RemoveAt(0);
				
				go.SetActive(true);
			}else{
				go = Instantiate(this.energyPrefab);
			}
			go.name = "energy";
		}
		
		go.transform.parent = gameObject.transform;
		
		//set position randomly
		if(rn2 < 50){
			go.transform.position = this.rightleft_CreateRockPos.transform.position;
		}else{
			go.transform.position = this.rightright_CreateRockPos.transform.position;
		}
		
		this.rocksAndEnergysList.Add(go);
	}
	
	//called when screen touched
	private void OnTouchScreen(Vector3 pos)
	{
		// Screen y is measured from the bottom, so taps within 80 pixels of the top edge are
		// ignored. For example, on an 1136-pixel-high screen a tap at y 1100 is 36 pixels from the
		// top and is dropped.
		if(Screen.height - pos.y < 80){
			return;
		}

		if(pos.x < halfScreenWidth)
		{
			// Per-side debounce: a second tap on the same half within 0.1 seconds is dropped, but
			// the other half is unaffected.
			if(Time.timeSinceLevelLoad - mTouchLeftTime < 0.1){
				return;
			}
			mTouchLeftTime = Time.timeSinceLevelLoad;

			// Reverses the target and times the tween by remaining distance. With a full distance
			// of 2 and the ship 1 unit away, moveRatio is 0.5, so the tween takes 0.2 s. The turn
			// animation starts at 0.5 normalized time at 2.5 times speed.
			if(this.leftShipState == "left")
			{
				this.leftShipState = "right";
				
				float curMoveDistance = this.leftright_ShipPos.localPosition.x - this.leftShipObj.transform.localPosition.x;
				float moveRatio = curMoveDistance / this.leftShipMoveDistance;
				
				iTween.MoveTo(this.leftShipObj, this.leftright_ShipPos.position, moveRatio * this.shipMoveTime);
				
				Animator ani = this.leftShipObj.GetComponent<Animator>();
				ani.Play("ShipTurnRight", -1, 1f - moveRatio);
				ani.speed = 1f / shipMoveTime;

			}
			else
			{
				this.leftShipState = "left";
				
				float curMoveDistance = this.leftShipObj.transform.localPosition.x - this.leftleft_ShipPos.localPosition.x;
				float moveRatio = curMoveDistance / this.leftShipMoveDistance;
				
				iTween.MoveTo(this.leftShipObj, this.leftleft_ShipPos.position, moveRatio * this.shipMoveTime);

				Animator ani = this.leftShipObj.GetComponent<Animator>();
				ani.Play("ShipTurnLeft", -1, 1f - moveRatio);
				ani.speed = 1f / shipMoveTime;
			}
		}
		else
		{
			// Same toggle as the left ship, using the right ship's anchors and its own debounce
			// time.
			if(Time.timeSinceLevelLoad - mTouchRightTime < 0.1){
				return;
			}
			mTouchRightTime = Time.timeSinceLevelLoad;

			if(this.rightShipState == "left")
			{
				this.rightShipState = "right";

				float curMoveDistance = this.rightright_ShipPos.localPosition.x - this.rightShipObj.transform.localPosition.x;
				float moveRatio = curMoveDistance / this.rightShipMoveDistance;
				
				iTween.MoveTo(this.rightShipObj, this.rightright_ShipPos.position, moveRatio * this.shipMoveTime);

				Animator ani = this.rightShipObj.GetComponent<Animator>();
				ani.Play("ShipTurnRight", -1, 1f - moveRatio);
				ani.speed = 1f / shipMoveTime;
			}
			else
			{
				this.rightShipState = "left";
				
				float curMoveDistance = this.rightShipObj.transform.localPosition.x - this.rightleft_ShipPos.localPosition.x;
				float moveRatio = curMoveDistance / this.rightShipMoveDistance;
				
				iTween.MoveTo(this.rightShipObj, this.rightleft_ShipPos.position, moveRatio * this.shipMoveTime);

				Animator ani = this.rightShipObj.GetComponent<Animator>();
				ani.Play("ShipTurnLeft", -1, 1f - moveRatio);
				ani.speed = 1f / shipMoveTime;
			}
		}
	}
	
	//called when collision happened
	private void OnCollision(GameObject ship, GameObject other)
	{
		// Rock, Energy and Gem tags choose the branch. Any other tag is ignored.
		if(other.tag == "Rock")
		{
			// Shield ships survive rocks while hitRockCnt is below the parameter. A blocked hit
			// recycles the rock and empties the worm-hole bar to 0, without the starting bonus.
			if(curSelectShipProto != null && curSelectShipProto.mFuncType == EShipFuncType.ESFT_ProtectCover
			   && ship.GetComponent<Ship>().hitRockCnt < curSelectShipProto.mIntFuncParam){
				//explode
				
				Ship shipCom = ship.GetComponent<Ship>();
				shipCom.hitRockCnt++;
				shipCom.OnHitRock();
				
				rocksAndEnergysList.Remove(other);
				rockPool.Add(other);
				other.SetActive(false);
				
				enterWormHoleCurEnergy = 0;
				UpdateWormHoleProgress();

				//show explode effect
				GameObject expEffect = Instantiate(this.rockExplodeEffectPrefab);
				Vector3 tmpV3 = other.transform.position;
				tmpV3.y -= 0.3f;
				expEffect.transform.position = tmpV3;
				
				// The effect drifts down by speed * 0.6 * lane ratio over 1.5 seconds, so at speed
				// 5 and ratio 1 it moves 3 units.
				float tmpRatio = 1f;
				
				if(tmpV3.x < rightleft_ShipPos.position.x - 0.1){
					tmpRatio = leftSpeedRatio;
				}else{
					tmpRatio = rightSpeedRatio;
				}

				tmpV3.y -= this.rockAndEnergySpeed * 0.6f * tmpRatio;
				iTween.MoveTo(expEffect, iTween.Hash("position", tmpV3, "time", 1.5f, "easetype", iTween.EaseType.linear));

				PlayExplodeSnd();
			}else{
				//show explode effect
				gameWillEnd = true;
				if(!ContinueDialogMgr.mInstance.WillShow()){
					StartCoroutine(OnGameEnd(3.5f));
				}else{
					ContinueDialogMgr.mInstance.DelayShow(1f);
				}

				
				// The animator is stopped and the ship's iTween removed so a pending lane move
				// does not fight the crash tween. The ship then drops 4 units with a random
				// integer x offset from -2 to 1 while spinning to 1030 degrees over 10 seconds.
				ship.GetComponent<Animator>().StopPlayback();
				ship.GetComponent<Animator>().enabled = false;
				ship.GetComponent<Ship>().HideFlare();
				Destroy(ship.GetComponent<iTween>());
				Vector3 tmpV3 = ship.transform.position;
				tmpV3.y -= 4f;
				tmpV3.x += UnityEngine.Random.Range(-2, 2);
				iTween.MoveTo(ship, iTween.Hash("position", tmpV3, "time", 10f));
				iTween.RotateTo(ship, new Vector3(0f, 0f, 1030f), 10f);
				
				GameObject expEffect = Instantiate(this.explodeEffectPrefab);
				expEffect.transform.parent = gameObject.transform;
				tmpV3 = ship.transform.localPosition;
				tmpV3.z -= 0.1f;
				expEffect.transform.localPosition = tmpV3;
				
				PlayExplodeSnd();

				// Banks any combo bonus into the score before the run ends.
				OnComboBreak();
			}
		}
		else if(other.tag == "Energy")
		{
			// Energy gives 1 point, 1 unit of worm-hole energy and 1 combo step. The bar update
			// can push progress to 1, which UpdateWormHole acts on the same or next frame.
			curScore += 1;
			enterWormHoleCurEnergy++;

			rocksAndEnergysList.Remove(other);
			energyPool.Add(other);
			other.SetActive(false);
			
			UpdateWormHoleProgress();
		
			GameObject newScoreObj = Instantiate(this.addScorePrefab);
			newScoreObj.transform.parent = gameObject.transform;
			Vector3 tmpV3 = other.transform.localPosition;
			// The score popup is shifted 0.3 units one way for the left ship and the other way for
			// the right ship.
			if(ship == this.leftShipObj){
				tmpV3.x += 0.3f;
			}else{
				tmpV3.x -= 0.3f;
			}
			tmpV3.z -= 0.1f;
			newScoreObj.transform.localPosition = tmpV3;
			
			PlayGetEnergySnd();

			//show explode effect
			GameObject expEffect = Instantiate(this.energyExplodeEffectPref);
			tmpV3 = other.transform.position;
			tmpV3.y -= 0.3f;
			expEffect.transform.position = tmpV3;
			
			float tmpRatio = 1f;
			
			if(tmpV3.x < rightleft_ShipPos.position.x - 0.1){
				tmpRatio = leftSpeedRatio;
			}else{
				tmpRatio = rightSpeedRatio;
			}

			tmpV3.y -= this.rockAndEnergySpeed * 0.6f * tmpRatio;
			iTween.MoveTo(expEffect, iTween.Hash("position", tmpV3, "time", 1.5f, "easetype", iTween.EaseType.linear));

			comboCnt++;
			UpdateComboScoreText();
		}else if(other.tag == "Gem"){
			// Gems give 2 points but add neither worm-hole energy nor combo steps.
			curScore += 2;
			
			rocksAndEnergysList.Remove(other);
			gemPool.Add(other);
			other.SetActive(false);
			
			GameObject newScoreObj = Instantiate(this.addScore2Prefab);
			newScoreObj.transform.parent = gameObject.transform;
			Vector3 tmpV3 = other.transform.localPosition;
			if(ship == this.leftShipObj){
				tmpV3.x += 0.3f;
			}else{
				tmpV3.x -= 0.3f;
			}
			tmpV3.z -= 0.1f;
			newScoreObj.transform.localPosition = tmpV3;
			
			PlayGetEnergySnd();

			//show explode effect
			GameObject expEffect = Instantiate(this.gemExplodeEffectPref);
			tmpV3 = other.transform.position;
			tmpV3.y -= 0.3f;
			expEffect.transform.position = tmpV3;
			
			float tmpRatio = 1f;
			
			if(tmpV3.x < rightleft_ShipPos.position.x - 0.1){
				tmpRatio = leftSpeedRatio;
			}else{
				tmpRatio = rightSpeedRatio;
			}

			// The effect drift includes the 1.8 worm-hole factor so it keeps pace with the
			// faster-falling gems.
			tmpV3.y -= this.rockAndEnergySpeed * 0.6f * tmpRatio * wormHoleSpeedRatio;
			iTween.MoveTo(expEffect, iTween.Hash("position", tmpV3, "time", 1.5f, "easetype", iTween.EaseType.linear));

			// For Every2Gem ships, every second gem in a worm hole adds the parameter to the
			// score. The extra popup is only shown when the parameter is 1.
			if(curSelectShipProto != null && curSelectShipProto.mFuncType == EShipFuncType.ESFT_Every2Gem_ExtraScore){
				wormHoleGetGemCounter += 1;
				if(wormHoleGetGemCounter >= 2){
					wormHoleGetGemCounter = 0;
					curScore += curSelectShipProto.mIntFuncParam;

					if(curSelectShipProto.mIntFuncParam == 1){
						newScoreObj = Instantiate(this.addScorePrefab);
						newScoreObj.transform.parent = gameObject.transform;
						tmpV3 = other.transform.localPosition;
						tmpV3.x = 0f;
						tmpV3.y += 1.5f;
						tmpV3.z -= 0.1f;
						newScoreObj.transform.localPosition = tmpV3;
					}
				}
			}
		}
	}

	/// <summary>
	/// Uses the single shared AudioSource, so this clip replaces whatever pickup or fly sound was
	/// playing.
	/// </summary>
	private void PlayExplodeSnd(){
		audioSource.clip = this.sndExplode;
		audioSource.volume = 0.7f;
		audioSource.Play();
	}
	
	//called on game end
	IEnumerator OnGameEnd(float delay)
	{
		// gameEnd is set before the wait so Update stops gameplay immediately, and CancelInvoke
		// drops any pending ShipFlyIn or ResetGameWillEnd.
		gameEnd = true;
		CancelInvoke();
		yield return new WaitForSeconds(delay);
		
		//fade in and get score
		Color tmpColor = blackMask.color;
		tmpColor.a = 0f;
		blackMask.color = tmpColor;
		blackMask.gameObject.SetActive(true);
		// Alpha rises at 0.5 per second from 0 and stops just past 0.5, about one second of fade.
		while(tmpColor.a <= 0.5)
		{
			tmpColor.a += 0.5f * Time.deltaTime;
			blackMask.color = tmpColor;
			yield return null;
		}

		for(int i=0; i<rocksAndEnergysList.Count; i++){
			// Leftover objects are destroyed 0.1 seconds apart (0, 0.1, 0.2, ...) rather than
			// pooled.
			Destroy(rocksAndEnergysList[i] as GameObject, i * 0.1f);
		}
		rocksAndEnergysList.Clear();
		
		// The score is handed over before the state switch, which can disable this object and run
		// OnDisable.
		GameLogic.mInstance.score = curScore;
		GameLogic.mInstance.SwitchState(EGameState.EGS_Result);
	}
	
	//update score text
	private void UpdateScoreText()
	{
		scoreText.text = curDispScore.ToString();
	}
	
	public void OnPauseBtn()
	{
		PauseGame();
	}

	/// <summary>
	/// Time.timeScale 0 makes deltaTime 0, freezing falling objects, timers and WaitForSeconds in
	/// the coroutines above.
	/// </summary>
	public void PauseGame(){
		this.blackMask.gameObject.SetActive(true);
		Color tmpColor = this.blackMask.color;
		tmpColor.a = 0.5f;
		this.blackMask.color = tmpColor;
		
		Time.timeScale = 0;
		this.pauseBtnObj.SetActive(false);
		this.resumeBtnObj.SetActive(true);
	}
	
	//called when resume button is pressed
	public void OnResumeBtn()
	{
		// Pressing resume only starts the countdown. DoResume restores time scale, mask and
		// buttons when it finishes.
		resumeCD.gameObject.SetActive(true);
		resumeCD.SetCDFinishCallBack(DoResume);
	}

	//called when game is resume
	public void DoResume()
	{
		//hide black mask
		this.blackMask.gameObject.SetActive(false);
		Color tmpColor = this.blackMask.color;
		tmpColor.a = 0f;
		this.blackMask.color = tmpColor;
		
		Time.timeScale = 1;
		this.pauseBtnObj.SetActive(true);
		this.resumeBtnObj.SetActive(false);
	}
	
	//called when play enter worm hole
	private void EnterWormHole(){
		// The stay timer is refilled and every falling object is pooled by name, so the phase
		// starts on an empty field.
		bInWormHole = true;
		wormHoleStayTime = wormHoleTotalStayTime;

		ShowEnterWormHoleTip();

		for(int i=0; i<rocksAndEnergysList.Count; i++){
			GameObject go = rocksAndEnergysList[i] as GameObject;
			
			if(go.name == "energy"){
				energyPool.Add(go);
			}else if(go.name == "gem"){
				gemPool.Add(go);
			}else{
				rockPool.Add(go);
			}
			go.SetActive(false);
		}
		rocksAndEnergysList.Clear();
		
		wormHoleEffect.SetActive(true);

		// Shakes the camera for 5.5 seconds after a 0.5 second delay, within the default 5 second
		// phase.
		iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("time", 5.5f, "delay", 0.5f, "amount", new Vector3(0.05f, 0.1f, 0)));

		wormHoleGetGemCounter = 0;

		backgroundStarMoveCtrl.speedRatio = 5f;
		leftShipObj.GetComponent<Ship>().ShowInWormHoleEffect();
		rightShipObj.GetComponent<Ship>().ShowInWormHoleEffect();
	}

	private void ShowEnterWormHoleTip(){
		wormHoleEnterTip.SetActive(true);
		Animator ani = wormHoleEnterTip.GetComponent<Animator>();
		ani.Play("EnterWormholeTip", -1, 0);
	}

	IEnumerator TurnBgToColor(Color toColor){
		// Lowers each channel by 0.05 every 0.1 seconds, never below the target. The loop stops
		// after 21 steps, about 2.1 seconds, even if the target is not reached.
		int whileCnt = 0;

		while(this.gameBg.color.r > toColor.r || this.gameBg.color.g > toColor.g || this.gameBg.color.b > toColor.b)
		{
			float r = Mathf.Max(this.gameBg.color.r - 0.05f, toColor.r);
			float g = Mathf.Max(this.gameBg.color.g - 0.05f, toColor.g);
			float b = Mathf.Max(this.gameBg.color.b - 0.05f, toColor.b);
			this.gameBg.color = new Color(r, g, b);
			this.gameBg2.color = this.gameBg.color;
			yield return new WaitForSeconds(0.1f);

			whileCnt++;
			if(whileCnt > 20){
				break;
			}
		}
	}

	/// <summary>
	/// Raises channels by 0.05 every 0.1 seconds, capped at 1, with the same 21-step limit.
	/// </summary>
	IEnumerator TurnBgColorWhite()
	{
		int whileCnt = 0;
		
		while(this.gameBg.color.g < 1f || this.gameBg.color.g < 1f || this.gameBg.color.b < 1f)
		{
			float r = Mathf.Min(1f, this.gameBg.color.r + 0.05f);
			float g = Mathf.Min(1f, this.gameBg.color.g + 0.05f);
			float b = Mathf.Min(1f, this.gameBg.color.b + 0.05f);
			this.gameBg.color = new Color(r, g, b);
			this.gameBg2.color = this.gameBg.color;
			yield return new WaitForSeconds(0.1f);
			
			whileCnt++;
			if(whileCnt > 20){
				break;
			}
		}
	}
	
	//called when play leave worm hole
	private void LeaveWormHole(){
		// Colours snap back to white at once, and the lane speed ratios are re-rolled each time.
		bInWormHole = false;
		
		this.wormHoleEffect.SetActive(false);

		gameBg.color = Color.white;
		gameBg2.color = Color.white;

		leftSpeedRatio = UnityEngine.Random.Range(0.8f, 1.3f);
		rightSpeedRatio = UnityEngine.Random.Range(0.8f, 1.3f);

		enterWormHoleCurEnergy = 0;
		if(curSelectShipProto != null && curSelectShipProto.mFuncType == EShipFuncType.ESFT_ReduceNeedEnergyCntForWormHole){
			enterWormHoleCurEnergy += curSelectShipProto.mIntFuncParam;
		}
		// Each completed worm hole raises the requirement by 5, so the bar fills more slowly each
		// time, for example from 30 to 35.
		enterWormHoleMaxEnergy += enterWormHoleEnergyAddStep;
		
		UpdateWormHoleProgress();

		backgroundStarMoveCtrl.speedRatio = 1f;
		leftShipObj.GetComponent<Ship>().HideInWormHoleEffect();
		rightShipObj.GetComponent<Ship>().HideInWormHoleEffect();

		wormHoleEnterTip.SetActive(false);
	}

	private void ChangeBgColorPhase(){
		// The same index is used in both lists so the two background layers stay paired.
		// bg2SpriteList needs at least as many entries as bg1SpriteList.
		int rn = UnityEngine.Random.Range(0, bg1SpriteList.Length);
		gameBg.sprite = bg1SpriteList[rn];
		gameBg2.sprite = bg2SpriteList[rn];
	}
	
	//update worm holde state
	private void UpdateWormHole()
	{
		// Outside a worm hole, a full bar triggers entry. Inside, the timer counts down and the
		// bar shows the time left.
		if(!bInWormHole){
			wormHoleStayTime -= Time.deltaTime;
			
			if(enterWormHoleProgress >= 1f){
				EnterWormHole();
			}
		}else{
			//change bg color phase
			if(this.wormHoleStayTime >= 2f && (this.wormHoleStayTime - Time.deltaTime < 2f)){
				ChangeBgColorPhase();
				StartCoroutine(TurnBgColorWhite());
			}

			wormHoleStayTime -= Time.deltaTime;
			if(wormHoleStayTime <= 0f){
				LeaveWormHole();
			}

			UpdateWormHoleProgress();
		}
	}
	
	//update progress slider
	private void UpdateWormHoleProgress()
	{
		if(!bInWormHole){
			// Division happens in float because the divisor is a float, so 27/30 gives 0.9 rather
			// than 0.
			enterWormHoleProgress = enterWormHoleCurEnergy / enterWormHoleMaxEnergy;
			wormHoleProgress.value = enterWormHoleProgress;

			// Within 2 of the requirement, for example 28 of 30, the background starts darkening.
			// The green check keeps each later pickup from starting another fade once it has
			// begun.
			if(enterWormHoleMaxEnergy - enterWormHoleCurEnergy <= 2){
				//change bg color
				if(gameBg.color.g >= 0.99f){
					StartCoroutine(TurnBgToColor(Color.black));
				}
			}
		}else{
			// Shows remaining time as a fraction, for example 2.5 of 5 seconds gives 0.5.
			wormHoleProgress.value = wormHoleStayTime / wormHoleTotalStayTime;
		}
	}
	
	/// <summary>
	/// Time of the last pickup sound, used to throttle sounds when several pickups land in the same
	/// instant.
	/// </summary>
	float lastPlayEnergySndTime = 0f;

	//play get energy sound
	private void PlayGetEnergySnd(){
		// Pickup sounds closer than 0.05 seconds apart are dropped, and the clip index does not
		// advance for them.
		if(Time.timeSinceLevelLoad - lastPlayEnergySndTime < 0.05){
			return;
		}
		lastPlayEnergySndTime = Time.timeSinceLevelLoad;

		if(getEnergySndIdx >= this.sndGetEnergy.Length){
			getEnergySndIdx = 0;
		}
		audioSource.clip = sndGetEnergy[getEnergySndIdx];
		audioSource.volume = 0.3f;
		audioSource.Play();
		getEnergySndIdx += 1;
	}

	//called when UI refresh
	private void UpdateComboScoreText(){
		// The combo bonus is the square of whole tens of combo, using integer division. For
		// example, 25 gives 2 * 2 = 4, and 9 gives 0.
		int newComboScore = comboCnt / 10 * (comboCnt / 10);

		if(curSelectShipProto != null && curSelectShipProto.mFuncType == EShipFuncType.ESFT_EachComboLevelUp_ExtraScore){
			// Combo ships add the parameter per combo level, so 25 with a parameter of 3 gives 4 +
			// 6 = 10.
			newComboScore += (comboCnt / 10) * curSelectShipProto.mIntFuncParam;
		}

		// The animation and sound play only when the bonus value changes, including when it drops
		// to 0 on a break.
		if(newComboScore != comboScore){
			comboUIObj.GetComponent<Animator>().Play("ComboScoreAdd", -1, 0f);
			comboSound.Play();
		}

		comboScore = newComboScore;
		
		if(comboScore == 0){
			comboUIObj.SetActive(false);
		}else{
			comboUIObj.SetActive(true);
		}
		comboScoreText.text = comboScore.ToString();
	}

	//called when combo reset to zero
	private void OnComboBreak(){
		// Banks the pending combo bonus into the real score before resetting, so a break never
		// loses earned combo points.
		curScore += comboScore;
		comboCnt = 0;
		comboScore = 0;
		UpdateComboScoreText();
	}

	//when player admit dialog closed
	private void OnContinueDialogClose(){
		StartCoroutine(OnGameEnd(0.5f));
	}

	//when player accept dialog ok button
	private void OnContinue(){
		// Arms the auto-fill sequence in Update and brings in fresh ships. The 1-second delay on
		// ResetGameWillEnd keeps focus events from pausing during the transition.
		sPreFillEnergy = true;
		prefillEnergyPercent = 0f;

		CreateShips();
		
		leftShipObj.SetActive(false);
		rightShipObj.SetActive(false);
		Invoke("ShipFlyIn", 0.1f);

		for(int i=0; i<rocksAndEnergysList.Count; i++){
			GameObject go = rocksAndEnergysList[i] as GameObject;
			
			if(go.name == "energy"){
				energyPool.Add(go);
			}else if(go.name == "gem"){
				gemPool.Add(go);
			}else{
				rockPool.Add(go);
			}
			go.SetActive(false);
		}
		rocksAndEnergysList.Clear();

		Invoke("ResetGameWillEnd", 1f);
	}

	//reset game will end flag
	private void ResetGameWillEnd(){
		gameWillEnd = false;
	}

	//called when app goes to foreground or background
	void OnApplicationFocus(bool focus){
		// Losing focus pauses the game, and regaining it starts the resume countdown. Both are
		// skipped once a fatal crash has occurred.
		if(this.gameWillEnd){
			return;
		}

		if(!focus){
			PauseGame();
		}else{
			OnResumeBtn();
		}
	}

	//called when begin iap buy
	public void ShowIAPMask(string param){
		// Shown and hidden through the "ShowIAPMask" and "HideIAPMask" events registered in
		// OnEnable. The string parameter is not used.
		iapMaskObject.SetActive(true);
	}

	//called when iap buy end
	public void HideIAPMask(string param){
		iapMaskObject.SetActive(false);
	}

}
