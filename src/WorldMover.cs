/*
 * Moves the whole world along negative z at a rate taken from the player speed stat and turns the
 * z distance covered into the distance stat. The first instance becomes the shared instance and
 * listens for start, restart, failure and speed changes. Starting or restarting resets the
 * position and launches a per-frame movement loop and a periodic distance loop, both of which end
 * when the game ends. Pause zeroes the speed and resume restores it, the Android back button
 * toggles between them, and tutorial stretches can be left out of the distance.
 */
using UnityEngine;
using System.Collections;

public class WorldMover : MonoBehaviour {

	public static WorldMover instance;

	private bool shouldWorldMove = false;
	private float worldSpeed;
	private float cachedWorldSpeed;
	private bool hasGameEnded = false;
	private Vector3 originalPosition;
	private float distanceTravelled;
	private PlayerStat speedStat, distanceStat;
	private bool isGamePaused = false;
	private bool tutorialMode = false;
	private Vector3 tutorialStartOffset;
	private Vector3 tutorialFinalOffset;

	private Vector3 velocity;

	void Awake () {
		// Later instances register nothing and leave the shared instance unchanged.
		if(instance == null) {
			PlayerStat.onStatChanged += handleOnStatChanged;
			GameStateBroadcaster.gameFailure += handleGameEnded;
			GameStateBroadcaster.gameStarted += handleGameStarted;
			GameStateBroadcaster.gameRestarted += handleGameRestarted;

			originalPosition = transform.position;
			speedStat = PlayerStat.getPlayerStat(PlayerStatKey.PLAYER_SPEED);
			distanceStat = PlayerStat.getPlayerStat(PlayerStatKey.PLAYER_DISTANCE);
			instance = this;
		}
	}

	private void setVelocity(float velocity) {
		// Speed becomes a per-frame z step: speed 44 moves the world -0.2 units each frame.
		this.velocity = new Vector3(0,0,-(velocity/220.0f));
	}

	private IEnumerator startMovement() {
		while(!hasGameEnded) {
			transform.position += velocity;
			yield return null;
		}
	}

	private void handleGameResumed() {
		worldSpeed = cachedWorldSpeed;
		isGamePaused = false;
		setVelocity(worldSpeed);
	}

	private void handleGamePaused() {
		
		cachedWorldSpeed = worldSpeed;
		worldSpeed = 0.0f;
		isGamePaused = true;
		setVelocity(worldSpeed);
	}

	private void handleBackButtonPressed() {
		if(isGamePaused) {
			GameStateBroadcaster.invokeGameResumedTrigger();
		} else {
			GameStateBroadcaster.invokeGamePausedTrigger();
		}
	}

	private void unsubscribeInGameEvents() {
		AndroidBackButtonListener.backButtonPressed -= handleBackButtonPressed;
		GameStateBroadcaster.gamePaused -= handleGamePaused;
		GameStateBroadcaster.gameResumed -= handleGameResumed;
	}

	private void subscribeToInGameEvents() {
		AndroidBackButtonListener.backButtonPressed += handleBackButtonPressed;
		GameStateBroadcaster.gamePaused += handleGamePaused;
		GameStateBroadcaster.gameResumed += handleGameResumed;
	}

	private void handleGameStarted() {
		resetWorld();
		subscribeToInGameEvents();
		hasGameEnded = false;
		animateToStart();
		StartCoroutine(checkAndIncrementDistance());
		StartCoroutine(startMovement());
	}

	private void handleGameRestarted() {
		resetWorld();
		// Stops the running loops before starting new ones so movement is not applied twice per
		// frame.
		StopAllCoroutines();
		isGamePaused = false;
		animateToStart();
		StartCoroutine(checkAndIncrementDistance());
		StartCoroutine(startMovement());
	}

	public void setTutorialMode(bool tutorialMode) {
		this.tutorialMode = tutorialMode;
		if(tutorialMode) {
			tutorialStartOffset = transform.position;
		} else {
			// The offset is the z travelled while the tutorial ran: starting at z -100 and ending
			// at -300 gives an offset z of 200, and those units drop out of the distance.
			tutorialFinalOffset = -transform.position + tutorialStartOffset;
		}
	}

	IEnumerator checkAndIncrementDistance () {
		while(!hasGameEnded) {
			// Waits about ninety frames at the current frame time between distance updates.
			yield return new WaitForSeconds(Time.deltaTime * 90);
			recalculateDistanceTravelled();
			distanceStat.setValue(distanceTravelled, true);
		}
	}

	private void recalculateDistanceTravelled () {
		// With no tutorial offset, a position 500 units behind the original z gives a distance of
		// 10.
		distanceTravelled = (-(transform.position.z - originalPosition.z) - tutorialFinalOffset.z)/50;
	}

	private void resetWorld() {
		resetDistanceTravelled();
		tutorialMode = false;
		resetWorldPosition();
	}

	private void resetDistanceTravelled() {
		distanceTravelled = 0.0f;
		tutorialFinalOffset = Vector3.zero;
		tutorialStartOffset = Vector3.zero;
	}

	private void resetWorldPosition() {
		transform.position = originalPosition;
	}

	private void handleGameEnded() {
		if(tutorialMode) {
			setTutorialMode(false);
			// Closes a tutorial still open at failure so its stretch is subtracted before the
			// final distance is written.
			recalculateDistanceTravelled();
			distanceStat.setValue(distanceTravelled, false);
		}
		isGamePaused = false;
		hasGameEnded = true;
		unsubscribeInGameEvents();
		animateToStop();
	}

	private void animateToStart() {
		worldSpeed = speedStat.getValue();
		setVelocity(worldSpeed);
	}

	private void animateToStop () {
		worldSpeed = 0.0f;
		setVelocity(worldSpeed);
	}

	private void handleOnStatChanged (PlayerStat stat, PlayerStat.PlayerStatState? statState) {
		if(stat.getKey().Equals(PlayerStatKey.PLAYER_SPEED)) {
			worldSpeed = stat.getValue();
			setVelocity(worldSpeed);
		}
	}
}
