// The game's scenes, built in code as their scene files would be: the objects, the scripts on them
// with their inspector fields, blank placeholder art, and each Button and Toggle wired to its
// script's handler. Launcher (WaitForStart) is loaded first.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>
	/// Start sets this before any scene is built. StartScene copies it into GlobalCfg.mVersionType,
	/// so a change after the Start scene is built does not reach that config.
	/// </summary>
	public static EVersionType version;

	public static void Start(EVersionType versionType)
	{
		version = versionType;
		// Scenes are registered in this order, and Engine.LoadScene passes a scene's index in that
		// order to OnLevelWasLoaded: Launcher 0, Start 1, Menu 2, Game 3, Shop 4. Reordering these
		// calls renumbers them. Only Launcher is built here; each other scene is built when a load
		// names it.
		Engine.RegisterScene("Launcher", () => Obj("Launcher").AddComponent<WaitForStart>());
		Engine.RegisterScene("Start", StartScene);
		Engine.RegisterScene("Menu", Menu);
		Engine.RegisterScene("Game", Game);
		Engine.RegisterScene("Shop", Shop);
		Engine.LoadScene("Launcher");
	}

	/// <summary>
	/// The parent is set before localPosition, so x and y are relative to the parent, or are world
	/// coordinates for a root. Activity is set last. Engine.Awaken skips scripts whose object is
	/// not active in the hierarchy, so a script built inactive, or under an inactive parent, is not
	/// awakened when the scene loads.
	/// </summary>
	static GameObject Obj(string name, Transform parent = null, float x = 0f, float y = 0f, bool active = true)
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0f);
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// A blank 100 by 100 texture is shown whole, pivot at its centre, at 100 pixels per unit. So
	/// every placeholder sprite measures 1 by 1 world unit (100 px / 100 = 1).
	/// </summary>
	static Sprite Art(string name) { return Sprite.Create(new Texture2D(100, 100) { name = name }, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f), 100f); }

	static SpriteRenderer Spr(string name, Transform parent, float x = 0f, float y = 0f, bool active = true)
	{
		// Each renderer gets its own sprite, named after its object.
		var r = Obj(name, parent, x, y, active).AddComponent<SpriteRenderer>();
		r.sprite = Art(name);
		return r;
	}

	static Text Txt(string name, Transform parent, string text = "", float x = 0f, float y = 0f)
	{
		var t = Obj(name, parent, x, y).AddComponent<Text>();
		t.text = text;
		return t;
	}

	static Image Img(string name, Transform parent) { return Obj(name, parent).AddComponent<Image>(); }
	static Slider Bar(string name, Transform parent, float x = 0f, float y = 0f) { return Obj(name, parent, x, y).AddComponent<Slider>(); }

	static Button Btn(string name, Transform parent, UnityAction onClick, float x = 0f, float y = 0f)
	{
		var b = Obj(name, parent, x, y).AddComponent<Button>();
		// Listeners added in code stay for the object's lifetime. Program's "press" command calls
		// onClick.Invoke, which runs exactly these handlers.
		b.onClick.AddListener(onClick);
		return b;
	}

	static Toggle Tgl(string name, Transform parent, bool on, UnityAction<bool> onChange)
	{
		var t = Obj(name, parent).AddComponent<Toggle>();
		// isOn is set before the listener is added, so giving the toggle its starting state does
		// not call the handler.
		t.isOn = on;
		t.onValueChanged.AddListener(onChange);
		return t;
	}

	/// <summary>
	/// The clip is mono at 44100 Hz, so its length is 44100 times seconds, in samples. The default
	/// half second is 22050 samples and the 60 s music is 2646000; the cast drops any fraction of a
	/// sample.
	/// </summary>
	static AudioClip Clip(string name, float seconds = 0.5f) { return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false); }

	static AudioSource Snd(GameObject go, string clip, float seconds = 0.5f)
	{
		var s = go.AddComponent<AudioSource>();
		s.clip = Clip(clip, seconds);
		return s;
	}

	static Animator Anim(string name, Transform parent, bool active = true) { return Obj(name, parent, 0f, 0f, active).AddComponent<Animator>(); }

	static void Camera()
	{
		// Every scene builds its own camera because LoadScene destroys every root that is not
		// kept.
		var cam = Obj("Main Camera", null, 0f, 0f);
		// The MainCamera tag is what Camera.main looks for; ScrollControl uses Camera.main to turn
		// the pointer into world coordinates.
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
	}

	/// <summary>
	/// ESTET_None by default. In these scenes only the Game scene's top bar sticks to an edge, the
	/// top.
	/// </summary>
	static UIAdapter Adapt(SpriteRenderer r, UIAdapter.EStickToEdgeType stickToV = UIAdapter.EStickToEdgeType.ESTET_None)
	{
		var a = r.gameObject.AddComponent<UIAdapter>();
		a.stickToV = stickToV;
		return a;
	}

	static GameObject Effect(string name, float time = 1.5f)
	{
		// The effect is built as a root and made a prefab asset, so it stays out of the live
		// objects and its AutoDestroy runs only on instances. Lifetime is 1.5 s by default and 1 s
		// for the score pop-ups.
		var fx = Spr(name, null).gameObject;
		fx.AddComponent<AutoDestroy>().time = time;
		return Engine.Prefab(fx);
	}

	static GameObject Falling(string name)
	{
		var go = Spr(name, null).gameObject;
		// The tag equals the name (Rock, Energy or Gem), and Engine.CloneTree copies tags, so
		// every instance keeps it.
		go.tag = name;
		// Lanes are 1.6 apart, more than 0.4 + 0.5 = 0.9, the half-widths of this 0.8 box and the
		// ship's 1 box. So, with the boxes centred on their objects, a falling piece can meet only
		// the ship in its own lane.
		go.AddComponent<Collider>().size = new Vector3(0.8f, 0.8f, 1f);
		return Engine.Prefab(go);
	}

	static GameObject ShipPrefab(int id, EShipFuncType func)
	{
		var go = Spr("ShipType" + id, null).gameObject;
		go.AddComponent<Animator>();
		go.AddComponent<Collider>().size = new Vector3(1f, 1f, 1f);
		// Flare and Particle are plain empty children below the ship, at 0.6 and 0.8 under its
		// centre.
		Obj("Flare", go.transform, 0f, -0.6f);
		Obj("Particle", go.transform, 0f, -0.8f);
		var ship = go.AddComponent<Ship>();
		// Only the ESFT_ProtectCover ship gets a Cover child; coverObject stays null on every
		// other ship.
		if (func == EShipFuncType.ESFT_ProtectCover)
		{
			ship.coverObject = Spr("Cover", go.transform).gameObject;
		}
		// This reference, and coverObject, point at children of the prefab. Engine.Clone remaps
		// such references, so each instance points at its own children.
		ship.inWormHoleEfftct = Spr("InWormHole", go.transform).gameObject;
		return Engine.Prefab(go);
	}

	// One ship for each function; ship 0 is the plain one every player owns.
	static ShipProto[] Ships()
	{
		// funcDesc and intParam are indexed by the enum's position. Each must have at least as
		// many entries as EShipFuncType has values, seven now, or building the Start scene throws
		// IndexOutOfRangeException.
		string[] funcDesc = {
			"A plain ship.",
			"The worm hole needs 10 energy less.",
			"Each worm hole lasts 3 s longer.",
			"A shield takes one rock.",
			"Every second gem scores 1 more.",
			"Each combo level scores 2 more.",
			"5 more energy after each run.",
		};
		int[] intParam = { 0, 10, 0, 1, 1, 2, 5 };
		// Enum.GetValues lists the values in numeric order, so ship i has the function whose value
		// is i. Worked: ship 3 is ESFT_ProtectCover, with a cover child, int parameter 1, energy
		// price 300, money price 3 and store ID "003". Ship 0 costs nothing and has an empty store
		// ID.
		return Enum.GetValues<EShipFuncType>().Select((func, i) => new ShipProto
		{
			mID = i,
			mShipPrefab = ShipPrefab(i, func),
			mIcon = Art("ShipIcon" + i),
			mNameImg_cn = Art("ShipName" + i + "_cn"),
			mNameImg_en = Art("ShipName" + i + "_en"),
			mName_cn = "飞船" + i,
			mName_en = "Ship " + i,
			mDesc_cn = "飞船" + i,
			mDesc_en = "Ship " + i,
			mFuncType = func,
			mIntFuncParam = intParam[i],
			mFloatFuncParam = func == EShipFuncType.ESFT_IncreaseWormHoleTime ? 3f : 0f,
			mFuncDesc_cn = funcDesc[i],
			mFuncDesc_en = funcDesc[i],
			mEnergyPrice = i * 100,
			mMoneyPrice = i,
			mIapID = i == 0 ? string.Empty : "00" + i,
			mShipRepairAnimPrefab = Engine.Prefab(Obj("RepairAnim" + i).AddComponent<Animator>().gameObject),
		}).ToArray();
	}

	// The splash, and the managers that DontDestroy keeps through every scene.
	static void StartScene()
	{
		Camera();
		Spr("Splash", null);
		// All the shared managers sit on this one root object, so it alone decides whether they
		// outlive a scene load.
		var mgr = Obj("Managers");
		mgr.AddComponent<DontDestroy>();
		mgr.AddComponent<EventMgr>();
		mgr.AddComponent<GlobalCfg>().mVersionType = version;
		var data = mgr.AddComponent<GlobalData>();
		// Ships() runs during the build, so the prototypes and their prefab assets exist before
		// any manager on this object gets Awake.
		data.shipProtoData = Ships();
		// Ship 0's prefab is also registered in Engine.resources under the path
		// ShipPrefabs/ShipType0.
		Engine.RegisterResource("ShipPrefabs/ShipType0", data.shipProtoData[0].mShipPrefab);
		mgr.AddComponent<SocialMgr>().shareTexture = new Texture2D(256, 256) { name = "ShareImage" };
		// The only time server listed is the loopback address, where DaytimeServer answers on port
		// 13 once started.
		mgr.AddComponent<TimeMgr>().daytimeServerAry = new[] { "127.0.0.1" };
		var bgm = mgr.AddComponent<BgmCtrl>();
		bgm.music = Snd(mgr, "Bgm", 60f);
		// SoundMgr and StartMgr get the same BgmCtrl. SoundMgr's effect muting skips exactly this
		// music source, so the 60 s track follows only the music switch.
		mgr.AddComponent<SoundMgr>().bgm = bgm;
		mgr.AddComponent<AutoCollect>();

		var iap = Obj("IAPManager");
		iap.AddComponent<DontDestroy>();
		// The waiting mask starts inactive, as a child of the IAPManager object.
		iap.AddComponent<IAPManager>().waitingBlackMask = Spr("WaitingMask", iap.transform, 0f, 0f, false).gameObject;

		// StartMgr sits on its own root without DontDestroy. LoadScene destroys each root that is
		// not kept.
		Obj("StartMgr").AddComponent<StartMgr>().bgm = bgm;
	}

	static void Menu()
	{
		Camera();
		// The background gets a UIAdapter with no edge to stick to.
		Adapt(Spr("MenuBg", null));
		var menu = Obj("MenuMgr").AddComponent<MenuMgr>();
		var ui = Obj("MenuUI").transform;
		Btn("LaunchBtn", ui, menu.OnLaunchBtnClicked, 0f, -1f);
		Btn("ShopBtn", ui, menu.OnClickShopBtn, 0f, -2f);
		Btn("ShareBtn", ui, menu.OnClickShareBtn, -2f, -3.5f);
		Btn("InfoBtn", ui, menu.OnClickInfoBtn, 2f, -3.5f);
		// Of the menu buttons, only the quit button's object is handed to MenuMgr as a field.
		menu.quitBtn = Btn("QuitBtn", ui, menu.OnQuitBtn, 2.5f, 4f).gameObject;
		Btn("MoreGameBtn", ui, menu.OnMoreGameBtn, -2.5f, 4f);
		// The info page is active from the start, with its text and close button as its children.
		menu.infoPage = Anim("InfoPage", ui).gameObject;
		Txt("InfoText", menu.infoPage.transform, "Two ships, two lanes: dodge the rocks, catch the energy.");
		Btn("InfoCloseBtn", menu.infoPage.transform, menu.OnCloseInfoPage, 2f, 3f);
		// The setup toggle starts off, and the music and effect switches start on. Tgl sets these
		// without calling the handlers.
		menu.setupBtn = Tgl("SetupBtn", ui, false, menu.OnSetupBtn);
		menu.setupPanelObj = Obj("SetupPanel", ui);
		menu.musicSwitch = Tgl("MusicSwitch", menu.setupPanelObj.transform, true, menu.OnMusicSwitchBtn);
		menu.sndEffectSwitch = Tgl("SndEffectSwitch", menu.setupPanelObj.transform, true, menu.OnSndEffectSwitchBtn);
	}

	static void Game()
	{
		Camera();
		// Most of the game's UI hangs under this root. Its inactive parts get no Awake until they
		// are first shown.
		var canvas = Obj("Canvas").transform;
		var titles = Obj("TitleMgr").AddComponent<TitleMgr>();
		// needScore rises with the index, one title image each: titleData[i] pairs score 0, 50,
		// 100, 200 or 400 with Title0 to Title4.
		titles.titleData = new[] { 0, 50, 100, 200, 400 }.Select((s, i) => new TitleData { needScore = s, titleImg = Art("Title" + i) }).ToArray();
		var gameBg = Spr("GameBg", null);
		Adapt(gameBg);
		// 9.6 is one background height, the same as BackgroundStarMove's default loopHeight.
		var gameBg2 = Spr("GameBg2", null, 0f, 9.6f);
		// The stars start at y 0. BackgroundStarMove moves them down and lifts them by 9.6 once y
		// reaches -9.6.
		var stars = Spr("Stars", null).gameObject.AddComponent<BackgroundStarMove>();
		// The top bar starts at y 4.5, sticks to the top edge, and gets a -0.3 y offset for a 9:16
		// ratio.
		Adapt(Spr("TopBar", null, 0f, 4.5f), UIAdapter.EStickToEdgeType.ESTET_Top).offsetYWhenRatio9_16 = -0.3f;
		// Built inactive, this one mask is shared by the Ready and Game states.
		var blackMask = Spr("BlackMask", null, 0f, 0f, false);

		var continueMgr = Obj("ContinueDialogMgr").AddComponent<ContinueDialogMgr>();
		// ContinueDialogMgr's Awake hides this dialog, so it is hidden once the scene has loaded
		// even though it is built active.
		continueMgr.dialogObj = Obj("ContinueDialog", canvas);
		continueMgr.priceText = Txt("ContinuePrice", continueMgr.dialogObj.transform);
		Btn("ContinueOkBtn", continueMgr.dialogObj.transform, continueMgr.OnOkBtn, -1f, -1f);
		Btn("ContinueCloseBtn", continueMgr.dialogObj.transform, continueMgr.OnCloseBtn, 1f, -1f);

		// Ready
		var readyState = Obj("ReadyState", null, 0f, 0f, false);
		// Each state object is built inactive, so its scripts awake only when it is first
		// activated. The GameState component records which state the object is.
		readyState.AddComponent<GameState>().gameState = EGameState.EGS_Ready;
		var ready = readyState.AddComponent<GS_Ready>();
		ready.readyUI = Obj("ReadyUI", canvas, 0f, 0f, false);
		ready.blackMask = blackMask;
		ready.gameBg = gameBg;
		ready.gameGuide = Obj("Guide", ready.readyUI.transform, 0f, 0f, false);
		ready.guideBlack = Img("GuideBlack", ready.gameGuide.transform);
		ready.guideImg = Img("GuideImg", ready.gameGuide.transform);
		ready.clickScreenTip = Txt("ClickScreenTip", ready.gameGuide.transform, "Tap the screen", 0f, -3f);
		ready.animPluto = Anim("Pluto", ready.readyUI.transform).gameObject;
		ready.fillEnergyDialog = Obj("FillEnergyDialog", ready.readyUI.transform, 0f, 0f, false);
		// The price text is not stored in any field; it keeps the fixed "1".
		Txt("FillEnergyPrice", ready.fillEnergyDialog.transform, "1");
		Btn("BuyFillEnergyBtn", ready.fillEnergyDialog.transform, ready.OnBuyFillEnergyBtn, -1f, -1f);
		Btn("CloseFillEnergyBtn", ready.fillEnergyDialog.transform, ready.OnCloseFillEnergyBtn, 1f, -1f);

		// Game
		var gameState = Obj("GameState", null, 0f, 0f, false);
		gameState.AddComponent<GameState>().gameState = EGameState.EGS_Game;
		gameState.AddComponent<AudioSource>();
		var game = gameState.AddComponent<GS_Game>();
		var t = gameState.transform;
		game.uiObject = Obj("GameUI", canvas, 0f, 0f, false);
		var gameUI = game.uiObject.transform;
		// The worm-hole bar is a sibling of GameUI under the canvas, not a child. It starts
		// inactive and is the one object listed in GameUI's ControlObjectActive.
		game.wormHoleProgress = Bar("WormHoleProgress", canvas, 0f, 4.2f);
		game.wormHoleProgress.gameObject.SetActive(false);
		game.uiObject.AddComponent<ControlObjectActive>().objects = new[] { game.wormHoleProgress.gameObject };
		game.scoreText = Txt("Score", gameUI, "0", 0f, 4.5f);
		game.pauseBtnObj = Btn("PauseBtn", gameUI, game.OnPauseBtn, 2.8f, 4.5f).gameObject;
		game.resumeBtnObj = Btn("ResumeBtn", gameUI, game.OnResumeBtn).gameObject;
		game.comboUIObj = Anim("Combo", gameUI, false).gameObject;
		game.comboScoreText = Txt("ComboScore", game.comboUIObj.transform);
		game.wormHoleEnterTip = Anim("WormHoleTip", gameUI, false).gameObject;
		game.iapMaskObject = Obj("IAPMask", canvas, 0f, 0f, false);
		// The countdown object starts inactive. CountDownResume's OnEnable resets its text to
		// cdSeconds, 3, each time it is shown.
		game.resumeCD = Obj("ResumeCountDown", canvas, 0f, 0f, false).AddComponent<CountDownResume>();
		game.resumeCD.cdText = game.resumeCD.gameObject.AddComponent<Text>();
		game.rockPrefab = Falling("Rock");
		game.energyPrefab = Falling("Energy");
		game.gemPrefab = Falling("Gem");
		// The four lanes are at x -2.4, -0.8, 0.8 and 2.4, 1.6 apart, two on each side of the
		// middle. Pieces appear at y 6 and ships sit at y -3.5. These positions are local to
		// GameState, which sits at the origin.
		game.leftleft_CreateRockPos = Obj("LeftLeftCreatePos", t, -2.4f, 6f).transform;
		game.leftright_CreateRockPos = Obj("LeftRightCreatePos", t, -0.8f, 6f).transform;
		game.rightleft_CreateRockPos = Obj("RightLeftCreatePos", t, 0.8f, 6f).transform;
		game.rightright_CreateRockPos = Obj("RightRightCreatePos", t, 2.4f, 6f).transform;
		game.leftleft_ShipPos = Obj("LeftLeftShipPos", t, -2.4f, -3.5f).transform;
		game.leftright_ShipPos = Obj("LeftRightShipPos", t, -0.8f, -3.5f).transform;
		game.rightleft_ShipPos = Obj("RightLeftShipPos", t, 0.8f, -3.5f).transform;
		game.rightright_ShipPos = Obj("RightRightShipPos", t, 2.4f, -3.5f).transform;
		game.explodeEffectPrefab = Effect("ExplodeEffect");
		game.rockExplodeEffectPrefab = Effect("RockExplodeEffect");
		game.energyExplodeEffectPref = Effect("EnergyExplodeEffect");
		game.gemExplodeEffectPref = Effect("GemExplodeEffect");
		game.addScorePrefab = Effect("AddScore", 1f);
		game.addScore2Prefab = Effect("AddScore2", 1f);
		game.blackMask = blackMask;
		game.gameBg = gameBg;
		game.gameBg2 = gameBg2;
		game.backgroundStarMoveCtrl = stars;
		game.wormHoleEffect = Spr("WormHoleEffect", null, 0f, 0f, false).gameObject;
		game.sndShipFly = Clip("ShipFly", 1f);
		// Three separate energy pickup clips.
		game.sndGetEnergy = new[] { Clip("GetEnergy1"), Clip("GetEnergy2"), Clip("GetEnergy3") };
		game.sndExplode = Clip("Explode", 1f);
		// Each combo sound is an AudioSource on its own child of GameState, so SoundMgr's effect
		// switch mutes it.
		game.comboSound = Snd(Obj("ComboSound", t), "Combo");
		game.comboBreakSound = Snd(Obj("ComboBreakSound", t), "ComboBreak");
		game.bg1SpriteList = new[] { Art("Bg1_0"), Art("Bg1_1"), Art("Bg1_2") };
		game.bg2SpriteList = new[] { Art("Bg2_0"), Art("Bg2_1"), Art("Bg2_2") };

		// Result
		var resultState = Obj("ResultState", null, 0f, 0f, false);
		resultState.AddComponent<GameState>().gameState = EGameState.EGS_Result;
		var result = resultState.AddComponent<GS_Result>();
		result.uiObject = Obj("ResultUI", canvas, 0f, 0f, false);
		var resultUI = result.uiObject.transform;
		result.scoreText = Txt("ResultScore", resultUI, "0", 0f, 3f);
		result.scoreProgress = Bar("ScoreProgress", resultUI, 0f, 2.6f);
		result.scorePlayerTitle = Img("ScoreTitle", resultUI);
		result.highScoreText = Txt("HighScore", resultUI, "0", 0f, 2f);
		// BlinkUIText flips this Text's enabled flag, and Show prints "(text hidden)" while it is
		// off.
		result.highScoreBlink = result.highScoreText.gameObject.AddComponent<BlinkUIText>();
		result.highScoreBlink.text = result.highScoreText;
		result.highScoreProgress = Bar("HighScoreProgress", resultUI, 0f, 1.6f);
		result.highScorePlayerTitle = Img("HighScoreTitle", resultUI);
		result.energyCntText = Txt("EnergyCnt", resultUI, "X0", 0f, 1f);
		result.shipShopBtn = Btn("ResultShopBtn", resultUI, result.OnClickShopBtn, -2f, -3f).gameObject;
		result.replayBtn = Btn("ReplayBtn", resultUI, result.OnClickReplay, 0f, -3f).gameObject;
		result.shareBtn = Btn("ResultShareBtn", resultUI, result.OnClickShareBtn, 2f, -3f).gameObject;
		result.shareTitle = Txt("ShareTitle", resultUI, "Share", 2f, -2.5f).gameObject;
		result.removeAdBtn = Btn("RemoveAdBtn", resultUI, result.OnRemoveAdBtn, 0f, -4f).gameObject;
		// The cn and en tip lists run in parallel, three tips each, in the same order.
		var tip = Txt("Tip", resultUI, "", 0f, -1.5f).gameObject.AddComponent<TipText>();
		tip.tipTextList_cn = new[] { "点击屏幕左右两边移动飞船。", "收集能量打开虫洞。", "每天分享一次可获得30能量！" };
		tip.tipTextList_en = new[] { "Tap a half of the screen to move its ship.", "Energy opens the worm hole.", "Share the game: 30 energy once a day!" };
		result.tipText = tip.gameObject;
		result.repairAnimRootObj = Obj("RepairAnimRoot", resultUI, 0f, -0.5f);
		result.dingPlayer = Obj("Ding", resultUI).AddComponent<DingPlayer>();
		// The ding clip lasts 0.2 s, and DingPlayer does not restart a ding that is still
		// sounding.
		result.dingPlayer.ding1 = Snd(result.dingPlayer.gameObject, "Ding", 0.2f);
		result.animPluto = Anim("ResultPluto", resultUI);
		result.iapMaskObject = Obj("ResultIAPMask", canvas, 0f, 0f, false);

		var logic = Obj("GameLogic").AddComponent<GameLogic>();
		// The two lists are parallel: index i pairs a state with its object, Ready with
		// ReadyState, Game with GameState and Result with ResultState. They must keep the same
		// order and length.
		logic.gameStateEnumList = new[] { EGameState.EGS_Ready, EGameState.EGS_Game, EGameState.EGS_Result };
		logic.gameStateList = new[] { readyState, gameState, resultState };
		logic.firstGameState = EGameState.EGS_Ready;
	}

	static void Shop()
	{
		Camera();
		Adapt(Spr("ShopBg", null));
		var ui = Obj("ShopUI").transform;
		var shop = Obj("ShopMgr").AddComponent<ShopMgr>();
		shop.energyCntText = Txt("EnergyCnt", ui, "0", 0f, 4.5f);
		shop.detailNameImg = Img("DetailName", ui);
		shop.detailDescText = Txt("DetailDesc", ui, "", 1.2f, 2f);
		shop.detailFuncDescText = Txt("DetailFuncDesc", ui, "", 1.2f, 1.5f);
		shop.detailShipCreatePos = Obj("DetailShipPos", ui, 1.2f, 0f).transform;
		shop.detailDriveBtn = Btn("DriveBtn", ui, shop.OnDriveBtn, 1.2f, -2f);
		shop.detailEnergyBuyBtn = Btn("EnergyBuyBtn", ui, shop.OnEnergyBuyBtn, 0.6f, -3f);
		// Each price text is a child of its buy button, so it moves and hides with that button.
		shop.detailEnergyPriceText = Txt("EnergyPrice", shop.detailEnergyBuyBtn.transform);
		shop.detailMoneyBuyBtn = Btn("MoneyBuyBtn", ui, shop.OnMoneyBuyBtn, 1.8f, -3f);
		shop.detailMoneyPriceText = Txt("MoneyPrice", shop.detailMoneyBuyBtn.transform);
		shop.restoreBtn = Btn("RestoreBtn", ui, shop.OnRestoreBtn, 2.5f, 4.5f).gameObject;
		Btn("ReturnBtn", ui, shop.OnReturnBtn, -2.5f, 4.5f);

		var list = Obj("ShipList", ui);
		shop.scrollCtrl = list.AddComponent<ScrollControl>();
		// topPosY stays 0, so the list moves between y 0 and y 4 and reports y / 4. Dragged up by
		// 2, it reports 0.5.
		shop.scrollCtrl.bottomPosY = 4f;
		// There are seven entries, one per ship in Ships(), standing at y 3 - 1.5i: from 3 for
		// ship 0 down to -6 for ship 6, which a full drag lifts to -2. The lambda's i is a new
		// parameter on each call, so each button passes its own index as a string.
		shop.shipSelection = Enumerable.Range(0, 7).Select(i =>
		{
			var entry = Btn("Ship" + i, list.transform, () => shop.OnSelectShipSelection(i.ToString()), -1.8f, 3f - 1.5f * i).gameObject.AddComponent<ShipSelection>();
			entry.shipID = i;
			entry.shipIcon = Spr("Icon", entry.transform);
			entry.shipName = Spr("Name", entry.transform, 0f, -0.5f);
			entry.lockSignObj = Spr("Lock", entry.transform, 0.5f, 0f).gameObject;
			entry.selectedSignObj = Spr("Selected", entry.transform, -0.5f, 0f).gameObject;
			// The ownership sign is drawn by a renderer on the entry object itself, next to its
			// Button.
			entry.ownSign = entry.gameObject.AddComponent<SpriteRenderer>();
			entry.sprSignOwned_cn = Art("Owned_cn");
			entry.sprSignNotOwn_cn = Art("NotOwn_cn");
			entry.sprSignOwned_en = Art("Owned");
			entry.sprSignNotOwn_en = Art("NotOwned");
			return entry;
		}).ToArray();
		shop.scrollUpArrow = Spr("ScrollUpArrow", ui, -1.8f, 4f).gameObject;
		shop.scrollDownArrow = Spr("ScrollDownArrow", ui, -1.8f, -4.2f).gameObject;
		shop.iapMaskObject = Spr("ShopIAPMask", ui).gameObject;
	}
}
