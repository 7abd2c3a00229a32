/*
 * The first instance becomes the shared one and survives scene loads; later instances do nothing.
 * Awake registers a CloudDataObject for slot 0, subscribes to the game-end event and signs in
 * unless the no-auto-login flag is set. A successful sign-in loads every slot of the registered
 * data objects whose listener is a CloudDataListener. When a run ends while signed in, the whole
 * local data map is serialized and written to every slot of every data object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames;

/// <summary>
/// Signs in, loads the cloud data and merges it with the local data, and saves the local data to the
/// cloud once a run's scores are saved.
/// </summary>
public class CloudDataStore : MonoBehaviour {

	public static CloudDataStore instance;
	public static bool signedIn = false;
	public static bool isAuthenticating = false;
	public delegate void SignInTried(bool success);
	public static event SignInTried OnSignInTried;

	private const int cloudSlot = 0;

	void Awake () {
		if(instance == null) {
			instance = this;
			DontDestroyOnLoad(gameObject);
			new CloudDataObject(new List<int> { cloudSlot }, new CloudDataListener());
			GameEndManager.endEvent += handleGameEnded;
			if(!Initializer.gpgNoAutoLoginFlag) {
				authenticate();
			}
		}
	}

	public void authenticate() {
		isAuthenticating = true;
		PlayGamesPlatform.Instance.Authenticate(handleAuthenticated);
	}

	private void handleAuthenticated(bool success) {
		isAuthenticating = false;
		// signedIn is set before OnSignInTried fires, so listeners see the result.
		signedIn = success;
		if(OnSignInTried != null) {
			OnSignInTried(success);
		}
		if(success) {
			foreach(CloudDataObject dataObject in CloudDataObject.dataObjectsMap.Values) {
				if(dataObject.getListener() is CloudDataListener) {
					foreach(int slot in dataObject.getSlots()) {
						PlayGamesPlatform.Instance.LoadState(slot, dataObject.getListener());
					}
				}
			}
		}
	}

	public void invokeDataLoadedEvent(IDictionary cloudData) {
		// The merged map replaces the local one before the restores run, so they read the merged
		// values.
		IDictionary mergedData = CloudDataListener.decideDataToUse(cloudData, DataManager.instance.getMap());
		DataManager.instance.setMap(mergedData);
		World.restorePersistenceMap();
		Level.restoreHighScores();
		WorldProgressionManager.instance.restorePersistedParameters();
		PlayerBehaviourManager.instance.restoreBehaviorParameters();
		Debug.Log("Cloud data merged");
	}

	public void invokeDataLoadFail() {
		Debug.LogWarning("Cloud data not merged into the local data");
	}

	private void handleGameEnded(Dictionary<GameEndStat, object> gameEndStats) {
		if(signedIn) {
			foreach(CloudDataObject dataObject in CloudDataObject.dataObjectsMap.Values) {
				foreach(int slot in dataObject.getSlots()) {
					PlayGamesPlatform.Instance.UpdateState(slot, Helpers.convertMapToByteArray(DataManager.instance.getMap()), dataObject.getListener());
				}
			}
		}
	}
}
