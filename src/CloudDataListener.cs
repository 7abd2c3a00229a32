/*
 * Receives the save, load and conflict callbacks of Google Play Games cloud state. Loaded bytes
 * are decoded into a map by Helpers, and CloudDataStore is told whether loading succeeded or
 * failed. On a conflict, both copies are decoded and merged key by key, and the merge is encoded
 * back to bytes. Keys found on only one side are copied over. For shared keys, numbers take the
 * larger value, booleans are ORed, and nested maps keep the larger long per inner key.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using GooglePlayGames.BasicApi;

public class CloudDataListener : OnStateLoadedListener
{

	#region OnStateLoadedListener implementation

	/// <summary>
	/// Only logs the outcome; no store event is raised for saves.
	/// </summary>
	public void OnStateSaved (bool success, int slot)
	{
		Debug.Log ("slot: " + slot + (success ? " saved" : " save failed"));
	}

	/// <summary>
	/// Null data counts as a failure even when success is true. Successful data that decodes to
	/// null raises neither the loaded nor the failed event.
	/// </summary>
	public void OnStateLoaded (bool success, int slot, byte[] data)
	{
		if (data == null) {
			Debug.LogError ("Data loaded? " + success + " for slot: " + slot);
			CloudDataStore.instance.invokeDataLoadFail ();
			return;
		}
		if (success) {
			IDictionary loadedData = Helpers.convertByteArrayToMap (data);
			if (loadedData != null) {
				CloudDataStore.instance.invokeDataLoadedEvent (loadedData);
			}
		} else { //all other errors
			CloudDataStore.instance.invokeDataLoadFail ();
		}
	}

	/// <summary>
	/// The store hears of a failure before the merge, and the merged map, re-encoded, is what this
	/// returns. Local and server bytes are decoded independently, so either may come back null.
	/// </summary>
	public byte[] OnStateConflict (int slot, byte[] local, byte[] server)
	{
		CloudDataStore.instance.invokeDataLoadFail ();
		IDictionary localData = Helpers.convertByteArrayToMap (local);
		IDictionary serverData = Helpers.convertByteArrayToMap (server);
		IDictionary mergedData = decideDataToUse (serverData, localData);
		return Helpers.convertMapToByteArray (mergedData);
	}

	#endregion

	/// <summary>
	/// Example: cloud null or empty returns local as is, even when local is null; local empty with
	/// a non-empty cloud returns cloud. Only when both have entries is a new merged map built.
	/// </summary>
	public static IDictionary decideDataToUse (IDictionary cloudData, IDictionary localData)
	{
		IDictionary mergedData = localData; //default behaviour
		if (cloudData == null || cloudData.Count == 0) {
			return mergedData;
		}
		if (mergedData == null || mergedData.Count == 0) {
			return cloudData;
		}
		return mergeData (mergedData, cloudData);
	}

	/// <summary>
	/// Local keys go first, then cloud keys. mergeMaps skips any key already added, so each key of
	/// the union is handled once.
	/// </summary>
	private static IDictionary mergeData (IDictionary localData, IDictionary cloudData)
	{
		IDictionary mergedData = new Dictionary<string, object> ();
		foreach (string key in localData.Keys) {
			mergeMaps (cloudData, localData, key, mergedData);
		}
		foreach (string key in cloudData.Keys) {
			mergeMaps (cloudData, localData, key, mergedData);
		}
		return mergedData;
	}

	/// <summary>
	/// The branch is chosen by the cloud value's type, and the local value is unboxed to that same
	/// type. For example, cloud 5 as int with local 5 as long throws InvalidCastException; the
	/// error is logged and the key is left out. A shared key whose cloud value matches none of the
	/// listed types is also left out.
	/// </summary>
	private static void mergeMaps (IDictionary cloudData, IDictionary localData, string key, IDictionary mergedData)
	{
		try {
			if (mergedData.Contains (key)) {
				return;
			}
			if (cloudData.Contains (key) && localData.Contains (key)) {
				if (cloudData [key] is IDictionary) {
					try {
						mergedData.Add (key, getMergedValue ((IDictionary)cloudData [key], (IDictionary)localData [key]));
					} catch (InvalidCastException) {
						Debug.LogError ("Cast failed for " + key + " to type IDictionary from cloudType " + cloudData [key].GetType () + " localType " + localData [key].GetType ());
					}
				} else if (cloudData [key] is int) {
					try {
						mergedData.Add (key, getMergedValue ((int)cloudData [key], (int)localData [key]));
					} catch (InvalidCastException) {
						Debug.LogError ("Cast failed " + key + " to type Int32 from cloudType " + cloudData [key].GetType () + " localType " + localData [key].GetType ());
					}
				} else if (cloudData [key] is long) {
					try {
						mergedData.Add (key, getMergedValue ((long)cloudData [key], (long)localData [key]));
					} catch (InvalidCastException) {
						Debug.LogError ("Cast failed for " + key + " to type Int64 from cloudType " + cloudData [key].GetType () + " localType " + localData [key].GetType ());
					}
				} else if (cloudData [key] is float) {
					try {
						mergedData.Add (key, getMergedValue ((float)cloudData [key], (float)localData [key]));
					} catch (InvalidCastException) {
						Debug.LogError ("Cast failed for " + key + " to type float from cloudType " + cloudData [key].GetType () + " localType " + localData [key].GetType ());
					}
				} else if (cloudData [key] is double) {
					try {
						mergedData.Add (key, getMergedValue ((double)cloudData [key], (double)localData [key]));
					} catch (InvalidCastException) {
						Debug.LogError ("Cast failed for " + key + " to type double from cloudType " + cloudData [key].GetType () + " localType " + localData [key].GetType ());
					}
				} else if (cloudData [key] is bool) {
					try {
						mergedData.Add (key, getMergedValue ((bool)cloudData [key], (bool)localData [key]));
					} catch (InvalidCastException) {
						Debug.LogError ("Cast failed for " + key + " to type boolean from cloudType " + cloudData [key].GetType () + " localType " + localData [key].GetType ());
					}
				}
			} else if (cloudData.Contains (key)) {
				mergedData.Add (key, cloudData [key]);
			} else if (localData.Contains (key)) {
				mergedData.Add (key, localData [key]);
			}
		} catch (NullReferenceException) {
			// Reached, for example, when a nested map on one side is null and getMergedValue reads
			// its Count; the key is then left out.
			Debug.LogError ("NullReferenceException for key " + key + " cloudValue = " + cloudData [key] + " localValue = " + localData [key]);
		}
	}

	/// <summary>
	/// The new dictionary is replaced in every branch. When both maps have entries, the local map
	/// itself is changed in place and returned. Example: local {a:3}, cloud {a:5, b:1} gives {a:5,
	/// b:1}. Inner values must be boxed longs, or the cast throws InvalidCastException for the
	/// caller to catch.
	/// </summary>
	private static IDictionary getMergedValue (IDictionary cloudValue, IDictionary localValue)
	{
		IDictionary mergedValue = new Dictionary<string, long>();
		if (cloudValue.Count == 0) {
			mergedValue = localValue;
		} else if (localValue.Count == 0) {
			mergedValue = cloudValue;
		} else {
			mergedValue = localValue;
			foreach (string key in cloudValue.Keys) {
				if (!mergedValue.Contains (key)) {
					mergedValue.Add (key, cloudValue [key]);
				} else if ((long)mergedValue [key] < (long)cloudValue [key]) {
					mergedValue [key] = cloudValue [key];
				}
			}
		}
		return mergedValue;
	}

	/// <summary>
	/// The larger value wins, and a tie returns the local value; the long and double overloads
	/// below work the same way.
	/// </summary>
	private static int getMergedValue (int cloudValue, int localValue)
	{
		return cloudValue > localValue ? cloudValue : localValue;
	}

	private static long getMergedValue (long cloudValue, long localValue)
	{
		return cloudValue > localValue ? cloudValue : localValue;
	}

	private static float getMergedValue (float cloudValue, float localValue)
	{
		// Any comparison with NaN is false, so a NaN cloud value yields the local value.
		return cloudValue > localValue ? cloudValue : localValue;
	}

	private static double getMergedValue (double cloudValue, double localValue)
	{
		return cloudValue > localValue ? cloudValue : localValue;
	}

	private static bool getMergedValue (bool cloudValue, bool localValue)
	{
		// True when either side has recorded true.
		return cloudValue || localValue;
	}
}
