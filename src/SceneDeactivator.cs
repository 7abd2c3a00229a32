/*
 * Ends scenes the ship has passed. A trigger catches scene-end objects from any world except the
 * starting one. The world is then announced through onSceneDestroyed, counted as a success in
 * infinite mode, has its platform batches disabled through WorldObjectCache, and goes back to the
 * ObjectPooler. Awake sets up only the first instance, which finds the original scene end and
 * keeps its own collider off for five seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SceneDeactivator : MonoBehaviour {
	public delegate void SceneDestroyed (GameObject worldObject);
	public static event SceneDestroyed onSceneDestroyed;
	public GameObject worldObject, originalSceneEnd;
	private BoxCollider boxCollider;
	public static SceneDeactivator instance;

	void Awake () {
		if(instance == null) {
			originalSceneEnd = Helpers.getChildGameObjectsWithTag(worldObject, Constants.sceneEndTag)[0];
			if(originalSceneEnd == null) {
				Debug.LogWarning("SceneDestroyer:No original Scene end object found");
			}
			boxCollider = GetComponent (typeof(BoxCollider)) as BoxCollider;
			// The collider stays disabled for the first five seconds, so the trigger cannot fire
			// at the very start of the scene.
			StartCoroutine(activateColliderAfter (5));
			instance = this;
		}
	}

	IEnumerator activateColliderAfter(float seconds) {
		boxCollider.enabled = false;
		yield return new WaitForSeconds (seconds);
		boxCollider.enabled = true;
	}

	void OnTriggerEnter(Collider collider) {
		// The starting world's scene end is ignored, and any other collider's parent is treated as
		// the world to end.
		if(collider.gameObject.GetInstanceID() != originalSceneEnd.GetInstanceID()) {
			GameObject worldObject = collider.transform.parent.gameObject;
			deactivateScene(worldObject);
		}
	}

	public void deactivateScene(GameObject worldObject, bool incrementSuccessCount = true) {
		// The event fires before the cache check, so listeners such as RechargePlatformGenerator
		// restore hidden floors before the batches are disabled. It also fires even when no cache
		// is found.
		invokeSceneDestroyed (worldObject);
		if(WorldObjectCache.worldObjectCache.ContainsKey (worldObject.GetInstanceID())) {
			// Callers can pass false to clear a world without counting it toward its success
			// total.
			if(incrementSuccessCount && GameStateBroadcaster.currentMode.Equals(GameStateBroadcaster.GameMode.INFINITE)) {
				World.getWorld(worldObject.name).incrementSuccessCount();
			}
			StartCoroutine(disableWorld (worldObject));
		} else {
			Debug.LogError("World object cache not found for "+ worldObject.name, worldObject);
		}
	}

	private IEnumerator disableWorld(GameObject worldObject) {
		yield return StartCoroutine(WorldObjectCache.worldObjectCache[worldObject.GetInstanceID()].disablePlatformBatches());
		// The world goes back to the pool only if this object is still active after the batches
		// have been disabled.
		if(gameObject.activeSelf) {
			ObjectPooler.instance.deactivateGameObject(worldObject.name, worldObject.GetInstanceID());
		}
	}

	private void invokeSceneDestroyed(GameObject worldObject) {
		if(onSceneDestroyed != null)
			onSceneDestroyed(worldObject);
	}
}
