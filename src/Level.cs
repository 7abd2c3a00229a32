using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The levels of level mode: each a row of scenes, prefabs levelID + "_" + index, and its high score.
/// </summary>
public class Level {
	public static Level[] allLevels = new Level[0];

	public readonly string levelID;
	public long currentHighScore;
	private readonly int sceneCount;

	private Level(string levelID, int sceneCount) {
		this.levelID = levelID;
		this.sceneCount = sceneCount;
	}

	public static void initialize() {
		allLevels = new Level[] { new Level("Level1", 3), new Level("Level2", 4), new Level("Level3", 5) };
		foreach(Level level in allLevels) {
			for(int i = 0; i < level.sceneCount; i++) {
				new SerializableGO(level.levelID + "_" + i, 1);
			}
		}
		restoreHighScores();
	}

	public static void restoreHighScores() {
		IDictionary highScores = DataManager.instance.loadDictionaryData(DataKey.LEVEL_HIGH_SCORES);
		foreach(Level level in allLevels) {
			level.currentHighScore = highScores != null && highScores.Contains(level.levelID) ? Convert.ToInt64(highScores[level.levelID]) : 0;
		}
	}

	/// <summary>
	/// The scene index while the level has such a scene, else -1.
	/// </summary>
	public int getNextWorld(int index) {
		return index < sceneCount ? index : -1;
	}

	public bool saveNewHighScore(long score) {
		if(score <= currentHighScore) {
			return false;
		}
		currentHighScore = score;
		IDictionary highScores = new Dictionary<string, long>();
		foreach(Level level in allLevels) {
			highScores[level.levelID] = level.currentHighScore;
		}
		DataManager.instance.saveData<IDictionary>(DataKey.LEVEL_HIGH_SCORES, highScores);
		return true;
	}
}
