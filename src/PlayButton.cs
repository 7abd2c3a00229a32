/*
 * Switches between two active-tagged children: the first is shown in the menu and the second
 * during play, following the start and failure broadcasts.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PlayButton : MonoBehaviour {

	List<GameObject> buttons;
	public WindowButton windowButton;

	void Awake(){
		buttons = Helpers.getChildGameObjectsWithTag (gameObject, Constants.activeTag,false);
		setSprite (true);
		GameStateBroadcaster.gameStarted += handleGameStarted;
		GameStateBroadcaster.gameFailure += handleGameEnded;
	}

	void handleGameStarted(){
		setSprite (false);
	}

	void handleGameEnded(){
		setSprite (true);
	}

	public  void onTapped(){
		// An active first child means menu state, so a tap opens the window; otherwise it restarts
		// the current game.
		if (buttons [0].activeSelf) {
			windowButton.onClick (true);
		} else {
			GameStateBroadcaster.invokeGameRestartedTrigger ();
		}
		// Logs the name of whichever child is active as the analytics screen.
		GoogleAnalytics.Client.SendScreenHit (buttons [0].activeSelf?buttons[0].name:buttons[1].name);
	}

	public  void setSprite(bool menuState){
		buttons [0].SetActive (menuState);
		buttons [1].SetActive (!menuState);
	}

}
