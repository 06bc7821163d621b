/*
 * Checks that the setup switches persist through an engine reset with the same save folder. The
 * music switch stops the menu music, and the sound-effect switch mutes only the game's audio.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SoundTests : GameTest
{
	[Fact]
	public void SoundSwitchesAreKeptAndMuteWhatTheyName()
	{
		PlayerPrefs.SetInt("GuideShowCnt", 2);
		ToMenu(EVersionType.EVT_None);
		Do("toggle SetupBtn");
		Do("toggle MusicSwitch");
		Do("toggle SndEffectSwitch");
		Assert.False(Obj("Managers").GetComponent<AudioSource>().isPlaying);
		Do("press LaunchBtn");
		Do("wait 0.3");
		Do("press CloseFillEnergyBtn");
		Assert.True(Obj("GameState").GetComponent<AudioSource>().mute);
		Assert.False(Obj("Managers").GetComponent<AudioSource>().mute);

		// Resetting with the same saveDir keeps the saved switch states, so the menu opens silent.
		Engine.Reset(saveDir);
		ToMenu(EVersionType.EVT_None);
		Assert.False(Obj("Managers").GetComponent<AudioSource>().isPlaying);
		Do("toggle SetupBtn");
		Assert.False(Obj("SndEffectSwitch").GetComponent<UnityEngine.UI.Toggle>().isOn);
		Do("toggle MusicSwitch");
		Assert.True(Obj("Managers").GetComponent<AudioSource>().isPlaying);
	}
}
