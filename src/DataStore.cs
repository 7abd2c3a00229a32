using UnityEngine;

/// <summary>
/// Creates the player stats, restores the saved data and keeps the high score.
/// </summary>
public class DataStore : MonoBehaviour {

	public static DataStore instance;

	public int energySteps = 10;	//one step per energy light
	public float maximumSpeed = 40;

	void Awake () {
		if(instance == null) {
			instance = this;
			DontDestroyOnLoad(gameObject);
			initializeStats();
			DataManager.instance.loadLongData(DataKey.PLAYER_HIGH_SCORE);	//into the data map, which getPlayerHighScore reads
			World.initialize();
			Level.initialize();
		}
	}

	void initializeStats () {
		new PlayerStat(PlayerStatKey.PLAYER_ENERGY, 1, energySteps, 0, 0, energySteps);
		//A run never stands still, so the slowest speed is one step
		new PlayerStat(PlayerStatKey.PLAYER_SPEED, 1, null, null, 1, maximumSpeed);
		new PlayerStat(PlayerStatKey.PLAYER_DISTANCE, 1);
		new PlayerStat(PlayerStatKey.PLAYER_TIME, 1);
	}

	public long getPlayerHighScore () {
		return DataManager.instance.getData<long>(DataKey.PLAYER_HIGH_SCORE);
	}

	public void setPlayerHighScore (long score) {
		DataManager.instance.saveData(DataKey.PLAYER_HIGH_SCORE, score);
	}
}
