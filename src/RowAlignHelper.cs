/*
 * Lane-alignment trigger zones. While the ship is inside one and mainCharacter.sideMovementMore is
 * set, the ship's navigator body is pushed each frame toward the zone's x position. A static queue
 * holds the zone being used, and entering a new zone releases the previous one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RowAlignHelper : MonoBehaviour {
	private static Queue<RowAlignHelper> activeHelpers = new Queue<RowAlignHelper> (7);
	public Rigidbody spaceShipNavigator;
	public MainCharacter mainCharacter;
	public bool isColliding = false;
	private float transformXPosition;
	void Awake () {
		// The x position is taken once on Awake, so later moves of the zone do not change the
		// alignment target.
		transformXPosition = transform.position.x;
	}

	void OnTriggerEnter() {
		if(!isColliding) {
			// Releasing the older zone ends its onColliding loop on its next frame, so two zones
			// never push at once.
			if(activeHelpers.Count != 0) {
				activeHelpers.Peek().isColliding = false;
				activeHelpers.Dequeue();
			}
			activeHelpers.Enqueue(this);
			isColliding = true;
			StartCoroutine(onColliding());
		}
	}

	void OnTriggerExit() {
		if(isColliding) {
			isColliding = false;
			activeHelpers.Dequeue();
		}
	}

	IEnumerator onColliding() {
		while(isColliding) {
			if(mainCharacter.sideMovementMore) {
				// The impulse grows with the distance. A zone at x=2 and a ship at x=1.5 give a
				// push of 0.5 along x each frame.
				float diffX = transformXPosition - spaceShipNavigator.transform.position.x;
				spaceShipNavigator.AddForce (diffX,0,0,ForceMode.Impulse);
			}
			yield return null;
		}
	}
}
