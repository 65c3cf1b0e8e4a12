using UnityEngine;
using UnityEngine.UI; 

/// <summary>
/// Counts the level time down while the level is running and ends the level as failed when it
/// reaches zero.
/// </summary>
public class GameTimer : MonoBehaviour {

	private Text TimerText;
	public float TotalTimeInSeconds=0; 
	[HideInInspector]
	public float RemainingTimeInSeconds=0; 
	private LevelController levelController;

	// Use this for initialization
	void Start () {
		TimerText = GameObject.FindWithTag ("timer").GetComponent<Text>();
		levelController = this.gameObject.GetComponent<LevelController> ();
		// The countdown only moves while LevelController reports the level started and not over,
		// so pausing stops it.
		RemainingTimeInSeconds = TotalTimeInSeconds;
	}
	
	// Update is called once per frame
	void Update () {

		if (levelController.IsLevelStarted && !levelController.IsGameOver) {

			RemainingTimeInSeconds -= Time.deltaTime;

			// GameOver sets IsGameOver, so this branch fires once. Returning skips the label
			// update, so the text never shows a negative time.
			if (RemainingTimeInSeconds <= 0f) {
				levelController.GameOver(true);
				return;
			} 

			// Floors both parts, so 125.7 seconds shows as 02:05.
			var minutes = Mathf.Floor(RemainingTimeInSeconds / 60); //Divide the remaining time by sixty to get the minutes.
			var seconds = Mathf.Floor(RemainingTimeInSeconds % 60);//Use the remainder for the seconds.

			TimerText.text =  minutes.ToString("00")+":"+seconds.ToString("00");
			
		}

	}
}
