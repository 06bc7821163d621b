/*
 * Plays the game scene through each ship's perk and the run's end, continue, pause and result
 * screens. The helpers from GameTest set the ship in use, skip or pay the fill-energy offer and
 * steer with Play or sit still with Crash.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests : GameTest
{
	[Fact]
	public void GuideShowsOnTheFirstTwoEntriesThenTheFillEnergyOffer()
	{
		ToMenu(EVersionType.EVT_None);
		Do("press LaunchBtn");
		Do("wait 0.3");
		Assert.NotNull(Obj("Guide"));
		// On the first entry the guide needs two taps, the first only moves it on; the run's pause
		// button shows 1.6 s after it closes.
		Do("click 320 400");
		Do("wait 1.5");
		Assert.NotNull(Obj("Guide"));
		Do("click 320 400");
		Do("wait 0.8");
		Assert.Null(Obj("Guide"));
		Do("wait 1.6");
		Assert.NotNull(Obj("PauseBtn"));

		// Each reload needs a step to start the scene; the second entry shows the guide again, the
		// third goes straight to the fill-energy offer.
		Engine.LoadScene("Game");
		Engine.Step();
		Assert.NotNull(Obj("Guide"));
		Engine.LoadScene("Game");
		Engine.Step();
		Assert.Null(Obj("Guide"));
		Assert.NotNull(Obj("FillEnergyDialog"));
	}

	[Fact]
	public void FillEnergyBoughtUnpaidStartsAPlainRun()
	{
		ToFillEnergyOffer(EVersionType.EVT_YinYou);
		// On YinYou an unpaid answer hides the waiting mask within 2 s and starts a run with no
		// prefill and no worm hole.
		Do("press BuyFillEnergyBtn");
		Assert.NotNull(Obj("WaitingMask"));
		Do("wait 2");
		Assert.Null(Obj("WaitingMask"));
		Assert.NotNull(Obj("PauseBtn"));
		Assert.False(GS_Game.sPreFillEnergy);
		Assert.Null(Obj("WormHoleEffect"));
	}

	[Fact]
	public void TapsSteerEachShipButNotFromTheTopOrTwiceWithinATenthOfASecond()
	{
		ToGame();
		Do("wait 0.8");
		// A tap high on the screen moves nothing, so ship 0 stays in its start slot at -2.4.
		Do("click 100 900");
		Do("wait 0.5");
		Assert.Equal(-2.4f, Ships()[0].transform.position.x, 2);
		Do("click 100 400");
		// Two taps in the same frame move ship 0 once, to -0.8, and a tap on the right moves ship
		// 1 to 0.8.
		Do("click 100 400");
		Do("click 540 400");
		Do("wait 0.5");
		Assert.Equal(-0.8f, Ships()[0].transform.position.x, 2);
		Assert.Equal(0.8f, Ships()[1].transform.position.x, 2);
	}

	[Fact]
	public void EachEnergyFillsTheBarAndTheWormHoleNeedGrowsByFive()
	{
		ToGame();
		var bar = new List<float>();
		Play(120, () => { bar.Add(Bar("WormHoleProgress")); return Obj("WormHoleEffect") != null; });
		Assert.NotNull(Obj("WormHoleEffect"));
		// Every bar value is a whole number of thirtieths, and the worm hole opens on the sample
		// where the bar first reaches 1.
		Assert.All(bar, v => Assert.Equal(Math.Round(v * 30), v * 30, 3));
		Assert.True(bar[bar.Count - 2] < 1f && bar.Last() >= 1f);
		Play(1, () => false);
		Assert.NotEmpty(Falling("gem"));
		Play(10, () => Obj("WormHoleEffect") == null);
		Play(20, () => Bar("WormHoleProgress") > 0f);
		// After the worm hole closes, one energy fills 1/35 of the bar, so the need has grown from
		// 30 to 35.
		Assert.Equal(1f / 35f, Bar("WormHoleProgress"), 4);
	}

	[Fact]
	public void ReduceNeedEnergyShipStartsWithTheBarPartlyFilledAndAnEnergyNeverFallsAgainAsARock()
	{
		ToGame(EVersionType.EVT_None, 1);
		// Ship 1 starts with 10 of the 30 energies already counted.
		Assert.Equal(10f / 30f, Bar("WormHoleProgress"), 4);
		Play(120, () => Obj("WormHoleEffect") != null);
		// The run stops on a crash or on any falling rock not tagged Rock, and every rock left
		// must carry the Rock tag.
		Play(60, () => Obj("BlackMask") != null || Falling("rock").Any(r => r.tag != "Rock"));
		Assert.All(Falling("rock"), r => Assert.Equal("Rock", r.tag));
	}

	[Fact]
	public void IncreaseWormHoleTimeShipStaysThreeSecondsLonger()
	{
		ToPrefilledGame(2);
		Do("wait 1.7");
		// The prefilled worm hole is open by 1.7 s and still open at 9.5 s, but closed by 9.9 s.
		Assert.NotNull(Obj("WormHoleEffect"));
		Do("wait 7.8");
		Assert.NotNull(Obj("WormHoleEffect"));
		Do("wait 0.4");
		Assert.Null(Obj("WormHoleEffect"));
	}

	[Fact]
	public void ProtectCoverShipTakesARockWithoutCrashing()
	{
		ToGame(EVersionType.EVT_None, 3);
		// With no steering, the steps run until one ship loses a child, the cover taken by a rock,
		// or until 3600 steps pass.
		for (int n = 0; n < 3600 && Ships().All(s => s.transform.childCount == 4); n++) Engine.Step();
		var covered = Ships().First(s => s.transform.childCount == 3);
		Assert.True(covered.GetComponent<Animator>().enabled);
		// The covered ship plays its animation, and the bar stays empty since no energy was
		// caught.
		Assert.Equal(0f, Bar("WormHoleProgress"));
	}

	[Fact]
	public void Every2GemShipShowsAnExtraPointForEverySecondGem()
	{
		ToPrefilledGame(4);
		Do("wait 4");
		// The extra point shows as an AddScore clone at local x 0.
		Assert.Contains(Falling("AddScore(Clone)"), o => o.transform.localPosition.x == 0f);
	}

	[Fact]
	public void EachComboLevelUpShipAddsToTheComboScore()
	{
		ToGame(EVersionType.EVT_None, 5);
		Play(60, () => Obj("Combo") != null);
		// Ship 5's first combo already shows a combo score of 3.
		Assert.Equal("3", TextOf("ComboScore"));
	}

	[Fact]
	public void RockEndsTheRunAndResultShowsTheScore()
	{
		ToGame();
		Crash();
		Assert.Null(Obj("ResultUI"));
		// The score to expect is the number of energies caught, read back from the bar as
		// thirtieths.
		int energies = (int)Math.Round(Bar("WormHoleProgress") * 30);
		Do("wait 1.2");
		// EVT_None offers no continue; the black mask is at least half opaque 1.2 s after the
		// crash.
		Assert.Null(Obj("ContinueDialog"));
		Assert.True(Obj("BlackMask").GetComponent<SpriteRenderer>().color.a >= 0.5f);
		Do("wait 1");
		Assert.Equal(energies.ToString(), TextOf("ResultScore"));
		Do("wait 3");
		Do("press ReplayBtn");
		Do("wait 0.4");
		Assert.NotNull(Obj("FillEnergyDialog"));
	}

	[Fact]
	public void ContinueDialogUnpaidThenClosedEndsTheRun()
	{
		ToGame(EVersionType.EVT_YinYou);
		Crash();
		// YinYou's first continue costs 1; an unpaid answer clears the IAP mask within 0.5 s and
		// keeps the dialog up.
		Assert.Equal("1", TextOf("ContinuePrice"));
		Do("press ContinueOkBtn");
		Do("wait 0.5");
		Assert.NotNull(Obj("ContinueDialog"));
		Assert.Null(Obj("IAPMask"));
		Do("press ContinueCloseBtn");
		Assert.Null(Obj("ContinueDialog"));
		Do("wait 2");
		Assert.NotNull(Obj("ResultUI"));
	}

	[Fact]
	public void FivePaidContinuesPrefillTheBarWithNewShipsThenTheRunEnds()
	{
		ToGame(EVersionType.EVT_YinYou);
		CmBillingAndroid.answerPaid = true;
		var prices = new List<string>();
		for (int i = 0; i < 5; i++)
		{
			Crash();
			Assert.All(Falling("rock"), r => Assert.Equal("Rock", r.tag));
			prices.Add(TextOf("ContinuePrice"));
			var crashed = Ships();
			Do("press ContinueOkBtn");
			Do("wait 0.2");
			Assert.Null(Obj("ContinueDialog"));
			Assert.True(GS_Game.sPreFillEnergy);
			// Unity's == on a destroyed object is true, so every crashed ship is gone once the
			// paid continue is handled.
			Assert.All(crashed, s => Assert.True(s == null));
			Do("wait 1.5");
			Assert.NotNull(Obj("WormHoleEffect"));
		}
		// The five continues cost 1, 1, 3, 5 and 5, and the sixth crash gets no dialog at all.
		Assert.Equal(new[] { "1", "1", "3", "5", "5" }, prices);
		Crash();
		Assert.NotNull(Obj("BlackMask"));
		Assert.Null(Obj("ContinueDialog"));
	}

	[Fact]
	public void PauseAndFocusResumeOnlyAfterTheCountDown()
	{
		ToGame();
		Do("press PauseBtn");
		Assert.Equal(0f, Time.timeScale);
		Assert.NotNull(Obj("ResumeBtn"));
		Do("press ResumeBtn");
		// The countdown starts at 3 and keeps the game paused until it ends just past 3 s.
		Assert.Equal("3", TextOf("ResumeCountDown"));
		Do("wait 2.1");
		Assert.Equal("1", TextOf("ResumeCountDown"));
		Assert.Equal(0f, Time.timeScale);
		Do("wait 1");
		Assert.Equal(1f, Time.timeScale);
		Assert.Null(Obj("ResumeCountDown"));
		Assert.NotNull(Obj("PauseBtn"));

		// Losing focus pauses at once; regaining it resumes after the same countdown, while a
		// plain pause waits for ResumeBtn.
		Do("focus off");
		Assert.Equal(0f, Time.timeScale);
		Do("focus on");
		Do("wait 3.1");
		Assert.Equal(1f, Time.timeScale);
		Do("press PauseBtn");
		Do("wait 4");
		Assert.Equal(0f, Time.timeScale);
	}

	[Fact]
	public void ResultKeepsTheHighScoreBlinksAndTurnsTheScoreIntoEnergy()
	{
		// A stored high score of 3 is beaten, so the new score is saved and the HighScore text
		// blinks before settling.
		PlayerPrefs.SetInt("HighScore", 3);
		ToGame(EVersionType.EVT_None, 6);
		Play(60, () => Bar("WormHoleProgress") >= 0.5f);
		Crash();
		Do("wait 2");
		int score = int.Parse(TextOf("ResultScore"));
		// Stopping at half the bar puts the score between 15 and 49, below the first 50-point
		// title.
		Assert.InRange(score, 15, 49);
		Assert.Equal(score / 50f, Bar("ScoreProgress"), 4);
		Assert.Equal("Title0", Obj("ScoreTitle").GetComponent<UnityEngine.UI.Image>().sprite.name);
		Assert.Equal(score, PlayerPrefs.GetInt("HighScore"));
		// Energy is the score divided by ten plus five, so a score of 23 gives 2 + 5 = 7.
		Assert.Equal(score / 10 + 5, GlobalData.sEnergyCnt);
		var text = Obj("HighScore").GetComponent<UnityEngine.UI.Text>();
		var shown = new List<bool>();
		for (int n = 0; n < 300; n++) { Engine.Step(); shown.Add(text.enabled); }
		Assert.Contains(false, shown);
		Do("wait 3");
		Assert.True(text.enabled);
		Assert.Equal(score.ToString(), text.text);
		Assert.Equal("X" + (score / 10 + 5), TextOf("EnergyCnt"));
		var tips = Obj("Tip").GetComponent<TipText>();
		// With no network time the tip comes from the first two entries of either language's list.
		Assert.Contains(TextOf("Tip"), tips.tipTextList_en.Take(2).Concat(tips.tipTextList_cn.Take(2)));
		Do("press ResultShopBtn");
		Do("wait 0.1");
		Assert.NotNull(Obj("ShipList"));
	}
}
