/*
 * Raises the game-success broadcast when anything enters this trigger.
 */
using UnityEngine;

public class RoadEndTrigger : MonoBehaviour {
	void OnTriggerEnter(){
		GameStateBroadcaster.invokeGameSuccessTrigger ();
	}
}
