// The host's part, which the Unity player plays in the game: it builds each scene's objects (there
// are no scene files), registers the scenes in build order, runs the frames and turns a player's
// commands into clicks, toggles, pointer presses and key presses.
using MadLevelManager;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host {
	const float FrameTime = 0.1f;

	static Host () {
		Engine.AddScene ("HomeScene", HomeScene);
		Engine.AddScene ("LevelsScene", LevelsScene);
		Engine.AddScene ("Level1", () => LevelScene (60, 3));
		Engine.AddScene ("Level2", () => LevelScene (90, 2));
	}

	/// <summary>Sets up Mad Level Manager's configuration and opens HomeScene.</summary>
	public static void Start () {
		MadLevel.activeConfiguration.levels = new List<MadLevelConfiguration.Level> {
			new () { name = "Levels Scene", sceneName = "LevelsScene", type = MadLevel.Type.Other },
			new () { name = "Level 1", sceneName = "Level1", type = MadLevel.Type.Level },
			new () { name = "Level 2", sceneName = "Level2", type = MadLevel.Type.Level },
		};
		Application.LoadLevel ("HomeScene");
		Engine.Frame (0);
	}

	// Each object is tagged with its own name, so both GameObject.Find and FindWithTag reach it.
	static GameObject Obj (string name, GameObject parent = null) => new GameObject (name) { parent = parent, tag = name };

	static T Add<T> (string name, GameObject parent = null) where T : Component, new () => Obj (name, parent).AddComponent<T> ();

	static void AddAll<T> (GameObject parent, params string[] names) where T : Component, new () {
		foreach (var name in names) {
			Add<T> (name, parent);
		}
	}

	static void HomeScene () {
		var menu = Obj ("HomeScreen");
		menu.AddComponent<AudioSource> ();
		menu.AddComponent<HomeScreenController> ();
		AddAll<AudioSource> (null, "btn_click_se", "btn_click_toggle");
		AddAll<Button> (null, "btnPlay", "btnSettings", "btnHelp", "btnRate");
		var settings = Obj ("settings_popup");
		AddAll<Toggle> (settings, "btnSoundToggle", "btnMusicToggle", "btnIsTouch");
		AddAll<Button> (settings, "btnBack_Settings");
		AddAll<Button> (Obj ("rateus_popup"), "btnRateNow", "btnCancel");
		AddAll<Button> (Obj ("help_popup"), "btnBack_Help");
	}

	// Mad Level Manager's level screen: a button for each level, named after it.
	static void LevelsScene () {
		foreach (var level in MadLevel.activeConfiguration.levels.Where (l => l.type == MadLevel.Type.Level)) {
			Add<Button> (level.name).onClick.AddListener (() => MadLevel.LoadLevelByName (level.name));
		}
	}

	static void LevelScene (float time, int lives) {
		var truck = Obj ("Truck");
		truck.AddComponent<CarDynamics> ();
		truck.AddComponent<MobileCarController> ();
		truck.AddComponent<SteeringWheelController> ();
		truck.AddComponent<AerodynamicResistance> ();
		var camera = Obj ("MainCamera");
		camera.AddComponent<Camera> ();
		camera.AddComponent<CarCamerasController> ();
		Obj ("img_steering");
		AddAll<AudioSource> (null, "btn_click_se", "level_failed_sfx", "level_complete_sfx");
		AddAll<Text> (null, "timer", "livesVal");
		AddAll<Button> (null, "btnPause", "btnCamera", "btn_brake", "btn_throttle");
		Add<Toggle> ("Toggle").isOn = false;

		var start = Obj ("StartLevelPopup");
		AddAll<Text> (start, "lblResourceTimeVal", "lblResourceLivesVal", "lblPointsVal", "lblPreviousBestVal");
		AddAll<Button> (start, "btnStart");
		var pause = Obj ("PauseLevelPopup");
		AddAll<Button> (pause, "btnResume", "btnHomePaused", "btnRetryPaused");
		var end = Obj ("LevelEndPopup");
		end.AddComponent<LevelEndResults> ();
		AddAll<Text> (end, "lblRemainingTimeVal", "lblRemainingLivesVal", "lblScoreVal");
		AddAll<Button> (end, "btnContinue", "btnHomeLevelEnd", "btnRetryLevelEnd");
		for (int i = 1; i <= 3; i++) {
			Obj ("Star" + i + "_AS", start);
			Obj ("Star" + i + "_AE", end);
		}

		// As set in the Inspector.
		var level = Obj ("Level");
		level.AddComponent<LevelController> ().Lives = lives;
		level.AddComponent<GameTimer> ().TotalTimeInSeconds = time;
	}

	/// <summary>Plays one command, then one frame.</summary>
	public static void Run (string line) {
		var words = line.Split (' ', 2);
		var name = words.Length > 1 ? words[1] : "";
		switch (words[0]) {
		case "click":
			Find<Button> (name)?.onClick.Invoke ();
			break;
		case "toggle":
			var toggle = Find<Toggle> (name);
			if (toggle != null) {
				toggle.isOn = !toggle.isOn;
			}
			break;
		case "down":
			Pointer (name, EventTriggerType.PointerDown);
			break;
		case "up":
			Pointer (name, EventTriggerType.PointerUp);
			break;
		case "key" when name == "escape":
			Input.Press (KeyCode.Escape);
			break;
		case "wait":
			for (int i = (int) Math.Round (float.Parse (name) / FrameTime); i > 0; i--) {
				Engine.Frame (FrameTime);
			}
			break;
		case "park":
			var level = Find<LevelController> ("Level");
			if (level != null) {
				level.ISFLPositioned = level.ISRLPositioned = level.ISFRPositioned = level.ISRRPositioned = true;
			}
			break;
		case "drag":
			var truck = Find<AerodynamicResistance> ("Truck");
			if (truck != null) {
				truck.dragForce = float.Parse (name);
			}
			break;
		case "hit":
			Find<LevelController> ("Level")?.ConsumeLife ();
			break;
		default:
			Console.WriteLine ("unknown command: " + line);
			break;
		}
		// A scene loaded inside the frame starts in one more frame, as it would before it is shown.
		var scene = Engine.Objects;
		Engine.Frame (0);
		if (Engine.Objects != scene) {
			Engine.Frame (0);
		}
	}

	static T Find<T> (string name) {
		var found = GameObject.Find (name);
		if (found == null) {
			Console.WriteLine (name + " is not in the scene");
			return default;
		}
		return found.GetComponent<T> ();
	}

	static void Pointer (string name, EventTriggerType type) {
		foreach (var entry in Find<EventTrigger> (name)?.triggers?.Where (e => e.eventID == type) ?? []) {
			entry.callback.Invoke (new BaseEventData ());
		}
	}

	/// <summary>What the screen shows: the loaded scene, each active label and toggle, and the hidden objects.</summary>
	public static string Screen () {
		var shown = Engine.Objects.Where (o => o.activeInHierarchy).Select (o =>
			o.GetComponent<Text> () is Text text ? o.name + ": " + text.text
			: o.GetComponent<Toggle> () is Toggle toggle ? o.name + ": " + (toggle.isOn ? "on" : "off") : null);
		var hidden = Engine.Objects.Where (o => !o.activeSelf).Select (o => o.name);
		return "[" + Engine.sceneName + "] " + string.Join (" | ", shown.Where (s => s != null))
			+ "\n  hidden: " + string.Join (", ", hidden);
	}
}
