/*
 * Names the keys under which the game's settings, scores, generated scene count, session count and
 * per-world and per-level records are kept in the data map.
 */
using UnityEngine;
public class DataKey
{

	public const string CONTROL_TYPE = "controlType";
	public const string LANE_ASSIST = "laneAssist";
	public const string CONTROL_SELECT_NOT_FIRST_TIME = "controlSelectNotFirstTime";
	public const string PLAYER_HIGH_SCORE = "playerHighScore";
	public const string LAST_HIGHSCORE_OFFSET = "lastHighScoreOffset";
	public const string GENERATED_SCENE_COUNT = "generatedSceneCount";
	public const string SESSION_COUNT = "sessionCount";
	public const string WORLD_PERSISTENCE_MAP = "worldPersistenceMap"; //success and failure count of each world
	public const string LEVEL_HIGH_SCORES = "levelHighScores"; //high score of each level
}
