/*
 * Keeps per-name pools of instantiated prefabs so scenes and other objects can be reused instead
 * of created and destroyed. Awake pre-instantiates each listed prefab, and each object sits either
 * in an inactive stack or in an active map keyed by instance ID. requestGameObject moves objects
 * from the stack to the map, or creates a new one when the stack is empty. deactivateGameObject
 * moves them back. The lookups and moves run under a shared lock.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ObjectPooler : MonoBehaviour {
    public static ObjectPooler instance;
    /// <summary>
    /// Created in Awake, so any request before the singleton's Awake has run would lock on null.
    /// </summary>
    static object queueLock = null;     //SInce the Object Queue can be accessed by both Game Thread and Main Thread, lock them while requesting items simultaneously
    /// <summary>
    /// Free objects per prefab name; the Stack hands out the most recently returned object first.
    /// </summary>
    Dictionary<String, Stack<GameObject>> nameVsInActiveGameObjectMap = new Dictionary<string, Stack<GameObject>>();
    /// <summary>
    /// Objects currently handed out, keyed by GetInstanceID so callers can return or look them up
    /// by ID alone.
    /// </summary>
    Dictionary<String, Dictionary<int, GameObject>> nameVsActiveGameObjectMap = new Dictionary<String, Dictionary<int, GameObject>>();

    void Awake () {
        if(instance == null) {
            instance = this;
            queueLock = new object();
            //Initialize all instances
            List<SerializableGO> serializableObjects = SerializableGO.getAllInstances();

            // Returning here skips DontDestroyOnLoad below.
            if (serializableObjects == null) {
                Debug.Log("No serializable objects found");
                return;
            }
            foreach(SerializableGO serializableGo in serializableObjects) {
                // The prefab is loaded once and reused for every instance of this name.
                UnityEngine.Object prefab = loadResource(serializableGo.name);
                GameObject firstInstance = getGameObject(serializableGo.name, prefab);
                Stack<GameObject> inActiveGos = new Stack<GameObject>(serializableGo.numberOfInstances);
                Dictionary<int, GameObject> activeGos = new Dictionary<int, GameObject>(serializableGo.numberOfInstances);
                // Dictionary.Add throws ArgumentException if two entries share a name.
                nameVsInActiveGameObjectMap.Add(serializableGo.name, inActiveGos);
                nameVsActiveGameObjectMap.Add(serializableGo.name, activeGos);
                // A nonzero timeToDeactivate makes the pre-built objects start active and already
                // registered as handed out; zero parks them in the free stack.
                if (serializableGo.timeToDeactivate != 0) {
                    activeGos[firstInstance.GetInstanceID()] = firstInstance;
                    firstInstance.SetActive(true);
                }
                else {
                    firstInstance.SetActive(false);
                    inActiveGos.Push(firstInstance);
                }
                int availability = serializableGo.numberOfInstances;
                // The first instance is created above, so this makes numberOfInstances objects in
                // total, e.g. 4 gives 1 + 3. With 0 or 1 the loop does not run, but one instance
                // still exists.
                for(int i = 0; i < availability - 1; i++) {
                    GameObject pooledObject = getGameObject(serializableGo.name, prefab);
                    if (serializableGo.timeToDeactivate != 0) {
                        nameVsActiveGameObjectMap[serializableGo.name][pooledObject.GetInstanceID()] = pooledObject;
                        pooledObject.SetActive(true);
                    }
                    else {
                        pooledObject.SetActive(false);
                        nameVsInActiveGameObjectMap[serializableGo.name].Push(pooledObject); 
                    }
                }
            }
            DontDestroyOnLoad(gameObject);
        }    
	}


    /// <summary>
    /// Requests the object queue for a gameObject. 
    /// </summary>
    /// <param name="gameObjectName">Prefab name</param>
    /// <param name="autoActivate">Enable to activate Object by default.</param>
    ///<returns> GameObject if available, if not instantiate a new one. Returns null if gameObjectName is wrong</returns>
    public GameObject requestGameObject(String gameObjectName, bool autoActivate = true) {
        lock (queueLock) {
            try {
                // An unknown name throws KeyNotFoundException from this indexer, which the catch
                // turns into a logged null.
                if (nameVsInActiveGameObjectMap[gameObjectName].Count != 0) {
                    GameObject gameObject = nameVsInActiveGameObjectMap[gameObjectName].Pop();
                    if (autoActivate) {
                        gameObject.SetActive(true);
                    }
                    nameVsActiveGameObjectMap[gameObjectName].Add(gameObject.GetInstanceID(), gameObject);
                    return gameObject;
                }
                else {
                    // The pool grows without limit when empty. The new object is registered as
                    // active like a popped one, so deactivateGameObject will later push it onto
                    // the stack.
                    GameObject gameObject = getGameObject(gameObjectName);
                    // An instance fresh from Instantiate keeps the prefab's active state, so it is
                    // only switched off when the caller asked for an inactive object.
                    if (autoActivate == false) {
                        gameObject.SetActive(false);
                    }
                    nameVsActiveGameObjectMap[gameObjectName].Add(gameObject.GetInstanceID(), gameObject);
                    return gameObject;
                }
            }catch(KeyNotFoundException) {                  //GameObjects servePool will not find gameobject with this key
                Debug.LogError("requestGameObject:"+gameObjectName);
                return null;
            }
        }
    }

    /// <summary>
    /// Read-only lookup of an object already handed out; it changes no pool state.
    /// </summary>
    public GameObject requestGameObject(String gameObjectName, int instanceID) {
        lock (queueLock) {
            if (nameVsActiveGameObjectMap.ContainsKey(gameObjectName)) {
                if ((nameVsActiveGameObjectMap[gameObjectName].ContainsKey(instanceID))) {
                    return nameVsActiveGameObjectMap[gameObjectName][instanceID];
                }
                else {
                    Debug.LogError("Instance ID not found");
                    return null;
                }
            }
            else {
                Debug.LogError("GameObject " + gameObjectName + " not found");
                return null;
            }
        }
    }

    public void deactivateGameObject(String gameObjectName, int instanceID) {
        lock (queueLock) {
            try {
                // Checking both keys first means an unknown name or an ID not currently active is
                // logged and ignored rather than thrown.
                if (!nameVsActiveGameObjectMap.ContainsKey(gameObjectName) || !nameVsActiveGameObjectMap[gameObjectName].ContainsKey(instanceID)) {       //To prevent null pointer exception
                    Debug.LogError("Removing " + gameObjectName + " with instanceId " + instanceID + " failed");
                    return;
                }
            
                GameObject gameObject = nameVsActiveGameObjectMap[gameObjectName][instanceID];
                // Detaching from any parent keeps the pooled object from being moved or destroyed
                // with its former parent.
                gameObject.transform.parent = null;
                Rigidbody rigidBody = gameObject.GetComponent(typeof(Rigidbody)) as Rigidbody;
                // Velocity is cleared only on non-kinematic bodies, so a reused object does not
                // keep its old motion.
                if(rigidBody != null && !rigidBody.isKinematic) {
                    rigidBody.velocity = Vector3.zero;
                }
                gameObject.SetActive(false);
                // Removing from the active map before pushing keeps each object in only one of the
                // two collections, so a second deactivate of the same ID fails the check above.
                nameVsActiveGameObjectMap[gameObjectName].Remove(instanceID);
                nameVsInActiveGameObjectMap[gameObjectName].Push(gameObject);
            }catch(KeyNotFoundException) {
                Debug.LogError("Removing " + gameObjectName + " with instanceId " + instanceID + " failed");
            }
        }
    }

    UnityEngine.Object loadResource(String gameObjectName) {
        // Resources.Load returns null when nothing exists at prefabPath plus the name.
        return Resources.Load(Constants.prefabPath + gameObjectName);
    }

    GameObject getGameObject(String gameObjectName, UnityEngine.Object resource = null) {
        try
        {
            // Instantiate with a null original throws ArgumentException; both catches log and
            // rethrow it as NullReferenceException.
            GameObject gameObject = UnityEngine.Object.Instantiate(resource ?? Resources.Load(Constants.prefabPath + gameObjectName)) as GameObject;
            // Removing the "(Clone)" suffix makes the instance name match its pool key, which
            // other code can use to look the object up again.
            gameObject.name = gameObject.name.Replace("(Clone)", System.String.Empty);
            if (gameObject == null) {
                Debug.LogError("No prefab found: " + gameObjectName);
            }
            return gameObject;
        }catch(ArgumentException) {
            Debug.LogError("No prefab found: " + gameObjectName);
            throw new NullReferenceException("Prefab Not found");
        }
        catch(NullReferenceException) {
            Debug.LogError("No prefab found: " + gameObjectName);
            throw new NullReferenceException("Prefab Not found");
        }
    }
}
