/*
 * Plays the home menu through the host's commands and checks the saved choices in PlayerPrefs, the
 * Constants fields, the three toggles, the audio sources, the popups, the store link and the
 * escape key. Every test starts from the HomeScene that the GameTest constructor opened with no
 * saved file.
 */
using UnityEngine;
using UnityEngine.UI;

public class HomeMenuTests : GameTest {

	/// <summary>
	/// Checks all three choices against one expected state: the Constants fields read 1 or 0, each
	/// settings toggle matches, the HomeScreen audio source is playing, and both click sounds are
	/// enabled together.
	/// </summary>
	static void AssertChoices (bool on) {
		var value = on ? 1 : 0;
		Assert.Equal (new[] { value, value, value }, new[] { Constants.sound_on, Constants.music_on, Constants.is_touch });
		Assert.All (new[] { "btnSoundToggle", "btnMusicToggle", "btnIsTouch" }, t => Assert.Equal (on, Get<Toggle> (t).isOn));
		Assert.Equal (on, Get<AudioSource> ("HomeScreen").isPlaying);
		Assert.Equal (on, Get<AudioSource> ("btn_click_se").enabled && Get<AudioSource> ("btn_click_toggle").enabled);
	}

	[Fact]
	public void OpeningTheMenuAppliesTheSavedChoices () {
		PlayerPrefs.SetInt ("sound_on", 0);
		PlayerPrefs.SetInt ("music_on", 0);
		PlayerPrefs.SetInt ("is_touch", 0);
		// Host.Start runs again so that HomeScene is rebuilt after the zeros are saved, because
		// the scene the constructor opened had read an empty file.
		Host.Start ();
		Assert.False (Shown ("settings_popup") || Shown ("rateus_popup") || Shown ("help_popup"));
		AssertChoices (false);
		Assert.Contains ("ads: interstitial Menu", log.ToString ());
	}

	/// <summary>
	/// The GameTest constructor deletes playerprefs.txt first, so no choice is saved here.
	/// </summary>
	[Fact]
	public void MissingChoicesCountAsOn () => AssertChoices (true);

	[Fact]
	public void PlayGoesToTheLevelList () {
		Play ("click btnPlay");
		Assert.Equal ("LevelsScene", Engine.sceneName);
	}

	[Fact]
	public void PopupsOpenAndClose () {
		foreach (var (open, popup, close) in new[] { ("btnSettings", "settings_popup", "btnBack_Settings"),
				("btnHelp", "help_popup", "btnBack_Help"), ("btnRate", "rateus_popup", "btnCancel") }) {
			Play ("click " + open);
			Assert.True (Shown (popup));
			Play ("click " + close);
			Assert.False (Shown (popup));
		}
	}

	[Fact]
	public void RateNowOpensTheStorePage () {
		Play ("click btnRate", "click btnRateNow");
		Assert.Contains ("open market://details?id=" + AdNetworkID_Android.PACKAGE_NAME, log.ToString ());
	}

	[Fact]
	public void SoundToggleSavesAndSwitchesTheClickSounds () {
		Play ("click btnSettings", "toggle btnSoundToggle");
		// Each read's default is the opposite of the expected value, so the assertion fails if the
		// toggle saved nothing.
		Assert.Equal (0, PlayerPrefs.GetInt ("sound_on", 1));
		Assert.Equal (0, Constants.sound_on);
		Assert.False (Get<AudioSource> ("btn_click_se").enabled || Get<AudioSource> ("btn_click_toggle").enabled);
		Play ("toggle btnSoundToggle");
		Assert.Equal (1, PlayerPrefs.GetInt ("sound_on", 0));
		Assert.True (Get<AudioSource> ("btn_click_se").enabled && Get<AudioSource> ("btn_click_toggle").enabled);
	}

	[Fact]
	public void MusicToggleSavesAndStopsOrPlaysTheMusic () {
		Play ("click btnSettings", "toggle btnMusicToggle");
		Assert.Equal (0, PlayerPrefs.GetInt ("music_on", 1));
		Assert.Equal (0, Constants.music_on);
		Assert.False (Get<AudioSource> ("HomeScreen").isPlaying);
		Play ("toggle btnMusicToggle");
		Assert.Equal (1, PlayerPrefs.GetInt ("music_on", 0));
		Assert.True (Get<AudioSource> ("HomeScreen").isPlaying);
	}

	[Fact]
	public void ControlToggleSavesTheChoice () {
		Play ("click btnSettings", "toggle btnIsTouch");
		Assert.Equal (0, PlayerPrefs.GetInt ("is_touch", 1));
		Assert.Equal (0, Constants.is_touch);
	}

	[Fact]
	public void EscapeClosesSettingsThenRateThenHelpThenQuits () {
		var quit = false;
		Action onQuit = () => quit = true;
		// Application.quitting is a static event, so the handler is removed again after the last
		// escape.
		Application.quitting += onQuit;
		Play ("click btnHelp", "click btnRate", "click btnSettings");
		// The popups were opened help, rate, settings; each escape closes the next one listed
		// here, and the quit flag stays false until all three are closed.
		foreach (var popup in new[] { "settings_popup", "rateus_popup", "help_popup" }) {
			Play ("key escape");
			Assert.False (Shown (popup));
			Assert.False (quit);
		}
		Play ("key escape");
		Application.quitting -= onQuit;
		Assert.True (quit);
	}

	[Fact]
	public void InitApplicationEventsReturnsTheOneInstance () {
		var menu = Get<HomeScreenController> ("HomeScreen");
		Assert.NotNull (menu.InitApplicationEvents ());
		Assert.Same (menu.InitApplicationEvents (), menu.InitApplicationEvents ());
	}
}
