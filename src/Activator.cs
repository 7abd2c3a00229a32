/*
 * Turns on the assigned target object when any collider enters this trigger, and returns this
 * object to the object pooler by name and instance ID once no camera renders it.
 */
using UnityEngine;

public class Activator : MonoBehaviour {

	public GameObject targetGameObject;

	void OnTriggerEnter(Collider collider){
		targetGameObject.SetActive (true);
	}

	public void setGameObject(GameObject targetGameObject){
		this.targetGameObject = targetGameObject;
	}

	public GameObject getGameObject(){
		return targetGameObject;
	}

	void OnBecameInvisible(){
		setInActive ();
	}

	void setInActive(){
		ObjectPooler.instance.deactivateGameObject (gameObject.name, gameObject.GetInstanceID ());
	}
}
