using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlatformBatchCache : MonoBehaviour {
	public static Dictionary<int, PlatformBatchCache> platformBatchCaches = new Dictionary<int, PlatformBatchCache> ();
	private List<GameObject> immediateChildren;

	public void addToCache() {
		platformBatchCaches [gameObject.GetInstanceID ()] = this;
	}

	public void cacheSelfAndChildren(bool alreadyPresent) {
		addToCache ();
		if(immediateChildren == null) {
			immediateChildren = new List<GameObject> (31);
			foreach(Transform child in transform) {
				immediateChildren.Add (child.gameObject);
				ColorChanger colorChanger = child.gameObject.GetComponent(typeof(ColorChanger)) as ColorChanger;
				if(colorChanger != null) {
					colorChanger.Awake ();
				}
			}
		}
		if(!alreadyPresent) {
			StartCoroutine(disableChildren ());
		}
	}
	public IEnumerator disableChildren() {
		StopAllCoroutines ();
		foreach(GameObject child in immediateChildren) {
			child.SetActive (false);
			yield return null;
		}
	}
	public void disableChildrenImmediate( ) {
		foreach(GameObject child in immediateChildren) {
			child.SetActive (false);
		}
	} 
	public IEnumerator awakenPlatformsWithDelay(){
		// Wait for a frame, for cache to be initialized.
		// Because InstanceId is used to find the Cache, something unique per object
		// is necessary without keeping a reference of the cache around.
		// At the cost of slightly disjointed execution, this approach produces reliability across all platforms and is easier to pool.
		StopAllCoroutines ();
		yield return null;
		foreach(GameObject child in immediateChildren) {
			WorldObjectCache parentWorldScript = WorldObjectCache
				.worldObjectCache [transform.parent.gameObject.GetInstanceID ()];
			GameObject hiddenPlatform = parentWorldScript.getHiddenPlatform();
			if(hiddenPlatform == null || hiddenPlatform.GetInstanceID() != child.GetInstanceID()){
				child.SetActive (true);
			}
			yield return null;
		}
		
	}
	public List<GameObject> getChildren() {
		return immediateChildren;
	}
}
