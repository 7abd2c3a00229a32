/*
 * Chooses the next world in infinite mode to tune difficulty to the player. After each game it
 * counts how many games have passed since the last high score. When enough games have passed
 * without a record, it goes into HELP and swaps in the easiest world of the same difficulty.
 * Otherwise it stays in BURN and swaps in the hardest. The offset is persisted through
 * DataManager, and mode links the two halves: getAlternateWorld sets it, and handleEndEvent reads
 * it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Experiment on player and Optimize game difficulty to their level
///First let us observe score statistics of the player
///Score contents:
///     <para>Millions </para>      HS-1
///                                 HS-2
///                                 HS-3
///     <para> 100 Thousands</para> 250 - 300 (Mid)
///     <para> 10 Thousands </para> 0 - 100 (Min)
/// </summary>
public class PlayerBehaviourManager : MonoBehaviour {

    public static PlayerBehaviourManager instance;

    /// <summary>
    /// Set by getAlternateWorld on every swap and read when a game ends.
    /// </summary>
    public Mode mode = Mode.BURN;
    /// <summary>
    /// Number of infinite-mode games since the last high score, loaded at Awake and saved after
    /// each game.
    /// </summary>
    private int offsetSinceLastHighScore;

    void Awake() {
        if (instance == null) {
            instance = this;
            restoreBehaviorParameters();
            GameEndManager.endEvent += handleEndEvent;
        }
    }

    void handleEndEvent(Dictionary<GameEndStat, System.Object> gameEndStats) {
        //If current game mode is infinite
        if (GameStateBroadcaster.currentMode.Equals(GameStateBroadcaster.GameMode.INFINITE)) {
            // The cast assumes the stats dictionary always carries a bool under HighScoreAchieved;
            // a missing key throws.
            bool isNewHighScore = (bool)gameEndStats[GameEndStat.HighScoreAchieved];
            if (isNewHighScore) {
                //since last highscore just before this one
                if (mode.Equals(Mode.BURN)) {
                    ProgressMonitor.instance.checkAndFinishAchievement(ProgressConstant.ACH_BEATING_THE_SYSTEM);
                }
                saveHighScoreOffset(0);
            }
            else {
                //Current session number is old_offset + 1
                saveHighScoreOffset(offsetSinceLastHighScore + 1);
            }
        }
    }

    /// <summary>
    /// The main method which manipulates player behaviour with the next generated scene
    /// </summary>
    /// <param name="nextWorld">Next world.</param>
    /// <returns></returns>
    public World getAlternateWorld(World nextWorld) {
        //Revert to default If too few levels or too few sessions
        if(WorldProgressionManager.instance.totalGeneratedSceneCount < 100 || WorldProgressionManager.instance.sessionCount < 5) {
            // Until 100 scenes and 5 sessions exist, worlds pass through unchanged and mode stays
            // as it was.
            return nextWorld;
        }
        long highScore = getHighScore();
        int currentScore = getCurrentScore();
        // Example: a high score of 7000 gives an ideal offset of 5, so HELP becomes possible from
        // the fifth game without a new record.
        if(offsetSinceLastHighScore >= getIdealOffset()) {
            // A high score under 1500 always qualifies for HELP once the offset is reached, even
            // when the current run is beating it.
            if(currentScore < highScore || highScore < 1500) {
                mode = Mode.HELP;
                return helpPlayer(nextWorld,highScore,currentScore);
            }
        }
        mode = Mode.BURN;
        return burnPlayer(nextWorld,highScore,currentScore);

    }

    public enum Mode {
        HELP,
        BURN
    }
    
    private World helpPlayer(World nextWorld,long highScore,int currentScore) {
        //Interfere only when current score is a considerable value
        bool interfere = (currentScore > (highScore * 0.6f));
        if (interfere) {
            List<World> worlds = World.getWorlds(nextWorld.getDifficulty());
            World worldWithMaxSuccess = getMaximumSuccessRateWorld(worlds);
            // The world is already the most successful of its difficulty, so a random world from
            // the next easier difficulty is used if one exists.
            if (nextWorld.getID().Equals(worldWithMaxSuccess.getID())) {
                //Never increment a difficulty when user is far less than high score
                WorldDifficulty? previousDifficulty = Helpers.getPreviousDifficulty(worldWithMaxSuccess.getDifficulty());
                if(previousDifficulty == null) {
                    return nextWorld;
                }
                return World.getRandomWorld(previousDifficulty.Value);
            }
            float distance = nextWorld.getSuccessRatio() / worldWithMaxSuccess.getSuccessRatio();
            // Relative shortfall from the best success ratio: a next world at 0.90 against 0.93
            // gives 1 - 0.968 = 0.032, under 0.06, so a world one difficulty lower is picked.
            float distanceRatio = (1 - distance);
            float criticalDistanceRatio = 0.06f;
             
            if(distanceRatio < criticalDistanceRatio) {
                WorldDifficulty? previousDifficulty = Helpers.getPreviousDifficulty(worldWithMaxSuccess.getDifficulty());
                if (previousDifficulty == null) {
                    return worldWithMaxSuccess;
                }
                return World.getRandomWorld(previousDifficulty.Value);
            }
            return worldWithMaxSuccess;
        }
        return nextWorld;
    }

    private World burnPlayer(World nextWorld,long highScore,int currentScore) {
        // Intervenes only beyond 70% of the high score, a higher bar than helping.
        bool interfere = (currentScore > (highScore * 0.7f));
        if (interfere) {
            List<World> worlds = World.getWorlds(nextWorld.getDifficulty());
            World worldWithMinSuccess = getMinimumSuccessRateWorld(worlds);
            if (nextWorld.getID().Equals(worldWithMinSuccess.getID())) {
                WorldDifficulty? nextDifficultLevel = Helpers.getNextDifficulty(worldWithMinSuccess.getDifficulty());
                if(nextDifficultLevel == null) {
                    return nextWorld;
                }
                return World.getRandomWorld(nextDifficultLevel.Value);
            }
            float maximumSuccessRatio = getMaximumSuccessRateWorld(worlds).getSuccessRatio();
            float worldWithMinSuccessRatio = worldWithMinSuccess.getSuccessRatio() / maximumSuccessRatio;
            float distance = nextWorld.getSuccessRatio() / maximumSuccessRatio;
            // Both ratios are normalized by the best success ratio, and after the negation this is
            // how much easier the next world is than the hardest. With max 0.8, min 0.4 and next
            // 0.44, it is 0.55 - 0.5 = 0.05, under 0.06, so a world one difficulty harder is
            // picked.
            float distanceRatio = worldWithMinSuccessRatio - distance;
            float criticalDistanceRatio = 0.06f;
            distanceRatio = -distanceRatio;
            if (distanceRatio < criticalDistanceRatio) {
                WorldDifficulty? nextDifficultLevel = Helpers.getNextDifficulty(worldWithMinSuccess.getDifficulty());
                if(nextDifficultLevel == null) {
                    return worldWithMinSuccess;
                }
                return World.getRandomWorld(nextDifficultLevel.Value);
            }
            return worldWithMinSuccess;
        }
        return nextWorld;
    }

    public void restoreBehaviorParameters () {
        // Restores the persisted offset; the value loadIntData gives for a missing key decides the
        // starting count.
        offsetSinceLastHighScore = DataManager.instance.loadIntData(DataKey.LAST_HIGHSCORE_OFFSET);
    }

    private void saveHighScoreOffset (int offsetHighScore) {
        // Persists before updating the cached field so both hold the same offset.
        DataManager.instance.saveData(DataKey.LAST_HIGHSCORE_OFFSET, offsetHighScore);
        offsetSinceLastHighScore = offsetHighScore;
    }

    private int getCurrentScore() {
        return GameEndManager.instance.getTotalScore();
    }

    private long getHighScore() {
        return DataStore.instance.getPlayerHighScore();
    }

    private int getIdealOffset () {
        // Integer division: one game of patience per 1400 points of high score, so any high score
        // under 1400 gives 0.
        return (int)(getHighScore() / 1400);
    }

    //Require sorted worlds as per accending order of difficulty
    private World getMinimumSuccessRateWorld (List<World> worlds) {
        // Picks by list position only, taking the first entry; an empty list throws
        // ArgumentOutOfRangeException.
        return worlds[0];
    }

    private World getMaximumSuccessRateWorld (List<World> worlds) {
        // Takes the last entry by position; this relies on the same ordering as the minimum above.
        return worlds[worlds.Count-1];
    }

}
