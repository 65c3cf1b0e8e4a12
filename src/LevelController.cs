/*
 * Runs one level: sets the truck's steering mode from the saved control choice, fills the start
 * and previous-best display, wires popup buttons to start, pause, resume, retry, next-level and
 * home actions, and routes throttle and brake press and release to the MobileCarController.
 * IsLevelStarted and IsGameOver are shared with GameTimer, which counts down only while the level
 * is started and not over, and calls GameOver(true) at zero. Each frame Update checks for a win or
 * for running out of lives; GameOver ends those checks, plays a sound and passes the figures to
 * LevelEndResults.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using MadLevelManager;

public class LevelController : MonoBehaviourBase {

	public int Lives=1;
	public int LevelPoints=1500;

	/// <summary>
	/// The four positioned flags are read only by Update, which counts the level as won when all
	/// are true and the truck's drag force is below 1.
	/// </summary>
	[HideInInspector]
	public bool ISFLPositioned;
	[HideInInspector]
	public bool ISRLPositioned;
	[HideInInspector]
	public bool ISFRPositioned;
	[HideInInspector]
	public bool ISRRPositioned;
	[HideInInspector]
	public bool IsLevelStarted;
	[HideInInspector]
	public bool IsGameOver; 
	/// <summary>
	/// Lives left in this attempt; set to Lives in Start and lowered by ConsumeLife, which stops at
	/// zero.
	/// </summary>
	private int remaining_lives;

	private GameObject StartLevelPopup;
	private GameObject PauseLevelPopup;
	private GameObject LevelEndPopup;
	
	private GameTimer gameTimer;

	private Text LivesValText;

	private GameObject carObject;
	AerodynamicResistance aeroDynamicResistance;

	private AudioSource tap_sound;
	private AudioSource level_fail_sound;
	private AudioSource level_complete_sound;

	private GameObject star1_active;
	private GameObject star2_active;
	private GameObject star3_active;

	private MobileCarController mobileCarController;

	void Start()
	{
		StartLevelPopup= GameObject.FindWithTag("StartLevelPopup");
		PauseLevelPopup= GameObject.FindWithTag("PauseLevelPopup");
		LevelEndPopup= GameObject.FindWithTag("LevelEndPopup");

		star1_active= GameObject.Find("Star1_AS");
		star2_active= GameObject.Find("Star2_AS");
		star3_active= GameObject.Find("Star3_AS");


		tap_sound = GameObject.Find ("btn_click_se").GetComponent<AudioSource> ();
		level_fail_sound = GameObject.Find ("level_failed_sfx").GetComponent<AudioSource> ();
		level_complete_sound = GameObject.Find ("level_complete_sfx").GetComponent<AudioSource> ();

		if (Constants.sound_on == 1) {
			tap_sound.enabled =true;	
		} else {
			tap_sound.enabled =false;		
		}

		aeroDynamicResistance=GameObject.FindWithTag("Truck").GetComponent<AerodynamicResistance>();
		mobileCarController =GameObject.FindWithTag("Truck").GetComponent<MobileCarController>();

		LivesValText= GameObject.FindWithTag ("livesVal").GetComponent<Text>();

		gameTimer = this.gameObject.GetComponent<GameTimer>();
		
		remaining_lives=Lives;

		IsGameOver=false;

		// FillStartScreen reads gameTimer, so it runs after that lookup; the pause and end popups
		// are found by tag above while still active and only then hidden.
		FillStartScreen();
		WireEvents();

		PauseLevelPopup.SetActive(false);
		LevelEndPopup.SetActive(false);

		FillPreviousStars();

		AdMob.SetLayoutPosition(Gravity.TOP|Gravity.LEFT);
	}

	void FillPreviousStars () {
		Text lblPreviousBestVal = GameObject.Find ("lblPreviousBestVal").GetComponent<Text> ();
		// A stored score of 0, which is also the default when none is saved, is shown as a dash.
		int high_score = MadLevelProfile.GetLevelInteger(MadLevel.currentLevelName, "high_score", 0);
		if (high_score == 0) {
			lblPreviousBestVal.text = "-";
		} else {
			lblPreviousBestVal.text = high_score.ToString ();
		}



		// -1 marks a level with no saved stars. Each check lights one star, so 2 turns on Star1_AS
		// and Star2_AS, and 3 or more turns on all three.
		int curr_stars = MadLevelProfile.GetLevelInteger(MadLevel.currentLevelName, "stars", -1);
		star1_active.SetActive (false);
		star2_active.SetActive (false);
		star3_active.SetActive (false);
		if (curr_stars > -1) {
			if(curr_stars >=3){
				star3_active.SetActive (true);			
			}
			if(curr_stars >= 2){
				star2_active.SetActive (true);
			}
			if(curr_stars >= 1){
				star1_active.SetActive (true);
			}
		}
	}

	void FillStartScreen(){
		Text lblResourceTimeVal = GameObject.Find ("lblResourceTimeVal").GetComponent<Text> ();
		Text lblResourceLivesVal = GameObject.Find ("lblResourceLivesVal").GetComponent<Text> ();
		Text lblPointsVal = GameObject.Find ("lblPointsVal").GetComponent<Text> ();

		// The "00" format pads to two digits: 5 seconds shows as "05 Seconds", 90 as "90 Seconds",
		// and 1500 points stays "1500".
		lblResourceTimeVal.text=(gameTimer.TotalTimeInSeconds).ToString("00")+" Seconds";
		lblResourceLivesVal.text=Lives.ToString();
		lblPointsVal.text=LevelPoints.ToString("00");
	}

	void WireEvents()
	{
		mobileCarController.ReverseToggle = GameObject.Find("Toggle").GetComponent<Toggle>();

			var btnStart=GameObject.Find ("btnStart").GetComponent<Button>();
			var btnPause=GameObject.Find ("btnPause").GetComponent<Button>();
			var btnContinue=GameObject.Find ("btnContinue").GetComponent<Button>();
			var btnResume=GameObject.Find ("btnResume").GetComponent<Button>();

			var btnHomePaused=GameObject.FindWithTag("btnHomePaused").GetComponent<Button>();
			var btnHomeLevelEnd=GameObject.FindWithTag("btnHomeLevelEnd").GetComponent<Button>();

			var btnRetryPaused=GameObject.FindWithTag("btnRetryPaused").GetComponent<Button>();
			var btnRetryLevelEnd=GameObject.FindWithTag("btnRetryLevelEnd").GetComponent<Button>();

			var btnCamera = GameObject.Find("btnCamera").GetComponent<Button>();

			// Every button except the camera one gets two listeners: the tap sound is added first
			// and the action second, so the sound starts before the action runs, including before
			// a scene load begins.
			btnStart.onClick.AddListener(() => {
				tap_sound.Play();
			});

			btnStart.onClick.AddListener(() => {
				StartLevel();
			});

			btnPause.onClick.AddListener(() => {
				tap_sound.Play();
			});

			btnPause.onClick.AddListener(() => {
				PauseGame();
			});

			btnContinue.onClick.AddListener(() => {
				tap_sound.Play();
			});

			btnContinue.onClick.AddListener(() => {
				MoveToNextLevel();
			});

			btnResume.onClick.AddListener(() => {
				tap_sound.Play();
			});

			btnResume.onClick.AddListener(() => {
				ResumeGame();
			});

			btnHomePaused.onClick.AddListener(() => {
				tap_sound.Play();
			});

			btnHomePaused.onClick.AddListener(() => {
				NavigateToHome();
			});

			btnHomeLevelEnd.onClick.AddListener(() => {
				tap_sound.Play();
			});

			btnHomeLevelEnd.onClick.AddListener(() => {
				NavigateToHome();
			});

			btnRetryPaused.onClick.AddListener(() => {
				tap_sound.Play();
			});

			btnRetryPaused.onClick.AddListener(() => {
				RestartLevel();
			});

			btnRetryLevelEnd.onClick.AddListener(() => {
				tap_sound.Play();
			});

			btnRetryLevelEnd.onClick.AddListener(() => {
				RestartLevel();
			});

			btnCamera.onClick.AddListener(() => {
				ChangeCamera();
			});

			// Throttle and brake need separate press and release events rather than clicks, so
			// they are wired through EventTrigger entries instead of onClick.
			RegisterBrakeDelegates ();
			RegisterThrottleDelegates ();
	}

	void OnThrottleButtonDown(BaseEventData ed){
		mobileCarController.OnThrottlePointerDown ();
	}

	void OnThrottleButtonUp(BaseEventData ed){
		mobileCarController.OnThrottlePointerUp ();
	}

	void OnBrakeButtonDown(BaseEventData ed){
		mobileCarController.OnBrakePointerDown ();
	}
	
	void OnBrakeButtonUp(BaseEventData ed){
		mobileCarController.OnBrakePointerUp ();
	}



	/// <summary>
	/// Reuses the button's EventTrigger or adds one, makes sure its list exists, then appends a
	/// PointerDown entry and a PointerUp entry, so the car controller hears both the press and the
	/// release.
	/// </summary>
	void RegisterBrakeDelegates(){
		var btnBrake = GameObject.Find ("btn_brake").GetComponent<Button>();
		EventTrigger trigger = btnBrake.gameObject.GetComponent<EventTrigger>();
		if (trigger == null) {
			trigger = btnBrake.gameObject.AddComponent<EventTrigger>();
		}
		
		if (trigger.triggers == null) {
			trigger.triggers = new System.Collections.Generic.List<EventTrigger.Entry>();
		}
		
		EventTrigger.Entry entry = new EventTrigger.Entry();
		EventTrigger.TriggerEvent triggerEvent = new EventTrigger.TriggerEvent();
		triggerEvent.AddListener(OnBrakeButtonDown);
		entry.eventID = EventTriggerType.PointerDown;
		entry.callback = triggerEvent;
		trigger.triggers.Add(entry);
		
		
		entry = new EventTrigger.Entry();
		triggerEvent = new EventTrigger.TriggerEvent();
		triggerEvent.AddListener(OnBrakeButtonUp);
		entry.eventID = EventTriggerType.PointerUp;
		entry.callback = triggerEvent;
		trigger.triggers.Add(entry);
	}

	
	/// <summary>
	/// Same pattern as RegisterBrakeDelegates, routing press and release of btn_throttle to the
	/// throttle handlers.
	/// </summary>
	void RegisterThrottleDelegates(){
		var btnthrottle = GameObject.Find ("btn_throttle").GetComponent<Button>();
		EventTrigger trigger = btnthrottle.gameObject.GetComponent<EventTrigger>();
		if (trigger == null) {
			trigger = btnthrottle.gameObject.AddComponent<EventTrigger>();
		}
		
		if (trigger.triggers == null) {
			trigger.triggers = new System.Collections.Generic.List<EventTrigger.Entry>();
		}
		
		EventTrigger.Entry entry = new EventTrigger.Entry();
		EventTrigger.TriggerEvent triggerEvent = new EventTrigger.TriggerEvent();
		triggerEvent.AddListener(OnThrottleButtonDown);
		entry.eventID = EventTriggerType.PointerDown;
		entry.callback = triggerEvent;
		trigger.triggers.Add(entry);
		
		
		entry = new EventTrigger.Entry();
		triggerEvent = new EventTrigger.TriggerEvent();
		triggerEvent.AddListener(OnThrottleButtonUp);
		entry.eventID = EventTriggerType.PointerUp;
		entry.callback = triggerEvent;
		trigger.triggers.Add(entry);
	}

	void ChangeCamera(){
		Camera.main.GetComponent<CarCamerasController>().ChangeCamera();
	}

	// Use this for initialization
	public void  Awake () {
		// Awake runs before any Start in the scene, so the steering mode is already set on
		// CarDynamics and MobileCarController by then. A saved value of 0 means tilt and hides
		// img_steering; any other value means touch and initialises the SteeringWheelController
		// only if the truck has one.
		carObject = GameObject.FindWithTag("Truck");

		if (Constants.is_touch == 0) {
						carObject.GetComponent<CarDynamics> ().CurSteeringControl = CarDynamics.SteeringController.TILT;
						carObject.GetComponent<MobileCarController> ().CurSteering = CarDynamics.SteeringController.TILT;
						GameObject.Find ("img_steering").SetActive (false);
				} else {
						carObject.GetComponent<CarDynamics> ().CurSteeringControl = CarDynamics.SteeringController.TOUCH;
						carObject.GetComponent<MobileCarController> ().CurSteering = CarDynamics.SteeringController.TOUCH;
						if (carObject.GetComponent<SteeringWheelController>() != null) {
							carObject.GetComponent<SteeringWheelController> ().InitControl ();		
						}
						
				}
	}

	public void  StartLevel () {
		IsLevelStarted=true;
		StartLevelPopup.SetActive(false);
	}

	/// <summary>
	/// Clearing IsLevelStarted stops the GameTimer countdown, and deactivating the truck halts its
	/// components until ResumeGame turns it back on.
	/// </summary>
	public void  PauseGame () {
		IsLevelStarted=false;
		carObject.SetActive (false);
		
		PauseLevelPopup.SetActive(true);
	}

	public void  ResumeGame () {
		carObject.SetActive (true);
		IsLevelStarted=true;
		PauseLevelPopup.SetActive(false);
	}

	public void  RestartLevel () {
		// Reloads the currently loaded scene by index, behind the same fade used for other
		// transitions.
		Fader.SetupAsSquaredFader(4);
		Fader.Instance.FadeIn(0.2f).Pause(0.1f).LoadLevel(Application.loadedLevel).FadeOut(0.2f);
	}

	public void  MoveToNextLevel () {
		// After the last level of the group, goes to the scene named "Levels Scene" if the
		// configuration has it; otherwise the button does nothing.
		if (MadLevel.HasNextInGroup (MadLevel.Type.Level)) {
			MadLevelManager.MadLevel.LoadNextInGroup (MadLevel.Type.Level);
		} else {
			if (MadLevel.activeConfiguration.FindLevelByName ("Levels Scene") != null) {
				MadLevelManager.MadLevel.LoadLevelByName ("Levels Scene");
			}
		}
	}


	public void  NavigateToHome () {
		Fader.Instance.FadeIn(0.2f).Pause(0.1f).LoadLevel("HomeScene").FadeOut(0.2f);
	}

	// when pressing ESC go to level select
	void Update() {
		// The back key leaves for LevelsScene at any point, mid-level or after the game is over.
		if (Input.GetKeyDown(KeyCode.Escape)) 
		{
			Fader.SetupAsSquaredFader(4);
			Fader.Instance.FadeIn(0.2f).Pause(0.1f).LoadLevel("LevelsScene").FadeOut(0.2f);
		}
		

		// Once GameOver sets IsGameOver these checks stop, so the outcome is decided once. Lives
		// are tested before the win, so with 0 lives left the level fails even if the truck is in
		// position.
		if (!IsGameOver) {

			if(remaining_lives == 0){
				GameOver (true);
			}

			else {

				if (ISFLPositioned 
					&& ISRLPositioned 
					&& ISFRPositioned 
					&& ISRRPositioned 
					&& aeroDynamicResistance.dragForce < 1f) {
					MadLevelProfile.SetCompleted (MadLevel.currentLevelName, true);
					GameOver (false);
				}
			}
		}

		// Refreshed every frame, even after the game is over, so the shown count tracks
		// remaining_lives.
		LivesValText.text=remaining_lives.ToString();

	}

	/// <summary>
	/// With Lives at 1, one call brings remaining_lives to 0 and the next Update calls
	/// GameOver(true); further calls leave it at 0.
	/// </summary>
	public void ConsumeLife() {
		if (remaining_lives > 0) {
			remaining_lives--;		
		}
	}
    
	// Using this now for both success or failure of the level
	public void GameOver(bool isFailed) {

		// The saved ShowInterstitialAd flag is reset to 0, and the interstitial is shown every time.
		PlayerPrefs.SetInt ("ShowInterstitialAd", 0);
		AdMob.showInterstitial ();
		// Setting IsGameOver stops the checks in Update, and with IsLevelStarted also cleared, the
		// GameTimer countdown stops too.
		IsGameOver=true;
		IsLevelStarted=false;
		
		if (isFailed) {
						level_fail_sound.Play ();
				} else {
						level_complete_sound.Play ();
				}
		// The (int) casts below drop fractions, so 12.7 seconds left is passed as 12, and a
		// countdown that ended just below zero passes 0.
		LevelEndPopup.SetActive (true);
		//populate the timer remaining, lives, points, and stars
		LevelEndPopup.GetComponent<LevelEndResults>().PopulateResults(isFailed, 
		                                                              (int)gameTimer.RemainingTimeInSeconds, 
		                                                              remaining_lives,
		                                                              (int)gameTimer.TotalTimeInSeconds,
		                                                              Lives,
		                                                              LevelPoints);
	}

}
