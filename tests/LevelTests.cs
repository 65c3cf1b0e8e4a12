/*
 * Plays Level 1 and Level 2 from the level list and checks the truck, the popups, the timer label,
 * the lives, the scoring, the stars and the values MadLevelProfile saves under "Level 1". The host
 * builds Level 1 with 60 seconds and 3 lives, and Level 2 with 90 seconds. Each Play command also
 * runs frames of zero seconds, so only wait moves the timer.
 */
using MadLevelManager;
using UnityEngine;

public class LevelTests : GameTest {

	/// <summary>
	/// btnPlay loads LevelsScene, whose buttons are named after the configured levels, and the
	/// second click loads the chosen level.
	/// </summary>
	static void OpenLevel (string level = "Level 1") => Play ("click btnPlay", "click " + level);

	static bool Over => Get<LevelController> ("Level").IsGameOver;

	static float Remaining => Get<GameTimer> ("Level").RemainingTimeInSeconds;

	/// <summary>
	/// Gives one True or False per star for a popup suffix, "_AS" for the start popup and "_AE" for
	/// the end popup; GameObject.Find skips inactive objects, so a hidden star reads False.
	/// </summary>
	static string Stars (string popup) => string.Join (" ", new[] { 1, 2, 3 }.Select (i => Shown ("Star" + i + popup)));

	/// <summary>
	/// The -1 default marks a value that was never saved.
	/// </summary>
	static int Saved (string key) => MadLevelProfile.GetLevelInteger ("Level 1", key, -1);

	[Fact]
	public void OpeningALevelSetsSteeringAndFillsTheStartPopup () {
		OpenLevel ();
		Assert.Equal (CarDynamics.SteeringController.TOUCH, Get<CarDynamics> ("Truck").CurSteeringControl);
		Assert.True (Shown ("img_steering"));
		Assert.Contains ("steering wheel control on", log.ToString ());
		Assert.Equal (new[] { "60 Seconds", "3", "1500", "-", "3" }, new[] { "lblResourceTimeVal",
			"lblResourceLivesVal", "lblPointsVal", "lblPreviousBestVal", "livesVal" }.Select (Label));
		Assert.True (Shown ("StartLevelPopup"));
		Assert.False (Shown ("PauseLevelPopup") || Shown ("LevelEndPopup"));

		// The preferences file outlives Host.Start, so saving is_touch as 0 and restarting gives
		// tilt steering in the next level opened.
		PlayerPrefs.SetInt ("is_touch", 0);
		Host.Start ();
		OpenLevel ("Level 2");
		Assert.Equal (CarDynamics.SteeringController.TILT, Get<MobileCarController> ("Truck").CurSteering);
		Assert.False (Shown ("img_steering"));
		Assert.Equal ("90 Seconds", Label ("lblResourceTimeVal"));
	}

	[Fact]
	public void PreviousBestAndStarsShowWhatIsSaved () {
		MadLevelProfile.SetLevelInteger ("Level 1", "high_score", 0);
		OpenLevel ();
		Assert.Equal ("-", Label ("lblPreviousBestVal"));
		Assert.Equal ("False False False", Stars ("_AS"));
		MadLevelProfile.SetLevelInteger ("Level 1", "stars", 1);
		// Retry reloads the scene, so the start popup reads the stars saved just before.
		Play ("click btnPause", "click btnRetryPaused");
		Assert.Equal ("True False False", Stars ("_AS"));
		MadLevelProfile.SetLevelInteger ("Level 1", "high_score", 900);
		MadLevelProfile.SetLevelInteger ("Level 1", "stars", 3);
		Play ("click btnPause", "click btnRetryPaused");
		Assert.Equal ("900", Label ("lblPreviousBestVal"));
		Assert.Equal ("True True True", Stars ("_AS"));
	}

	[Fact]
	public void StartHidesThePopupAndCountsDown () {
		OpenLevel ();
		// wait 5 runs Math.Round(5 / 0.1) = 50 frames of 0.1 seconds, which leaves 55 of the 60
		// seconds.
		Play ("click btnStart", "wait 5");
		Assert.False (Shown ("StartLevelPopup"));
		Assert.Equal ("00:55", Label ("timer"));
	}

	[Fact]
	public void TimerLabelFloorsBothParts () {
		OpenLevel ();
		Play ("click btnStart");
		// 119.65 seconds is 1 minute and 59.65 seconds; flooring both parts gives 01:59.
		Get<GameTimer> ("Level").RemainingTimeInSeconds = 119.65f;
		Engine.Frame (0);
		Assert.Equal ("01:59", Label ("timer"));
	}

	[Fact]
	public void TimerStandsBeforeStartAndAfterTheEnd () {
		OpenLevel ();
		Play ("wait 1");
		Assert.Equal (60, Remaining);
		// btnStart and park each run only zero-second frames, so the level ends with all 60
		// seconds left, and the wait after resuming no longer counts down.
		Play ("click btnStart", "park", "click btnPause", "click btnResume", "wait 1");
		Assert.Equal (60, Remaining);
	}

	[Fact]
	public void PauseStopsTheTruckAndTimerAndResumeBringsThemBack () {
		OpenLevel ();
		Play ("click btnStart", "click btnPause", "wait 1");
		// Obj is used here because GameObject.Find would not reach the inactive truck.
		Assert.False (Obj ("Truck").activeSelf);
		Assert.Equal (60, Remaining);
		Play ("click btnResume", "wait 1");
		Assert.True (Obj ("Truck").activeSelf);
		Assert.True (Remaining < 60);
	}

	[Fact]
	public void PedalsAndReverseDriveTheCarController () {
		OpenLevel ();
		var car = Get<MobileCarController> ("Truck");
		Play ("down btn_throttle", "down btn_brake");
		Assert.Equal ((1, 1), (car.throttle, car.brake));
		Play ("up btn_throttle", "up btn_brake");
		Assert.Equal ((0, 0), (car.throttle, car.brake));
		Play ("toggle Toggle", "down btn_throttle");
		Assert.Equal (-1, car.throttle);
	}

	[Fact]
	public void CameraButtonChangesTheView () {
		OpenLevel ();
		Play ("click btnCamera");
		Assert.Contains ("camera: driver", log.ToString ());
	}

	[Fact]
	public void CrashesTakeLivesDownToZeroAndFailTheLevel () {
		OpenLevel ();
		// Level 1 starts with 3 lives: two hits leave it running, and after two more the lives
		// label reads 0 and the end popup is shown.
		Play ("click btnStart", "hit", "hit");
		Assert.False (Over);
		Play ("hit", "hit");
		Assert.Equal ("0", Label ("livesVal"));
		Assert.True (Shown ("LevelEndPopup"));
		Assert.Contains ("level_failed_sfx", log.ToString ());
	}

	[Fact]
	public void RunningOutOfTimeFailsTheLevel () {
		OpenLevel ();
		// 61 seconds is 610 frames, more than the 60 seconds the level allows.
		Play ("click btnStart", "wait 61");
		Assert.Equal ("00:00", Label ("timer"));
		Assert.True (Over);
		Assert.Contains ("level_failed_sfx", log.ToString ());
	}

	[Fact]
	public void ParkingCompletesTheLevel () {
		OpenLevel ();
		Play ("click btnStart", "park");
		Assert.True (Over);
		Assert.Equal (1, Saved ("completed"));
	}

	[Fact]
	public void ParkingNeedsAllFourWheelsAndLowDrag () {
		OpenLevel ();
		var level = Get<LevelController> ("Level");
		level.ISFLPositioned = level.ISRLPositioned = level.ISFRPositioned = true;
		// Three placed wheels are not enough, even at zero drag; with the fourth placed, a drag
		// force of 1 still leaves the level running and 0.9 ends it.
		Play ("drag 0");
		Assert.False (Over);
		level.ISRRPositioned = true;
		Play ("drag 1");
		Assert.False (Over);
		Play ("drag 0.9");
		Assert.True (Over);
	}

	[Fact]
	public void LevelEndShowsAndSavesTheResults () {
		OpenLevel ();
		// Parking at once leaves all 60 seconds and all 3 lives, so the score is 1500 * 60 / 60 =
		// 1500, with three stars.
		Play ("click btnStart", "park");
		Assert.Contains ("ads: AdMob interstitial", log.ToString ());
		Assert.Contains ("level_complete_sfx", log.ToString ());
		Assert.Equal (new[] { "60 Seconds", "3", "1500" }, new[] { "lblRemainingTimeVal", "lblRemainingLivesVal", "lblScoreVal" }.Select (Label));
		Assert.Equal ("True True True", Stars ("_AE"));
		Assert.Equal ((1500, 3), (Saved ("high_score"), Saved ("stars")));
	}

	[Fact]
	public void FailsScoreNothingAndWorseResultsKeepTheBest () {
		OpenLevel ();
		Play ("click btnStart", "hit", "hit", "hit");
		Assert.Equal ("0", Label ("lblScoreVal"));
		Assert.Equal ("False False False", Stars ("_AE"));
		Assert.Equal ((-1, -1), (Saved ("high_score"), Saved ("stars")));

		MadLevelProfile.SetLevelInteger ("Level 1", "high_score", 800);
		MadLevelProfile.SetLevelInteger ("Level 1", "stars", 3);
		Play ("click btnRetryLevelEnd", "click btnStart", "hit");
		// With one life lost and 30.5 seconds left, the score is 1500 * 30 / 60 = 750. That earns
		// two stars, since 30 * 2 >= 60 but 2 lives differ from 3, and neither result beats the
		// saved 800 and 3.
		Get<GameTimer> ("Level").RemainingTimeInSeconds = 30.5f;
		Play ("park");
		Assert.Equal ("750", Label ("lblScoreVal"));
		Assert.Equal ("True True False", Stars ("_AE"));
		Assert.Equal ((800, 3), (Saved ("high_score"), Saved ("stars")));
	}

	[Fact]
	public void ContinueLoadsTheNextLevel () {
		OpenLevel ();
		Play ("park", "click btnContinue");
		Assert.Equal ("Level 2", MadLevel.currentLevelName);
		Assert.Equal ("Level2", Engine.sceneName);
	}

	[Fact]
	public void ContinueAfterTheLastLevelGoesToTheLevelListIfThereIsOne () {
		OpenLevel ("Level 2");
		// Removing index 0 drops the "Levels Scene" entry, the only entry not of type Level,
		// before Continue is clicked.
		MadLevel.activeConfiguration.levels.RemoveAt (0);
		Play ("park", "click btnContinue");
		Assert.Equal ("Level2", Engine.sceneName);
		// Host.Start sets up the full configuration again, so Continue from the last level now
		// reaches LevelsScene.
		Host.Start ();
		OpenLevel ("Level 2");
		Play ("park", "click btnContinue");
		Assert.Equal ("LevelsScene", Engine.sceneName);
	}

	[Fact]
	public void RetryReloadsTheLevelFromPauseOrEnd () {
		OpenLevel ();
		// Retry rebuilds the level, so the lost life and the spent second come back.
		Play ("click btnStart", "hit", "wait 1", "click btnPause", "click btnRetryPaused");
		Assert.Equal ((60, "3"), (Remaining, Label ("livesVal")));
		Assert.True (Shown ("StartLevelPopup"));
		Assert.False (Shown ("PauseLevelPopup"));
		Play ("park", "click btnRetryLevelEnd");
		Assert.True (Shown ("StartLevelPopup"));
		Assert.False (Over || Shown ("LevelEndPopup"));
	}

	[Fact]
	public void HomeFromPauseOrEndGoesToTheMenu () {
		OpenLevel ();
		Play ("click btnPause", "click btnHomePaused");
		Assert.Equal ("HomeScene", Engine.sceneName);
		OpenLevel ();
		Play ("park", "click btnHomeLevelEnd");
		Assert.Equal ("HomeScene", Engine.sceneName);
	}

	[Fact]
	public void EscapeInALevelGoesToTheLevelList () {
		OpenLevel ();
		Play ("key escape");
		Assert.Equal ("LevelsScene", Engine.sceneName);
	}
}
