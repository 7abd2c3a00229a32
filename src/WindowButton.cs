/*
 * Slides a window between two inspector positions. A single position transition is built in Awake,
 * retargeted on every click and run through TransitionHelper.
 */
using UnityEngine;
using System.Collections.Generic;

public class WindowButton : MonoBehaviour {

	public Transform gameModeWindow;
	List<TransitionData> transitionAnimation;
	public Vector3 visiblePosition;
	public Vector3 invisiblePosition;

	void Awake(){
		// Built with visiblePosition as the target; onClick overwrites the target before each run.
		transitionAnimation = new List<TransitionData>(1) {
			new TransitionData (visiblePosition, gameModeWindow,gameModeWindow.GetInstanceID(), TransitionTurnBackType.NONE, gameModeWindow.GetInstanceID().ToString(),
				TransitionType.POSITION, 5f, 10f)
		};
	}

	public  void onClick(bool state){
		// true moves the window to visiblePosition, false to invisiblePosition.
		transitionAnimation [0].setTarget<Vector3> (state ? visiblePosition : invisiblePosition);
		StartCoroutine(TransitionHelper.instance.doAnimations (transitionAnimation));
	}
}
