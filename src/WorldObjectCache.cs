/*
 * Caches the platform batches of a world chunk and controls their activation. Awake collects
 * children whose names start with Platform, along with an EndPoint child, and passes each batch to
 * its PlatformBatchCache. Unless the chunk already sits under an object named World, Awake also
 * disables every batch, may move the end point to the right edge of the last batch's first
 * platform, and returns the chunk to the object pooler. Coroutines disable batches one per frame
 * or reactivate them in order. Each instance registers in a static map by instance ID.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WorldObjectCache : MonoBehaviour {

	List<GameObject> platformBatches;
	public GameObject endObject;
	GameObject replacedRechargePlatform;
	GameObject hiddenPlatform;

	public static Dictionary<int, WorldObjectCache> worldObjectCache = new Dictionary<int, WorldObjectCache> ();

	void Awake ()
	{
		bool alreadyPresent = false;
		// A chunk already parented under World counts as part of the live scene: its batches stay
		// active and it is not pooled.
		if (transform.parent != null && transform.parent.name.Equals ("World")) {
			alreadyPresent = true;
		}
		// Recorded before the child scan, so an EndPoint child is repositioned only when no end
		// object was set in the inspector.
		bool endPointPreDefined = endObject != null;
		initializePlatformBatches ();
		initializePlatforms (alreadyPresent);
		if(!alreadyPresent){
			disablePlatformBatchesImmediate ();
		}
		if (!endPointPreDefined && !alreadyPresent && endObject != null) {
			initializeEndPoint ();
		}
		addToCache ();
		if (!alreadyPresent) {
			ObjectPooler.instance.deactivateGameObject (gameObject.name, gameObject.GetInstanceID ());
		}
	}

	void addToCache(){
		worldObjectCache [gameObject.GetInstanceID ()] = this;
	}

	void initializePlatformBatches ()
	{
		platformBatches = new List<GameObject> ();
		// Batches keep transform order, which matters because the last one places the end point; a
		// child named EndPoint replaces any inspector value, and other children are ignored.
		foreach (Transform child in transform) {
			if (child.name.StartsWith ("Platform")) {
				platformBatches.Add (child.gameObject);
			} else if (child.name.Equals ("EndPoint")) {
				endObject = child.gameObject;
			}
		}
	}

	void initializeEndPoint(){
		// Needs at least one batch, and uses only the first child of the last batch.
		Transform finalPlatformBatch = platformBatches [platformBatches.Count - 1].transform;
		Transform finalPlatform = null;
		foreach (Transform child in finalPlatformBatch) {
			finalPlatform = child;
			break;
		}

		if (finalPlatform != null) {
			MeshFilter platformMesh = finalPlatform.gameObject.GetComponent (typeof(MeshFilter)) as MeshFilter;
			Vector3[] meshVertices = platformMesh.mesh.vertices;
			// The search starts from zero, so only a vertex with positive local x can be chosen;
			// if none qualifies the vector stays zero and the end point is not moved.
			Vector3 maxXVertex = Vector3.zero; 
			foreach (Vector3 vertex in meshVertices) {
				if (vertex.x > maxXVertex.x) {
					maxXVertex = vertex;
				}
			}

			if (maxXVertex.sqrMagnitude != 0) {
				Vector3 maxXWorldVertex = finalPlatform.TransformPoint (maxXVertex);
				// Sets the world x to the platform's right edge, then zeroes local y and z so the
				// end point sits on the chunk's own axis.
				Vector3 endObjectPosition = new Vector3 (maxXWorldVertex.x, 0, 0);
				endObject.transform.position = endObjectPosition;
				endObject.transform.localPosition = new Vector3 (endObject.transform.localPosition.x, 0, 0);
			}
		}
	}

	void initializePlatforms(bool alreadyPresent ){
		foreach (GameObject platformBatch in platformBatches) {
			(platformBatch.GetComponent (typeof(PlatformBatchCache)) as PlatformBatchCache).cacheSelfAndChildren (alreadyPresent);
		}
	}
	IEnumerator disableRecursive(){
		StopAllCoroutines ();
		yield return StartCoroutine (disablePlatformBatches ());
		if (gameObject.activeSelf) {
			ObjectPooler.instance.deactivateGameObject (gameObject.name, gameObject.GetInstanceID ());
		}
	}

	public IEnumerator disablePlatformBatches(){
		foreach (GameObject platformBatch in platformBatches) {
			// Each batch's children are disabled through the cache found by the batch's instance
			// ID before the batch itself is turned off; the extra yield spreads batches across
			// frames.
			yield return StartCoroutine(PlatformBatchCache.platformBatchCaches [platformBatch.GetInstanceID ()].disableChildren ());
			platformBatch.SetActive (false);
			yield return null;
		}
	}

	public void disablePlatformBatchesImmediate(){
		foreach (GameObject platformBatch in platformBatches) {
			// Same order as the coroutine but finished in one call, which is what Awake uses.
			PlatformBatchCache.platformBatchCaches [platformBatch.GetInstanceID ()].disableChildrenImmediate ();
			platformBatch.SetActive (false);
		}
	}

	public IEnumerator awakenPlatformsWithDelay(){
		StopAllCoroutines ();
		// Waits one frame before activating the first batch.
		yield return null;
		foreach (GameObject platformBatch in platformBatches) {
			platformBatch.SetActive (true);
			// Each batch is activated before its platforms wake, and the next batch waits until
			// this wake-up coroutine finishes.
			yield return StartCoroutine(PlatformBatchCache.platformBatchCaches [platformBatch.GetInstanceID ()].awakenPlatformsWithDelay ());
		}
	}

	public List<GameObject> getWorldObjects(){
		// Returns the live list, so callers that change it change this cache.
		return platformBatches;
	}

	public GameObject getHiddenPlatform(){
		return hiddenPlatform;
	}


	public void setHiddenPlatform(GameObject hiddenPlatform){
		this.hiddenPlatform = hiddenPlatform;
	}

	public GameObject getReplacedRechargePlatform(){
		return replacedRechargePlatform;
	}

	public void setReplacedRechargePlatform(GameObject replacedRechargePlatform){
		this.replacedRechargePlatform = replacedRechargePlatform;
	}
}
