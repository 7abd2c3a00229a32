/*
 * In infinite mode, counts platform-batch columns across each generated scene and turns one floor
 * into a pooled energy platform every fifteen columns. The hidden floor and its replacement are
 * stored on the scene's WorldObjectCache. When the scene is destroyed, the floor is shown again
 * and the energy platform goes back to the pool. The running column count is reset when a game
 * starts or restarts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class RechargePlatformGenerator : MonoBehaviour {

	private static int offsetThreshold = 15; // Experimentally determined;word length 4 seems to cover most random cases
	private int lastGeneratedOffset;

	void Awake () {
		SceneGenerator.sceneGenerated += handleSceneGenerated;
		SceneDeactivator.onSceneDestroyed += handleOnSceneDestroyed;
		GameStateBroadcaster.gameStarted += handleGameStarted;
		GameStateBroadcaster.gameRestarted += handleGameStarted;
	}

	void handleOnSceneDestroyed(GameObject worldObject) {
		// This runs for every scene destruction in infinite mode. It undoes the swap made by
		// spawnRechargePlatform by showing the hidden floor again and clearing the reference so
		// the reused world starts clean.
		if(GameStateBroadcaster.currentMode.Equals(GameStateBroadcaster.GameMode.INFINITE)) {
			WorldObjectCache worldObjectCache = WorldObjectCache.worldObjectCache [worldObject.GetInstanceID()];
			if(worldObjectCache.getHiddenPlatform () != null) {
				worldObjectCache.getHiddenPlatform().SetActive (true);
				worldObjectCache.setHiddenPlatform(null);
			}
			GameObject replacedRechargePlatform = worldObjectCache.getReplacedRechargePlatform();
			if(replacedRechargePlatform != null) {
				worldObjectCache.setReplacedRechargePlatform(null);
				// The pooler identifies the energy platform by both its name and its instance id.
				ObjectPooler.instance.deactivateGameObject(replacedRechargePlatform.name, replacedRechargePlatform.GetInstanceID());
			}
		}
	}

	void handleGameStarted() {
		// Resetting the count means the first recharge platform appears fifteen columns into each
		// new run.
		lastGeneratedOffset = 0;
	}

	void handleSceneGenerated(GameObject sceneObject) {
		if(GameStateBroadcaster.currentMode.Equals(GameStateBroadcaster.GameMode.INFINITE)) {
			WorldObjectCache sceneObjectCache = WorldObjectCache.worldObjectCache [sceneObject.GetInstanceID()];
			List<GameObject> platformBatches = sceneObjectCache.getWorldObjects ();
			// lastGeneratedOffset counts the columns since the last recharge platform. For
			// example, with 10 already counted and a scene of 8 batches, 18 >= 15, so the offset
			// becomes 3 and the column is 8-3-1 = 4. That is this scene's fifth column, the
			// fifteenth overall, and the remaining three columns count toward the next platform.
			if(lastGeneratedOffset + platformBatches.Count >= offsetThreshold) {
				lastGeneratedOffset = lastGeneratedOffset + platformBatches.Count - offsetThreshold;
				int platformColumn = platformBatches.Count - lastGeneratedOffset - 1; 
				StartCoroutine(determineBlockToReplace(platformBatches, platformColumn, sceneObjectCache));
			} else {
				lastGeneratedOffset += platformBatches.Count;
			}
		}
	}

	IEnumerator determineBlockToReplace(List<GameObject> platformBatches, int platformColumn, WorldObjectCache sceneObjectCache) {
		List<GameObject> floorsOnly = new List<GameObject> ();
		// The search scans forward from the chosen column, one column per frame, to the first
		// batch with a floor-tagged child. If none is found before the scene's end, a warning is
		// logged and no platform is placed.
		while(platformColumn < platformBatches.Count && platformColumn >= 0) {
			GameObject chosenPlatformBatch = platformBatches[platformColumn];
			List<GameObject> immediateChildren = PlatformBatchCache.platformBatchCaches[chosenPlatformBatch.GetInstanceID()].getChildren();
			floorsOnly = getFloorsOnly(immediateChildren);
			if(floorsOnly.Count != 0) { break; }
			yield return null;
			platformColumn++;
		}
		if(platformColumn >= platformBatches.Count || platformColumn < 0 || floorsOnly.Count == 0) {
			Debug.LogWarning("No floor found to make it rechargePlatform platformColumn "+platformColumn);
		}else{
			int randomRow = Random.Range(0,floorsOnly.Count); //inclusive=>exclusive
			spawnRechargePlatform(randomRow, floorsOnly, sceneObjectCache);
		}
	}

	void spawnRechargePlatform(int randomRow, List<GameObject> floorsOnly, WorldObjectCache sceneObjectCache) {
		GameObject chosenFloor = floorsOnly[randomRow];
		GameObject chosenPoolObject = ObjectPooler.instance.requestGameObject (Constants.energyPlatform);
		// The pooled platform takes the floor's parent and local transform, so it sits exactly
		// where the floor was.
		chosenPoolObject.transform.parent = chosenFloor.transform.parent;
		chosenPoolObject.transform.localScale = chosenFloor.transform.localScale;
		chosenPoolObject.transform.localPosition = chosenFloor.transform.localPosition;
		chosenPoolObject.transform.localRotation = chosenFloor.transform.localRotation;
		
		// The floor is recorded as hidden, and PlatformBatchCache.awakenPlatformsWithDelay skips
		// reactivating it while the energy platform takes its place.
		chosenFloor.SetActive(false);
		sceneObjectCache.setHiddenPlatform(chosenFloor);
		sceneObjectCache.setReplacedRechargePlatform(chosenPoolObject);
	}

	List<GameObject> getFloorsOnly(List<GameObject> immediateChildren) {
		List<GameObject> floorsOnly = new List<GameObject> ();
		foreach(GameObject platform in immediateChildren) {
			if(platform.CompareTag(Constants.floorTag)) floorsOnly.Add(platform);
		}
		return floorsOnly;
	}
}
