/*
 * Walks the front end from the launcher through the splash to the menu and its pages. Do sends
 * clicks, presses, toggles, key presses and waits. The tests also check which billing SDK calls
 * each version type makes when quitting or showing more games.
 */
using UnityEngine;
using Xunit;

public class FlowTests : GameTest
{
	[Fact]
	public void LauncherStartButtonLoadsTheSplash()
	{
		Scenes.Start(EVersionType.EVT_None);
		// A click away from the start button leaves the launcher as it is; the click at 250 700
		// loads the splash.
		Do("click 500 100");
		Assert.Null(Obj("Splash"));
		Do("click 250 700");
		Assert.NotNull(Obj("Splash"));
	}

	[Fact]
	public void SplashHandsOverToTheMenuWithMusicAndTheManagersLive()
	{
		Scenes.Start(EVersionType.EVT_None);
		Do("click 250 700");
		// The splash is still up at 3.4 s and gone by 3.6 s, the wait ToMenu relies on.
		Do("wait 3.4");
		Assert.NotNull(Obj("Splash"));
		Do("wait 0.2");
		Assert.Null(Obj("Splash"));
		Assert.NotNull(Obj("LaunchBtn"));
		Assert.NotNull(Obj("IAPManager"));
		// By then the menu music plays and both analytics services have logged their start calls.
		Assert.True(Obj("Managers").GetComponent<AudioSource>().isPlaying);
		Assert.Contains("Umeng: StartWithAppKeyAndChannelId", log.ToString());
		Assert.Contains("TalkingData: OnStart", log.ToString());
	}

	[Fact]
	public void MenuOpensItsPagesAndLoadsTheGameAndTheShop()
	{
		ToMenu(EVersionType.EVT_None);
		Do("press InfoBtn");
		Assert.Equal("InfoPageOpen", Obj("InfoPage").GetComponent<Animator>().playingState);
		Do("press InfoCloseBtn");
		// Closing plays InfoPageClose, and the page is destroyed within 0.7 s of the press.
		Do("wait 0.5");
		Assert.Equal("InfoPageClose", Obj("InfoPage").GetComponent<Animator>().playingState);
		Do("wait 0.2");
		Assert.Null(Obj("InfoPage"));

		Assert.Null(Obj("SetupPanel"));
		// SetupBtn opens the setup panel on the first toggle and removes it on the second, with
		// music switched on by default.
		Do("toggle SetupBtn");
		Assert.True(Obj("MusicSwitch").GetComponent<UnityEngine.UI.Toggle>().isOn);
		Do("toggle SetupBtn");
		Assert.Null(Obj("SetupPanel"));

		Do("press MoreGameBtn");
		Do("press QuitBtn");
		Assert.True(Engine.quit);
		// On EVT_None, MoreGameBtn and QuitBtn make no CmBilling call, though quitting still sets
		// Engine.quit.
		Assert.DoesNotContain("CmBilling", log.ToString());
		Engine.quit = false;

		Do("press ShopBtn");
		Do("wait 0.3");
		Do("press ReturnBtn");
		Do("wait 0.3");
		Do("press LaunchBtn");
		Do("wait 0.3");
		Assert.NotNull(Obj("GameLogic"));
	}

	[Fact]
	public void PrireTorQuitsAndShowsMoreGamesThroughTheBillingSdk()
	{
		ToMenu(EVersionType.EVT_PrireTor);
		Do("press MoreGameBtn");
		Assert.Contains("CmBilling: ShowMoreGames", log.ToString());
		Do("press QuitBtn");
		Assert.Contains("CmBilling: ExitWithUI", log.ToString());
		Assert.True(Engine.quit);
	}

	[Theory]
	[InlineData(EVersionType.EVT_None, false)]
	[InlineData(EVersionType.EVT_YinYou, true)]
	public void BackKeyExitsThroughTheBillingSdkOnYinYou(EVersionType version, bool exits)
	{
		ToMenu(version);
		Do("key Escape");
		// Only EVT_YinYou answers Escape, quitting through the billing SDK's ExitWithUI.
		Assert.Equal(exits, Engine.quit);
		Assert.Equal(exits, log.ToString().Contains("CmBilling: ExitWithUI"));
	}

	[Fact]
	public void UIAdapterScalesAndMovesForATallScreen()
	{
		ToMenu(EVersionType.EVT_None);
		Screen.SetResolution(1080, 1920, false);
		Do("press LaunchBtn");
		Do("wait 0.3");
		// 0.84375 equals (1080/1920) / (2/3), and the TopBar's expected y works out to 4.8 -
		// 0.421875 - 0.3 = 4.078125.
		Assert.Equal(0.84375f, Obj("GameBg").transform.localScale.x, 4);
		// TopBar sticks to the top edge, then moves by its whole 9:16 offset.
		Assert.Equal(4.8f - 0.84375f / 2f - 0.3f, Obj("TopBar").transform.position.y, 3);
	}
}
