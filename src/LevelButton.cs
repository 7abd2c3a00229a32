/*
 * One level in the selector: when it becomes visible its toggle shows whether that level has a
 * positive high score, and a click sets the level and level mode before broadcasting game start.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour {

	public int levelNumber;
	public Toggle levelButtonToggle;

	void OnBecameVisible(){
		if (Level.allLevels [levelNumber].currentHighScore > 0) {
			levelButtonToggle.isOn = true;
		} else {
			levelButtonToggle.isOn = false;
		}
	}

	public void onClick(){
		GameStateBroadcaster.setLevel (levelNumber);
		GameStateBroadcaster.setGameMode (GameStateBroadcaster.GameMode.LEVEL);
		GameStateBroadcaster.invokeGameStartedTrigger ();
	}
}
