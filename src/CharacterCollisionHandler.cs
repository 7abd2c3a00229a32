/*
 * Turns any contact by the character into a game failure: a collision, or a trigger whose tag is
 * not sceneEnd, plays the glass-break sound and raises the failure event. After a failure arrives,
 * isExploding blocks further failures until the next game start, and the explosion object is shown
 * starting from zero scale.
 */
using UnityEngine;
public class CharacterCollisionHandler : MonoBehaviour
{

	private GameObject explosion;

	public static float deathThreshold = 0.4f;

	private bool isExploding = false;

	void Start ()
	{
		// If the tag lookup returns nothing, indexing [0] throws, and neither event below gets
		// subscribed.
		explosion = Helpers.getChildGameObjectsWithTag (gameObject, Constants.activeTag, true) [0];
		GameStateBroadcaster.gameStarted += handleGameStarted;
		GameStateBroadcaster.gameFailure += handleGameFailure;
	}

	private void handleGameFailure ()
	{
		explosion.transform.localScale = Vector3.zero;
		explosion.SetActive (true);
		isExploding = true;
	}

	private void handleGameStarted ()
	{
		explosion.SetActive (false);
		isExploding = false;
	}

	void OnCollisionEnter (Collision collision)
	{
		if (!isExploding) {
			SoundManager.instance.playSound (AudioEnum.GLASS_BREAK, 0d);
			GameStateBroadcaster.invokeGameFailureTrigger ();
		}
	}

	void OnTriggerEnter (Collider collider)
	{
		if (!isExploding) {
			if (!collider.CompareTag (Constants.sceneEndTag)) {
				SoundManager.instance.playSound (AudioEnum.GLASS_BREAK, 0d);
				GameStateBroadcaster.invokeGameFailureTrigger ();
			}
		}
	}
}
