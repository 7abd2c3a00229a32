/*
 * On any trigger entry, returns this object to the pool by name and instance ID.
 */
using UnityEngine;

public class WorldObject : MonoBehaviour {

	private void OnTriggerEnter () {
		Debug.Log("deactivating");
		ObjectPooler.instance.deactivateGameObject(gameObject.name, gameObject.GetInstanceID());
	}
}
