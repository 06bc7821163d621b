using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts a fresh engine with its own save folder, and plays through the example's scenes.
public abstract class GameTest : IDisposable
{
	protected readonly StringWriter log = new StringWriter();
	protected readonly string saveDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
	readonly TextWriter console = Console.Out;

	protected GameTest()
	{
		Engine.Reset(saveDir);
		Engine.reachability = NetworkReachability.NotReachable;
		UnityEngine.Random.InitState(7);
		GS_Game.sPreFillEnergy = false;
		Console.SetOut(log);
	}

	public void Dispose()
	{
		Console.SetOut(console);
		Assert.Empty(Engine.errors);
	}

	protected static string Do(string command) { return Player.Do(command); }
	protected static GameObject Obj(string name) { return GameObject.Find(name); }
	protected static string TextOf(string name) { return Obj(name).GetComponent<Text>().text; }
	protected static float Bar(string name) { return Obj(name).GetComponent<Slider>().value; }

	// Launcher, splash, then the menu.
	protected static void ToMenu(EVersionType version)
	{
		Scenes.Start(version);
		Do("click 250 700");
		Do("wait 3.6");
	}

	// The menu's launch with the given ship in use, past the guide (shown twice already) to the fill-energy offer.
	protected static void ToFillEnergyOffer(EVersionType version, int shipID = 0)
	{
		PlayerPrefs.SetInt("GuideShowCnt", 2);
		PlayerPrefs.SetInt("sCurUseShipID", shipID);
		PlayerPrefs.SetInt("ownship" + shipID, 1);
		ToMenu(version);
		Do("press LaunchBtn");
		Do("wait 0.3");
	}

	// The game after the fill-energy offer is closed.
	protected static void ToGame(EVersionType version = EVersionType.EVT_None, int shipID = 0)
	{
		ToFillEnergyOffer(version, shipID);
		Do("press CloseFillEnergyBtn");
		Do("wait 1.2");
	}

	// The game after a paid fill-energy offer: the bar fills and the worm hole opens.
	protected static void ToPrefilledGame(int shipID)
	{
		ToFillEnergyOffer(EVersionType.EVT_YinYou, shipID);
		CmBillingAndroid.answerPaid = true;
		Do("press BuyFillEnergyBtn");
	}

	protected static bool Shown(string parent, string child)
	{
		var t = Obj(parent).transform;
		return Enumerable.Range(0, t.childCount).Any(i => t.GetChild(i).gameObject.name == child && t.GetChild(i).gameObject.activeSelf);
	}

	protected static GameObject[] Ships() { return Falling("ShipType").OrderBy(s => s.transform.position.x).ToArray(); }

	protected static GameObject[] Falling(string name)
	{
		var game = Obj("GameState").transform;
		return Enumerable.Range(0, game.childCount).Select(i => game.GetChild(i).gameObject).Where(o => o.activeSelf && o.name.StartsWith(name)).ToArray();
	}

	static bool SlotIsLeft(float x) { return Math.Abs(x) > 1.6f == x < 0; }

	// Plays as a player: each ship dodges the next rock in its slot and goes for the next energy.
	protected static void Play(float seconds, Func<bool> until)
	{
		bool[] onLeftSlot = { true, false };
		float[] lastTap = { -1f, -1f };
		for (int n = 0; n < seconds * 60 && !until(); n++)
		{
			for (int side = 0; side < 2 && Ships().Length == 2; side++)
			{
				float shipY = Ships()[side].transform.position.y;
				var next = Falling("rock").Concat(Falling("energy"))
					.Where(o => (o.transform.position.x < 0) == (side == 0) && o.transform.position.y > shipY - 0.2f && o.transform.position.y < shipY + 2.5f)
					.OrderBy(o => o.transform.position.y).FirstOrDefault();
				if (next == null || Time.time - lastTap[side] < 0.15f || (next.name == "rock") != (SlotIsLeft(next.transform.position.x) == onLeftSlot[side])) continue;
				Engine.MouseDown(side == 0 ? 100 : 540, 400);
				onLeftSlot[side] = !onLeftSlot[side];
				lastTap[side] = Time.time;
				break;
			}
			Engine.Step();
			Engine.MouseUp();
		}
	}

	// Lets the ships sit still until a rock ends the run (or the continue dialog comes up).
	protected static void Crash()
	{
		for (int n = 0; n < 3600 && !Obj("BlackMask") && !Obj("ContinueDialog"); n++) Engine.Step();
	}
}
