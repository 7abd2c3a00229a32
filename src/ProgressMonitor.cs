/*
 * Sends scores, achievement unlocks and achievement increments to PlayGamesPlatform.Instance. Each
 * ProgressConstant is turned into its id with StringValueAttribute.getStringValue. Every call
 * passes handleReported, which only logs a warning when the service reports failure. The first
 * ProgressMonitor to wake becomes the static instance and survives scene loads.
 */
using UnityEngine;
using GooglePlayGames;

/// <summary>
/// Reports scores to the leaderboards and progress to the achievements; each id is its
/// ProgressConstant's StringValue.
/// </summary>
public class ProgressMonitor : MonoBehaviour {

	public static ProgressMonitor instance;

	void Awake () {
		if(instance == null) {
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
	}

	public void reportScore(int score, ProgressConstant leaderboard) {
		PlayGamesPlatform.Instance.ReportScore(score, StringValueAttribute.getStringValue(leaderboard), handleReported);
	}

	public void checkAndFinishAchievement(ProgressConstant achievement, int progress = 0) {
		// Always reports 100 percent, so the achievement is unlocked in one call.
		PlayGamesPlatform.Instance.ReportProgress(StringValueAttribute.getStringValue(achievement), 100, handleReported);
	}

	public void incrementAchievement(ProgressConstant achievement, int steps) {
		PlayGamesPlatform.Instance.IncrementAchievement(StringValueAttribute.getStringValue(achievement), steps, handleReported);
	}

	private void handleReported(bool success) {
		if(!success) {
			Debug.LogWarning("Progress not reported");
		}
	}
}
