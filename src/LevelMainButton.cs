/*
 * Opens the information window until the saved player high score reaches 3000, and the level
 * select window after that.
 */
using UnityEngine;

public class LevelMainButton : MonoBehaviour {

	public WindowButton informationWindow;
	public WindowButton levelSelectWindow;

	public void onClick(){
		if (DataManager.instance.getData<long> (DataKey.PLAYER_HIGH_SCORE) < 3000) {
			informationWindow.onClick (true);
		} else {
			levelSelectWindow.onClick (true);
		}
	}

}
