/*
 * Briefly lights the active-tagged highlight children and plays the refill sound when the player's
 * energy stat changes and ends at its maximum; a change reported as SameValue or with no state is
 * ignored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
public class EnergyHighlight : MonoBehaviour {

	List<GameObject> highlights;

	void Start(){
		PlayerStat.onStatChanged += new PlayerStat.StatChanged (handleOnStatChanged);
		highlights = Helpers.getChildGameObjectsWithTag (gameObject, Constants.activeTag, true);
	}

	void handleOnStatChanged(PlayerStat playerStat, PlayerStat.PlayerStatState? statState){
		if (playerStat.getKey().Equals (PlayerStatKey.PLAYER_ENERGY) && playerStat.isMaximum() && statState.HasValue && statState.Value != PlayerStat.PlayerStatState.SameValue) {
			// Stopping the previous timer means back-to-back refills keep the highlight on for one
			// full wait from the latest refill.
			StopAllCoroutines ();
			StartCoroutine (waitAndDisable ());
			SoundManager.instance.playSound (AudioEnum.ENERGY_REFILL, 0);
			setHighlightState (true);
		}
	}

	IEnumerator waitAndDisable(){
		// The wait is 100 times the current frame's deltaTime, so it follows the frame rate: at 60
		// fps about 1.67 seconds.
		yield return new WaitForSeconds (Time.deltaTime * 100);
		setHighlightState (false);
	}

	void setHighlightState(bool active){
		foreach (GameObject highlight in highlights) {
			highlight.SetActive (active);
		}
	}
}
