/*
 * Loops a finger object through a list of positions. It reuses one position transition and waits
 * on the shared transition helper for each target in turn. Enabling restores this object's local
 * position from Awake and restarts the loop, which nothing in this class stops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SwipeAnimator : MonoBehaviour {
	public GameObject finger;
	public float animationSpeed = 2.0f;
	public List<Vector3> targetPosition;
	public float returnAnimation = 4.0f;
	public TransitionTurnBackType turnBackType;

	private List<TransitionData> swipeUpAnimation;
	private Vector3 defaultPosition;

	private bool doAnimation = true;

	// Use this for initialization
	void Awake () {
		defaultPosition = transform.localPosition;
		// Built with the first target, so targetPosition must have at least one entry.
		swipeUpAnimation = new List<TransitionData>(1) {new TransitionData(
				targetPosition[0],
				finger.transform,
				finger.GetInstanceID(),
				turnBackType, 
				finger.GetInstanceID().ToString(),
				TransitionType.POSITION, 
				animationSpeed,
				returnAnimation
			)};
	}

	void OnEnable () {
		transform.localPosition = defaultPosition;
		StartCoroutine(loopAnimation());
	}

	IEnumerator loopAnimation() {
		while(doAnimation) {
			for(int counter = 0; counter < targetPosition.Count; counter ++){
				swipeUpAnimation[0].setTarget(targetPosition[counter]);
				yield return StartCoroutine(TransitionHelper.instance.doAnimations(swipeUpAnimation));
			}
		}
	}



}
