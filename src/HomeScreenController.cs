/*
 * Runs the home menu. Start finds the three popups and the two click-sound sources, attaches all
 * button and toggle listeners, and loads the saved sound, music and touch-control preferences into
 * Constants. It then sets the toggles and audio to match, hides the popups and brings up ads. Each
 * toggle listener writes its change to PlayerPrefs and reads it back into Constants, so the stored
 * value and the static value stay in step. Update handles the back key.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class HomeScreenController : MonoBehaviour {

	private GameObject settings_popup;
	private GameObject rateus_popup;
	private GameObject help_popup;

	private Toggle btnSound;
	private Toggle btnMusic;
	private Toggle btnControlChoice;

	private AudioSource btn_click_se;
	private AudioSource btn_toggleclick_se;

	// Use this for initialization
	void Start () {
		// GameObject.Find only returns active objects, so the popups and the controls inside them
		// are found here and in WireEvents before the SetActive(false) calls below hide them.
		settings_popup = GameObject.Find ("settings_popup");
		rateus_popup = GameObject.Find ("rateus_popup");
		help_popup = GameObject.Find ("help_popup");
		btn_click_se = GameObject.Find("btn_click_se").GetComponent<AudioSource>();
		btn_toggleclick_se = GameObject.Find("btn_click_toggle").GetComponent<AudioSource>();

		WireEvents ();

		// SetSettings must run first, because SetControlSettings reads the Constants values it
		// fills. The listeners are already attached, so changing a toggle's isOn there can fire
		// its listener, which writes the same value back to PlayerPrefs.
		SetSettings ();
		SetControlSettings ();

		settings_popup.SetActive (false);
		rateus_popup.SetActive (false);
		help_popup.SetActive (false);

		AdNetwork.loadAdNetwork();
		HZInterstitialAd.show("Menu");

		AdMob.showAdMob();
		AdMob.SetLayoutPosition(Gravity.TOP|Gravity.LEFT);
	}
	
	void Awake () {
	}
	
	void WireEvents()
	{
			var btnHomePlay =GameObject.Find ("btnPlay").GetComponent<Button>();
			var btnSettings=GameObject.Find ("btnSettings").GetComponent<Button>();
			var btnHelp=GameObject.Find ("btnHelp").GetComponent<Button>();
			var btnRate=GameObject.Find ("btnRate").GetComponent<Button>();
			var btnRateNow=GameObject.Find ("btnRateNow").GetComponent<Button>();
			var btnCancel=GameObject.Find ("btnCancel").GetComponent<Button>();
			
			btnHomePlay.onClick.AddListener(() => {
				Fader.Instance.FadeIn(0.2f).Pause(0.1f).LoadLevel("LevelsScene").FadeOut(0.2f);
			});

			btnSettings.onClick.AddListener(() => {
				settings_popup.SetActive(true);
			});

			btnHelp.onClick.AddListener(() => {
				help_popup.SetActive(true);
			});

			btnRate.onClick.AddListener(() => {
				rateus_popup.SetActive (true);
			});

			btnRateNow.onClick.AddListener(() => {
				RateHandler();
			});

			btnCancel.onClick.AddListener(() => {
				rateus_popup.SetActive (false);
			});


			btnSound = GameObject.Find ("btnSoundToggle").GetComponent<Toggle> ();
			btnMusic = GameObject.Find ("btnMusicToggle").GetComponent<Toggle> ();
			btnControlChoice = GameObject.Find ("btnIsTouch").GetComponent<Toggle> ();

			var btnBackSettings=GameObject.Find ("btnBack_Settings").GetComponent<Button>();

			btnBackSettings.onClick.AddListener(() => {
				settings_popup.SetActive(false);
			});


			// Stores 1 for on and 0 for off, then reloads the value into Constants so other scenes
			// read the same setting, and enables or disables the click sounds to match.
			btnSound.onValueChanged.AddListener((bool val) => {
				if(val){
					PlayerPrefs.SetInt("sound_on",1);
				}
				else{
					PlayerPrefs.SetInt("sound_on",0);
				}
				Constants.sound_on = PlayerPrefs.GetInt("sound_on",1);
				DisableEnableSoundEffects(Constants.sound_on == 1 ? true : false);
			});

			btnMusic.onValueChanged.AddListener((bool val) => {
				if(val){
					PlayerPrefs.SetInt("music_on",1);
				}
				else{
					PlayerPrefs.SetInt("music_on",0);
				}
				Constants.music_on = PlayerPrefs.GetInt("music_on",1);
				DisableEnableMusic(Constants.music_on == 1 ? true : false);
			});

			// Only the stored value changes here; the steering mode itself is applied from
			// Constants.is_touch when a level's LevelController wakes.
			btnControlChoice.onValueChanged.AddListener((bool val) => {
				if(val){
					PlayerPrefs.SetInt("is_touch",1);
				}
				else{
					PlayerPrefs.SetInt("is_touch",0);
				}
				Constants.is_touch = PlayerPrefs.GetInt("is_touch",1);
			});
			
			var btnBackHelp=GameObject.Find ("btnBack_Help").GetComponent<Button>();
			
			btnBackHelp.onClick.AddListener(() => {
				help_popup.SetActive(false);
			});
	}

	void  RateHandler (){
		// Opens the store page for the package name held in AdNetworkID_Android.PACKAGE_NAME.
		Application.OpenURL("market://details?id=" + AdNetworkID_Android.PACKAGE_NAME);
	}

	void SetSettings (){
		Constants.is_touch = PlayerPrefs.GetInt ("is_touch", 1);
		Constants.music_on = PlayerPrefs.GetInt ("music_on", 1);
		Constants.sound_on = PlayerPrefs.GetInt ("sound_on", 1);
	}
	
	void SetControlSettings(){
		if(Constants.is_touch == 1){
			btnControlChoice.isOn = true;
		}
		else {
			btnControlChoice.isOn = false;
		}

		if(Constants.music_on == 1){
			btnMusic.isOn = true;
			DisableEnableMusic(true);
		}
		else{
			btnMusic.isOn = false;
			DisableEnableMusic(false);
		}

		if(Constants.sound_on == 1){
			btnSound.isOn = true;
			DisableEnableSoundEffects(true);
		}
		else {
			btnSound.isOn = false;
			DisableEnableSoundEffects(false);
		}
	}

	/// <summary>
	/// The back key closes the first open popup in the order settings, rate, help, one popup per
	/// press. It quits only when all three are closed.
	/// </summary>
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)) 
		{
			if(settings_popup.activeSelf){
				settings_popup.SetActive(false);
			}
			else if(rateus_popup.activeSelf){
				rateus_popup.SetActive(false);
			}
			else if(help_popup.activeSelf){
				help_popup.SetActive(false);
			}
			else{
				Application.Quit();
			}
		}
	}

	public ApplicationEvents InitApplicationEvents() {
		ApplicationEvents.InitInstance();
		return ApplicationEvents.Instance;
	}

	/// <summary>
	/// Switches the two shared click-sound sources on or off rather than stopping a clip, so later
	/// Play calls on a disabled source stay silent.
	/// </summary>
	void DisableEnableSoundEffects(Boolean isEnabled){
		if (isEnabled) {
			btn_click_se.enabled = true;
			btn_toggleclick_se.enabled = true;
		}
		else{
			btn_click_se.enabled = false;
			btn_toggleclick_se.enabled = false;
		}
	}

	/// <summary>
	/// Drives the AudioSource on this menu object; Play follows re-enabling so the music sounds
	/// again once switched back on.
	/// </summary>
	void DisableEnableMusic(Boolean isEnabled){
		if (isEnabled) {
			this.gameObject.GetComponent<AudioSource> ().enabled = true;
			GetComponent<AudioSource>().Play();
		}
		else{
			this.gameObject.GetComponent<AudioSource> ().enabled = false;
		}
	}

}
