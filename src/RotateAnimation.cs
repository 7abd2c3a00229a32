/*
 * Loops a target object through a list of rotations, one after another. It reuses a single
 * rotation transition, hands it to the shared transition helper, and waits for each run to finish
 * before setting the next target. Enabling resets this object's rotation to the value recorded at
 * Awake and restarts the loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RotateAnimation : MonoBehaviour {

	public GameObject objectToAnimate;
	public List<Vector3> targetRotation;
	public float animationSpeed;
	public float returnSpeed;
	public TransitionTurnBackType turnBackType;

	private List<TransitionData> rotationAnimation;
	private Vector3 defaultRotation;

	private bool doAnimation = true;

	void Awake () {
		this.defaultRotation = transform.rotation.eulerAngles;
		// Built from the first target, so targetRotation must have at least one entry.
		rotationAnimation = new List<TransitionData>(1) {new TransitionData(
				targetRotation[0],
				objectToAnimate.transform,
				objectToAnimate.GetInstanceID(),
				turnBackType, 
				objectToAnimate.GetInstanceID().ToString(),
				TransitionType.ROTATION, 
				animationSpeed,
				returnSpeed
			)};
	}

	void OnEnable () {
		transform.rotation = Quaternion.Euler(defaultRotation);
		StartCoroutine(loopAnimation());
	}

	IEnumerator loopAnimation() {
		while(doAnimation) {
			for(int counter = 0; counter < targetRotation.Count; counter ++){
				rotationAnimation[0].setTarget(targetRotation[counter]);
				yield return StartCoroutine(TransitionHelper.instance.doAnimations(rotationAnimation));
			}
		}
	}
}
