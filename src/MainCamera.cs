/*
 * Ties audio to game state: the start sound plays on Awake and is replaced by the background loop
 * when play starts. The loop stops on failure.
 */
using UnityEngine;

public class MainCamera : MonoBehaviour {
	void Awake() {
		GameStateBroadcaster.gameStarted += handleGameStarted;
		GameStateBroadcaster.gameRestarted += handleGameRestarted;
		GameStateBroadcaster.gameFailure += handleGameEnded;
		SoundManager.instance.playSound(AudioEnum.GAME_START, 0);
	}

	void handleGameEnded() {
		SoundManager.instance.stopSound(AudioEnum.SESSION_BACKGROUND_LOOP);
	}

	void handleGameRestarted() {
		// Stopping the loop before playing it again makes a restart begin the loop from a stopped
		// state.
		handleGameEnded();
		SoundManager.instance.playSound(AudioEnum.SESSION_BACKGROUND_LOOP, 0);
	}

	void handleGameStarted() {
		SoundManager.instance.stopSound(AudioEnum.GAME_START);
		SoundManager.instance.playSound(AudioEnum.SESSION_BACKGROUND_LOOP, 0);
		SoundManager.instance.stopSound(AudioEnum.COUNTER);
	}
}
