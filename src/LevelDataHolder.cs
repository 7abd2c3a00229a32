/*
 * Keeps one persistent instance that maps each difficulty from 1 to 5 to its list of level ids. It
 * hands out random levels while avoiding recent repeats. Awake sets the static instance, builds
 * the lists and pools the first world prefab. Later duplicates leave the existing instance in
 * place. The history queue is shared across all difficulties and holds the last five ids picked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class LevelDataHolder : MonoBehaviour {
	private Dictionary<int, List<int>> difficultyToLevels;
	private const int maxDifficultyLevel = 5, minDifficultyLevel = 1;
	private Queue<int> history;
	public static LevelDataHolder instance;
	private static int[] difficultyCounts = new int[]{20,20,20,20,20};
	void Awake () {
		if(instance == null) {
			instance = this;
			initialize ();
			DontDestroyOnLoad(gameObject);
		}
	}

	void initialize() {
		difficultyToLevels = new Dictionary<int, List<int>>();
		// maxDifficultyLevel also serves as the history length, so up to five recent picks are
		// remembered.
		history = new Queue<int>(maxDifficultyLevel);
		initializeDifficultyLists();
		poolLevelObjects();
	}

	void poolLevelObjects(){
		new SerializableGO(Constants.prefabWorldPrefix + 1, 20);
	}

	void initializeDifficultyLists () {
		// Difficulty i gets difficultyCounts[i-1] consecutive ids starting at (i-1)*100.
		// Difficulty 1 gets 0..19 and difficulty 3 gets 200..219.
		for(int i = 1, offset = 0; i<=maxDifficultyLevel; i++, offset+=100) {
			List<int> list = new List<int>();
			addRange(offset, difficultyCounts[i-1], list);
			difficultyToLevels.Add(i, list);
		}
	}

	private void addRange(int beginning, int count, List<int> targetList) {
		for(int i = beginning; i < (beginning + count); i++) {
			targetList.Add(i);
		}
	}

	public int generateRandomLevel(int difficulty) {
		int randomlyPickedLevel = -1;
		try {
			do {
				// The draw is repeated while the id is among the recent picks. Each list holds 20
				// ids and the history at most 5, so a free id always exists.
				randomlyPickedLevel = difficultyToLevels[difficulty][UnityEngine.Random.Range(0, difficultyToLevels[difficulty].Count)];
			}while(history.Contains(randomlyPickedLevel));
			
			// The oldest id is dropped once five are stored, which keeps the history at a fixed
			// length.
			if(history.Count == maxDifficultyLevel)
				history.Dequeue();
			history.Enqueue(randomlyPickedLevel);
		}catch(Exception e) {
			Debug.LogError("Probable cause: Invalid difficulty => ");
		}
		return randomlyPickedLevel;
	}

	public int getBaseDifficulty() {
		return minDifficultyLevel;
	}

	public int getMaxDifficulty() {
		return maxDifficultyLevel;
	}
}
