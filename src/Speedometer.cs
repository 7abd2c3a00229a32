/*
 * Drives a row of UI indicator images from the player speed stat and lets horizontal live swipes
 * change that speed during play. Starting or restarting a game sets speed to half its maximum and
 * attaches the swipe handlers. Pause and resume detach and reattach them, and failure removes
 * them. A speed change not reported as the same value relights the indicators.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Speedometer : MonoBehaviour {

	/// <summary>
	/// Set true only by onPointerEnter and never cleared in this class; live swipes change speed
	/// only while it is true.
	/// </summary>
	public static bool isTouched = false;

	private List<Image> indicators;
	private PlayerStat speedStat;
	/// <summary>
	/// Drag offset from the previous live-swipe event; null means the current gesture has not
	/// applied any steps yet.
	/// </summary>
	private Vector2 ?previousVector;
	// Use this for initialization
	void Start () {

		// Only children carrying the active tag become indicators, in the order the helper returns
		// them.
		List<GameObject> gosList = Helpers.getChildGameObjectsWithTag(this.gameObject, Constants.activeTag, false);

		indicators = new List<Image>(gosList.Count);

		for(int counter = 0; counter < gosList.Count; counter ++) {
			indicators.Add(gosList[counter].GetComponent(typeof(Image)) as Image);
		}

		speedStat = PlayerStat.getPlayerStat(PlayerStatKey.PLAYER_SPEED);
		initializeGameListeners();

	}

	private void initializeGameListeners() {

		GameStateBroadcaster.gameStarted += handleGameStarted;
		GameStateBroadcaster.gameRestarted += handleGameRestarted;
		GameStateBroadcaster.gameFailure += handleGameEnded;

		PlayerStat.onStatChanged += handleOnStatChanged;

	}

	private void deactivateListeners() {
		TouchTaskHandler.RightLiveSwipe -= handleLiveSwipe;
		TouchTaskHandler.LeftLiveSwipe -= handleLiveSwipe;
		TouchTaskHandler.DownSwipe -= handleSwipe;
		TouchTaskHandler.UpSwipe -= handleSwipe;
		TouchTaskHandler.LeftSwipe -= handleSwipe;
		TouchTaskHandler.RightSwipe -= handleSwipe;
	}

	private void activateListeners() {
		TouchTaskHandler.RightLiveSwipe += handleLiveSwipe;
		TouchTaskHandler.LeftLiveSwipe += handleLiveSwipe;
		TouchTaskHandler.DownSwipe += handleSwipe;
		TouchTaskHandler.UpSwipe += handleSwipe;
		TouchTaskHandler.LeftSwipe += handleSwipe;
		TouchTaskHandler.RightSwipe += handleSwipe;
	}

	private void handleGameStarted() {
		GameStateBroadcaster.gamePaused += deactivateListeners;
		GameStateBroadcaster.gameResumed += activateListeners;
		previousVector = null;
		speedStat.setValue(speedStat.getMaximumLimit() / 2.0f, true);
		activateListeners();
		refreshUI();
	}

	private void handleGameRestarted() {
		previousVector = null;
		speedStat.setValue(speedStat.getMaximumLimit() / 2.0f, true);
		activateListeners();
		refreshUI();
	}

	private void handleGameEnded() {
		GameStateBroadcaster.gamePaused -= deactivateListeners;
		GameStateBroadcaster.gameResumed -= activateListeners;
		deactivateListeners();
	}

	private void handleLiveSwipe(Vector2 velocity, Vector2 initialPosition, Vector2 currentPosition) {
		if(isTouched) {
			Vector2 delta = initialPosition - currentPosition;
			// Applies only the steps gained since the last event: with delta.x of 35 then 58, the
			// first call decrements 3 and the second 5 - 3 = 2. The int cast binds to delta.x
			// before the division by 10.
			speedStat.decrementValueSteps((int) delta.x/10 - ((previousVector != null) ? ((int) previousVector.Value.x)/10: 0), true);
			previousVector = delta;
		}
	}

	private void handleOnStatChanged (PlayerStat stat, PlayerStat.PlayerStatState? statState) {
		if(stat.getKey().Equals(PlayerStatKey.PLAYER_SPEED)) {
			// A null state also differs from SameValue, so it triggers a refresh too.
			if(statState != PlayerStat.PlayerStatState.SameValue) {
				refreshUI();
			}
		}
	}

	private void handleSwipe(int gameObjectInstanceID, Vector2 velocity, Vector2 initialPosition, float angle, Vector2 finalPosition) {
		// A finished swipe ends the gesture, so the next live swipe counts its steps from zero
		// again.
		previousVector = null;
	}

	private void refreshUI() {
		float speedValue = speedStat.getValue();
		float maxSpeed = speedStat.getMaximumLimit();
		// Eight equal bands: with a maximum of 100 and speed 50, each band is 12.5 and 4
		// indicators light; at full speed all 8 do.
		float stepValue = maxSpeed/8;
		int stepCount = (int)(speedValue/stepValue);

		refreshIndicators(stepCount);
	}

	private void refreshIndicators (int stepCount) {
		for(int counter = 0; counter < indicators.Count; counter ++){
			if(counter < stepCount) {
				indicators[counter].enabled = true;
			} else {
				indicators[counter].enabled = false;
			}
		}
	}

	public void onPointerEnter() {
		isTouched = true;
	}
}
