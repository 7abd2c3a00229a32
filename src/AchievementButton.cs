/*
 * Shows the Google Play Games leaderboard on tap if signed in; otherwise it starts sign-in and
 * adds a one-shot handler that shows the board on success and then unsubscribes itself. Every tap
 * also logs an analytics event.
 */
using UnityEngine;

public class AchievementButton : MonoBehaviour {

	public void onTap(){
		if (CloudDataStore.signedIn) {
			GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI ();
		} else if (!CloudDataStore.isAuthenticating) {
			CloudDataStore.instance.authenticate ();
			CloudDataStore.OnSignInTried += new CloudDataStore.SignInTried (handleOnSignInTried);
		}
		GoogleAnalytics.Client.SendEventHit (GAConstants.categoryCheckProgress, GAConstants.eventLeaderBoardPressed, string.Empty, 1,true);
	}

	void handleOnSignInTried(bool success){
		if (success) {
			GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI ();
		}
		CloudDataStore.OnSignInTried -= new CloudDataStore.SignInTried (handleOnSignInTried);
	}
}
