/*
 * Starts a game in infinite mode; the mode is set before the start trigger fires.
 */
using UnityEngine;

public class InfiniteButton : MonoBehaviour {

	public void onClick(){
		GameStateBroadcaster.setGameMode (GameStateBroadcaster.GameMode.INFINITE);
		GameStateBroadcaster.invokeGameStartedTrigger ();
	}
}
