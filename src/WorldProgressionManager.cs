/*
 * Chooses the sequence of scenes to generate and keeps session and generated-scene counts,
 * persisting them through DataManager. Only the first instance becomes the shared instance,
 * survives scene loads and subscribes to game events. A game start resets the queue, fills it with
 * two names and generates two scenes. getNextScene adds one name and then removes one, so the
 * queue stays two ahead. In infinite mode, difficulty follows a sine curve over the session's
 * world count, and session end resets the worlds and saves counts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class WorldProgressionManager : MonoBehaviour
{
	public static WorldProgressionManager instance;
	public int sessionWorldCount = 0;
	public int totalGeneratedSceneCount = 0;
	public int sessionCount = 0;
	public LevelGenerationHandler defaultGenerationHandler;
	private bool tutorialMode = false;
	private Queue<string> upcomingSceneQueue = new Queue<string> (6);

	private object lockObject = new object ();

	private void Awake ()
	{
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad (gameObject); 

			GameStateBroadcaster.gameStarted += handleGameStarted;
			GameStateBroadcaster.gameRestarted += handleGameRestarted;
			GameStateBroadcaster.gameFailure += handleGameEnded;
			reInitialize ();
			restorePersistedParameters ();
		}
	}

	private void handleGameRestarted ()
	{
		// A restart runs the session-end work first, then sets up a fresh start.
		handleGameEnded ();
		handleGameStarted ();
	}

	private void handleGameEnded ()
	{
		// The 0.02 is passed to World.sortDifficulties as its wait gap.
		handleSessionEndOperations (0.02f);
	}
		
	public void restorePersistedParameters ()
	{
		totalGeneratedSceneCount = DataManager.instance.loadIntData (DataKey.GENERATED_SCENE_COUNT);
		sessionCount = DataManager.instance.loadIntData (DataKey.SESSION_COUNT);
	}

	public void reInitialize ()
	{
		upcomingSceneQueue = new Queue<string> (6);
		sessionWorldCount = 0;
	}

	private void handleSessionEndOperations (float waitGap)
	{
		// The tutorial difficulty is skipped when generation indexes are reset; the other worlds,
		// the persistence map and the scene count are saved only in infinite mode.
		lock (lockObject) {
			if (GameStateBroadcaster.currentMode.Equals (GameStateBroadcaster.GameMode.INFINITE)) {
				foreach (WorldDifficulty difficulty in Enum.GetValues(typeof(WorldDifficulty))) {
					if (difficulty.Equals(WorldDifficulty.TUTORIAL)) {
						continue;
					}
					foreach (World w in World.getWorlds(difficulty)) {
						w.resetLastGenerationIndex ();
					}
				}
				World.savePersistenceMap ();
				StartCoroutine (World.sortDifficulties (waitGap));
				saveGeneratedSceneCount ();
			}
		}
	}

	private void handleGameStarted ()
	{
		defaultGenerationHandler.setLayer (17);
		reInitialize ();
		if (GameStateBroadcaster.currentMode.Equals (GameStateBroadcaster.GameMode.INFINITE)) {
			incrementSessionCount ();
		}
		populateQueue (2);
		SceneGenerator.instance.generateScene (getNextScene ());  //generate two scenes, one which will be the start scene
		SceneGenerator.instance.generateScene (getNextScene ()); //another is the immediate next scene
	}

	public void setTutorialMode (bool tutorialMode)
	{
		// Only leaving tutorial mode rebuilds the queue, which drops any queued World0 entries in
		// favour of two normal worlds.
		if (this.tutorialMode && !tutorialMode) {
			this.tutorialMode = tutorialMode;
			reInitialize ();
			populateQueue (2);
		}
		this.tutorialMode = tutorialMode;
	}

	private void populateQueue (int populateCount)
	{
		for (int i=0; i<populateCount; i++) {
			populateQueue ();
		}
	}

	private void populateQueue ()
	{
		if (GameStateBroadcaster.currentMode.Equals (GameStateBroadcaster.GameMode.INFINITE)) {
			if (tutorialMode) {
				upcomingSceneQueue.Enqueue ("World0");
			} else {
				// Example: n=2 gives about 0.18, which rounds to 0. n=8 gives about 0.79, which
				// rounds to 1. n=11 gives about -1.05, which becomes 1. The magnitude stays below
				// 4.4, so the difficulty is 0 to 4.
				float factor = 4.4f * sessionWorldCount * Mathf.Pow (Mathf.Sin (sessionWorldCount), 3) / (35 + sessionWorldCount);
				WorldDifficulty sceneDifficulty = convertFloat (factor);

				World world = World.getRandomWorld (sceneDifficulty);

				world = PlayerBehaviourManager.instance.getAlternateWorld (world);

				string sceneName = world.getID ();
				upcomingSceneQueue.Enqueue (sceneName);
				sessionWorldCount++;
			}
		} else {
			Level level = Level.allLevels[GameStateBroadcaster.level];
			// Once this returns -1 nothing is added, and after the queue drains, Dequeue throws
			// InvalidOperationException.
			int nextSceneIndex = level.getNextWorld (sessionWorldCount);
			if (nextSceneIndex != -1) {
				upcomingSceneQueue.Enqueue (level.levelID + "_" + nextSceneIndex);
				sessionWorldCount++;
			}
		}
	}

	private WorldDifficulty convertFloat (float difficulty)
	{
		int newDifficulty = Mathf.RoundToInt (difficulty); //round off
		// Rounded negatives are flipped to positive, and zero stays zero.
		newDifficulty = newDifficulty < 1 ? -newDifficulty : newDifficulty; //ignore negatives
		return (WorldDifficulty)newDifficulty;
	}

	public string getNextScene ()
	{
		populateQueue ();
		return upcomingSceneQueue.Dequeue ();
	}

	private void incrementSessionCount ()
	{
		sessionCount++;
		DataManager.instance.saveData (DataKey.SESSION_COUNT, sessionCount, true);
	}

	public void incrementGeneratedSceneCount ()
	{
		// The count is kept in memory only; it is written by saveGeneratedSceneCount, which
		// session end calls in infinite mode.
		totalGeneratedSceneCount++;
	}

	public void saveGeneratedSceneCount ()
	{
		DataManager.instance.saveData (DataKey.GENERATED_SCENE_COUNT, totalGeneratedSceneCount, true);
	}
}
