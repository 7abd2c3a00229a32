/*
 * Counts elapsed game time in the time stat and shows it as a whole number in the Text of the
 * first active-tagged child. A coroutine adds one step roughly every second. Start and restart
 * reset the stat to its minimum, pause stops the coroutine, resume starts a new one, and failure
 * ends counting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;


public class TimerUI : MonoBehaviour {

	private Text numberMesh;
	private PlayerStat timerStat;
	private bool hasGameEnded = false;

	// Use this for initialization
	void Start () {
		GameStateBroadcaster.gameStarted += handleGameStarted;
		GameStateBroadcaster.gameRestarted += handleGameRestarted;
		GameStateBroadcaster.gameFailure += handleGameEnded;
		PlayerStat.onStatChanged += handleTimeChanged;
		numberMesh = Helpers.getChildGameObjectsWithTag(this.gameObject, Constants.activeTag, false)[0].GetComponent(typeof(Text)) as Text;
		timerStat = PlayerStat.getPlayerStat(PlayerStatKey.PLAYER_TIME);
	}

	private void handleTimeChanged (PlayerStat stat, PlayerStat.PlayerStatState? statState) {
		if(stat.getKey().Equals(PlayerStatKey.PLAYER_TIME)) {
			numberMesh.text = ((int)stat.getValue()).ToString();
		}
	}

	private void handleGameEnded() {
		hasGameEnded = true;
		StopAllCoroutines();
		GameStateBroadcaster.gamePaused -= handleGamePaused;
		GameStateBroadcaster.gameResumed -= handleGameResumed;
	}

	private void handleGameRestarted() {
		// Stops the running counter first so a restart never leaves two loops incrementing.
		StopAllCoroutines();
		timerStat.setValue(timerStat.getMinimumLimit(), true);
		StartCoroutine(timerIncrement());
	}

	private void handleGameStarted() {
		timerStat.setValue(timerStat.getMinimumLimit(), true);
		hasGameEnded = false;
		GameStateBroadcaster.gamePaused += handleGamePaused;
		GameStateBroadcaster.gameResumed += handleGameResumed;
		StartCoroutine(timerIncrement());
	}

	private void handleGameResumed() {
		StartCoroutine(timerIncrement());
	}

	private void handleGamePaused() {
		StopAllCoroutines();
	}

	IEnumerator timerIncrement() {
		while(!hasGameEnded) {
			// WaitForSeconds uses scaled time and the wait is also multiplied by timeScale, so at
			// timeScale 1 each step follows one second.
			yield return new WaitForSeconds(Time.timeScale * 1.0f);
			timerStat.incrementValueStep(true);
		}
	}

}
