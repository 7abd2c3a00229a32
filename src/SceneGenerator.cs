using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This class is responsible for actually generating the game scene.
/// </summary>
public class SceneGenerator : MonoBehaviour {

    public static SceneGenerator instance;
    public delegate void SceneGenerated (GameObject sceneObject);
    public static event SceneGenerated sceneGenerated;

    //Scene generation Properties
    public Transform mainWorldTransform;            //Parent transform of this object
    public GameObject worldObject;       //gameobject which is the parent of all scene objects

    private GameObject originalSceneEnd;        //This is an empty gameobject whose position can be used by the generator to determine the position of the next generated scene;
    private GameObject previousSceneEnd;        //This is an empty gameobject which is the end of previously generated scene

    private object lockObject = new object();

    //Queue to hold the active scene
    Queue<GameObject> activeScenes = new Queue<GameObject>(5);


    void Awake() {
        if (instance == null) {
            instance = this;
            //Get the first scene end gameobject
            if (worldObject == null) {
                Debug.LogError("Assign world Object in inspector");
            }
            originalSceneEnd = Helpers.getChildGameObjectsWithTag(worldObject, Constants.sceneEndTag, false)[0];
            if (originalSceneEnd == null) {
                Debug.LogWarning("SceneGenerator:No original Scene end object found");
            }
            GameStateBroadcaster.gameStarted += handleGameStarted;
            GameStateBroadcaster.gameRestarted += handleGameStarted;
            DontDestroyOnLoad(gameObject);
        }
    }

    void handleGameStarted() {
        int counter = 0;
        while (activeScenes.Count != 0) {
            GameObject scene = activeScenes.Dequeue();
            if (scene.activeSelf) {
                if(counter == 0 && !(scene.name.StartsWith("Level"))) {
                    World.getWorld(scene.name).incrementFailureCount();
                }
                SceneDeactivator.instance.deactivateScene(scene, false);
                counter++;
            }
        }
        activeScenes = new Queue<GameObject>(5);
        previousSceneEnd = originalSceneEnd;
    }

    /// <summary>
    /// Generates a new scene using its specified ID.
    /// </summary>
    /// <param name="sceneID">Scene I.</param>
    public void generateScene(string sceneID) {
        lock (lockObject) {
            if (string.IsNullOrEmpty(sceneID)) {
                Debug.LogError("Invalid scene ID");
                return;
            }
            // Request for a new level instance
            GameObject newSceneObject = ObjectPooler.instance.requestGameObject(sceneID, false);
            //Position the object to the previous world object
            newSceneObject.transform.position = previousSceneEnd.transform.position;
            //Set the parent transform of scene object
            newSceneObject.transform.parent = mainWorldTransform;
            newSceneObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
            newSceneObject.SetActive(true);
            //Note: Never Activate and deactivate inside the WorldObjectCache's awake method
            if (WorldObjectCache.worldObjectCache.ContainsKey(newSceneObject.GetInstanceID())) {
                //Setup the tile
                StartCoroutine(WorldObjectCache.worldObjectCache[newSceneObject.GetInstanceID()].awakenPlatformsWithDelay());
            } else { 
                Debug.LogError("World object cache not found for " + sceneID, newSceneObject);
            }

            if (GameStateBroadcaster.currentMode.Equals(GameStateBroadcaster.GameMode.INFINITE)) {
                WorldProgressionManager.instance.incrementGeneratedSceneCount();
                //Update the generation Index
                World.getWorld(sceneID).setLastGenerationIndex(WorldProgressionManager.instance.sessionWorldCount);
            }
            activeScenes.Enqueue(newSceneObject);
            invokeSceneGenerated(newSceneObject);
            refreshSceneEndObject(newSceneObject);
        }
    }

    /// <summary>
    /// Notes the end of previous scene.
    /// </summary>
    /// <remarks>
    /// This method gets the endGameObject of the new scene and assigns it as the end game object,which will be used to tell the next scene where to start
    /// </remarks>
    private void refreshSceneEndObject(GameObject newSceneObject) {
        previousSceneEnd = (newSceneObject.GetComponent(typeof(WorldObjectCache)) as WorldObjectCache).endObject;
    }

    private void invokeSceneGenerated(GameObject sceneObject) {
        if(sceneGenerated != null) {
            sceneGenerated(sceneObject);
        }
    }
}
