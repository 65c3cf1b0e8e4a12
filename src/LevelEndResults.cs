using UnityEngine;
using UnityEngine.UI;
using MadLevelManager;

/// <summary>
/// The level end popup: remaining time, lives, score and stars. A completed level saves its score
/// and stars when they beat the saved ones; a failed one scores 0 and saves nothing.
/// </summary>
public class LevelEndResults : MonoBehaviour {

	public void PopulateResults (bool isFailed, int remainingTime, int remainingLives, int totalTime, int totalLives, int levelPoints) {
		int score = 0;
		int stars = 0;
		if (!isFailed) {
			score = levelPoints * remainingTime / totalTime;
			// One star for finishing, one more for half the time or more left, one more for no
			// life lost.
			stars = 1;
			if (remainingTime * 2 >= totalTime) {
				stars++;
			}
			if (remainingLives == totalLives) {
				stars++;
			}
			string level = MadLevel.currentLevelName;
			if (score > MadLevelProfile.GetLevelInteger (level, "high_score", 0)) {
				MadLevelProfile.SetLevelInteger (level, "high_score", score);
			}
			if (stars > MadLevelProfile.GetLevelInteger (level, "stars", -1)) {
				MadLevelProfile.SetLevelInteger (level, "stars", stars);
			}
		}

		// LevelController activates the popup first, so its labels and stars can be found.
		GameObject.Find ("lblRemainingTimeVal").GetComponent<Text> ().text = remainingTime + " Seconds";
		GameObject.Find ("lblRemainingLivesVal").GetComponent<Text> ().text = remainingLives.ToString ();
		GameObject.Find ("lblScoreVal").GetComponent<Text> ().text = score.ToString ();
		for (int i = 1; i <= 3; i++) {
			GameObject.Find ("Star" + i + "_AE").SetActive (stars >= i);
		}
	}
}
