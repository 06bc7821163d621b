/*
 * Checks two engine rules with no scene loaded: EventMgr's handler lists, and GameLogic's state
 * switching. The switching is watched through Recorder, which logs each enable and disable by
 * object name.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EngineRulesTests : GameTest
{
	int calls;
	void Count(string param) { calls++; }
	void CountOnce(string param) { calls++; EventMgr.RemoveEventHandler("Ping", CountOnce); }

	class Recorder : MonoBehaviour
	{
		/// <summary>
		/// Static, so it gathers entries from every Recorder and is cleared before each checked
		/// step.
		/// </summary>
		public static string log = "";
		void OnEnable() { log += "+" + name; }
		void OnDisable() { log += "-" + name; }
	}

	[Fact]
	public void EventMgrCallsEachHandlerOnceAndNothingWithoutAnAwakeInstance()
	{
		EventMgr.AddEventHandler("Ping", Count);
		EventMgr.FireEvent("Ping", "");
		Assert.Equal(0, calls);

		new GameObject("Events").AddComponent<EventMgr>();
		EventMgr.AddEventHandler("Ping", Count);
		// Adding the same handler twice still calls it once per fire.
		EventMgr.AddEventHandler("Ping", Count);
		EventMgr.FireEvent("Ping", "");
		Assert.Equal(1, calls);
		EventMgr.RemoveEventHandler("Ping", Count);
		EventMgr.FireEvent("Ping", "");
		Assert.Equal(1, calls);

		// A handler that removes itself while the event fires does not make the next one skipped.
		EventMgr.AddEventHandler("Ping", CountOnce);
		EventMgr.AddEventHandler("Ping", Count);
		EventMgr.FireEvent("Ping", "");
		// calls goes from 1 to 3: CountOnce adds one and removes itself, and Count, added after
		// it, still adds one.
		Assert.Equal(3, calls);
	}

	[Fact]
	public void SwitchStateLeavesOnlyTheAskedStateActive()
	{
		var states = new[] { "Ready", "Game", "Result" }.Select(n => new GameObject(n)).ToArray();
		foreach (var s in states) s.AddComponent<Recorder>();
		var logic = new GameObject("Logic").AddComponent<GameLogic>();
		logic.gameStateEnumList = new[] { EGameState.EGS_Ready, EGameState.EGS_Game, EGameState.EGS_Result };
		logic.gameStateList = states;
		logic.firstGameState = EGameState.EGS_Ready;
		// AddComponent already logged each object's OnEnable, so the log is cleared before the
		// step that starts GameLogic.
		Recorder.log = "";
		Engine.Step();
		// The first step disables every listed state in list order, then enables firstGameState.
		Assert.Equal("-Ready-Game-Result+Ready", Recorder.log);

		Recorder.log = "";
		logic.SwitchState(EGameState.EGS_Result);
		// Only the active state is disabled; Game, already off, logs nothing.
		Assert.Equal("-Ready+Result", Recorder.log);
		Assert.Equal(new[] { false, false, true }, states.Select(s => s.activeSelf));
	}
}
