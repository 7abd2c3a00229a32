/*
 * A singleton panel lets the player choose sensor or touch controls and slides on or off screen
 * with one position transition. On the first game start, judged by a saved flag, it shows itself,
 * pauses the game a frame later and saves the flag. Hiding it after that first showing resumes the
 * game. setUIState drives both showing and hiding.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class ControlSelection : MonoBehaviour {

	public static ControlSelection instance;

	public Image sensorHighlight;
	public Image touchHighlight;

	//CANVAS POSITION
	Vector3 visiblePosition = Vector3.zero;
	Vector3 invisiblePosition = new Vector3(0, -987, 0);
	List<TransitionData> transitionData;
	/// <summary>
	/// Set only on the first-start path, so that hiding resumes the game just that once.
	/// </summary>
	bool firstTime;


	void Awake () {
		if (instance == null) {
			instance = this;

			bool notFirstTime = DataManager.instance.loadBoolData (DataKey.CONTROL_SELECT_NOT_FIRST_TIME);
			bool isSensor = Initializer.getControlType ().Equals (Initializer.ControlType.SENSOR);
			switchHighlight (isSensor);

			transitionData = new List<TransitionData> (1);
			transitionData.Add (new TransitionData(visiblePosition, transform, gameObject.GetInstanceID (), TransitionTurnBackType.NONE, gameObject.GetInstanceID ().ToString (), TransitionType.POSITION, 10f, 20f));
			// Subscribes only while the saved flag is unset, so the panel pops up at most on the
			// first start.
			if (!notFirstTime) {
				GameStateBroadcaster.gameStarted += handleGameStarted;
			}
			gameObject.SetActive (false);
		}
	}


	#region visibility
	void handleGameStarted () {
		setUIState (true);
		firstTime = true;
		AndroidBackButtonListener.isDisabled = true;
		StartCoroutine (waitAndPause ());
		DataManager.instance.saveData (DataKey.CONTROL_SELECT_NOT_FIRST_TIME, true, true);
		// Unsubscribes so that later start events in this run do not show it again.
		GameStateBroadcaster.gameStarted -= handleGameStarted;
	}

	IEnumerator waitAndPause () {
		yield return null;
		GameStateBroadcaster.invokeGamePausedTrigger ();
	}

	public void setUIState (bool state) {
		if (state) {
			gameObject.SetActive (true);
			AndroidBackButtonListener.isDisabled = true;
			transitionData [0].setTarget (visiblePosition);
		} else {
			AndroidBackButtonListener.isDisabled = false;
			transitionData [0].setTarget (invisiblePosition);
		}
		TransitionHelper.instance.stopAnimation (transitionData [0].actionObjectId, transitionData [0].type);
		// Cancels any pending setInactive, so an earlier hide cannot deactivate the panel after a
		// new show.
		StopAllCoroutines ();
		StartCoroutine (setInactive (state));
	}

	IEnumerator setInactive (bool state) {
		// Waits for the slide to finish before deactivating, because deactivating first would cut
		// the animation short.
		yield return StartCoroutine (TransitionHelper.instance.doAnimations (transitionData));
		if (!state) {
			gameObject.SetActive (false);
			if (firstTime) {
				firstTime = false;
				AndroidBackButtonListener.isDisabled = false;
				GameStateBroadcaster.invokeGameResumedTrigger ();
			}
		}
	}
	#endregion visibility

	public void switchHighlight (bool state) {
		sensorHighlight.enabled = state;
		touchHighlight.enabled = !state;

	}
}
