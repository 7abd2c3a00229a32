/*
 * Cycles a volume state through two values on each tap, saves it in PlayerPrefs and passes it to
 * SoundManager as the global volume. The state is static and picks its indicator object by index:
 * index 0 is the first inactive-tagged child and index 1 the first active-tagged child.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundControlButton : MonoBehaviour {

	public static int numberOfStates = 2;
	/// <summary>
	/// Until PlayerPrefs is read, the state defaults to the last value, 1.
	/// </summary>
	public static int state =  numberOfStates -1;
	private const string  playerVolume = "player_volume";

	List<GameObject> volumeObjects;

	void Start(){
		initializeVolumeRenderers ();
		initializeState ();
		// Shows the indicator for the loaded state and writes it back before applying the volume.
		saveState ();
		setVolume ();
	}

	void initializeVolumeRenderers(){
		volumeObjects = new List<GameObject>(2) {
			Helpers.getChildGameObjectsWithTag(gameObject,Constants.inactiveTag,false)[0],
			Helpers.getChildGameObjectsWithTag(gameObject,Constants.activeTag,false)[0]
		};
	}

	public static void initializeState(){
		state = PlayerPrefs.GetInt(playerVolume,numberOfStates-1);
	}
	public void onTap(){
		// Wraps around, so 1 becomes 0 and 0 becomes 1.
		state = (state+1) % numberOfStates;
		saveState ();
		setVolume ();
	}

	public static void setVolume(){
		SoundManager.instance.setGlobalVolume (state);
	}

	void saveState(){
		for (int i = 0; i < volumeObjects.Count; i++) {
			if (i == state) {
				volumeObjects [i].SetActive (true);
			} else {
				volumeObjects [i].SetActive(false);
			}
		}
		PlayerPrefs.SetInt (playerVolume, state);
		PlayerPrefs.Save ();
	}
}
