/*
 * Keeps one persistent manager that turns broadcast game-state events into end-of-game scores,
 * saved high scores, analytics hits and a shared stats dictionary for end-screen listeners. Awake
 * subscribes to GameStateBroadcaster; a success in level mode then re-raises the failure event,
 * and a failure in infinite mode scores the run directly. Both paths fill the same gameEndStats
 * dictionary and hand that one instance to every endEvent listener. Scores come from the player's
 * time and distance stats read at the moment each getter is called.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameEndManager : MonoBehaviour {
    /// <summary>
    /// Set by the first instance to run Awake; later instances leave it and the event subscriptions
    /// untouched.
    /// </summary>
    public static GameEndManager instance;

    public WindowButton gameFailureButton;

    public delegate void GameEndEvent(Dictionary<GameEndStat, object> gameEndStats);
    public static event GameEndEvent endEvent;

    /// <summary>
    /// Reused across games: each scored end overwrites the same four keys rather than creating a
    /// new dictionary.
    /// </summary>
    private Dictionary<GameEndStat, object> gameEndStats = new Dictionary<GameEndStat, object>();

	void Awake () 
	{
	    // Only the first instance subscribes, so each broadcast reaches these handlers once.
	    if (instance == null)
	    {
	        instance = this;
            DontDestroyOnLoad(gameObject);

	        GameStateBroadcaster.gameStarted += handleGameStarted;
	        GameStateBroadcaster.gameFailure += handleGameEnded;
            GameStateBroadcaster.gameSuccessful += handleGameSuccessful;
	    }
	}

    private void handleGameStarted()
    {
        // Passing false on every game start, while a non-infinite failure passes true.
        gameFailureButton.onClick(false);
    }

    // Calculate the Final Score
    private void handleGameSuccessful()
    {
        int finalScore = getTotalScore();
        bool newHighScore = Level.allLevels[GameStateBroadcaster.level].saveNewHighScore(finalScore);

        reportRoadToGA(finalScore, getTimeScore(), getDistanceScore());

        gameEndStats[GameEndStat.HighScoreAchieved] = newHighScore;
        gameEndStats[GameEndStat.TimeScore] = getTimeScore();
        gameEndStats[GameEndStat.DistanceScore] = getDistanceScore();
        gameEndStats[GameEndStat.FinalScore] = finalScore;
        // Unsubscribing first means raising gameFailure below reaches the other failure listeners
        // but not handleGameEnded, which would otherwise click the failure button in level mode or
        // rescore an infinite run.
        GameStateBroadcaster.gameFailure -= handleGameEnded;
        GameStateBroadcaster.invokeGameFailureTrigger();

        // Resubscribed right after, so the next real failure is handled again.
        GameStateBroadcaster.gameFailure += handleGameEnded;
        invokeEndEvent();
    }

    // Calculate the Final Score based on different signals
    private void handleGameEnded()
    {
        if (GameStateBroadcaster.currentMode.Equals(GameStateBroadcaster.GameMode.INFINITE))
        {
            // Compared against the stored high score; only a strictly greater score counts as a
            // new record.
            var playerScore = getTotalScore();
            var playerHighscore = DataStore.instance.getPlayerHighScore();
            var newHighScore = false;
            if (playerScore > playerHighscore)
            {
                // A stored high score of zero means no earlier scored run, so this grants the
                // first-high-score achievement.
                if (playerHighscore == 0)
                {
                    ProgressMonitor.instance.checkAndFinishAchievement(ProgressConstant.ACH_FIRST_HIGH_SCORE, 0);
                }

                DataStore.instance.setPlayerHighScore(playerScore);
                ProgressMonitor.instance.reportScore(playerScore, ProgressConstant.LEADERBOARD_MAXIMUM_POINTS);
                ProgressMonitor.instance.reportScore((int)PlayerStat.getPlayerStat(PlayerStatKey.PLAYER_DISTANCE).getValue(), ProgressConstant.LEADERBOARD_LONGEST_DISTANCE);
                reportToGA(playerScore, getTimeScore(), getDistanceScore());
                newHighScore = true;
            }
            gameEndStats[GameEndStat.HighScoreAchieved] = newHighScore;
            gameEndStats[GameEndStat.TimeScore] = getTimeScore();
            gameEndStats[GameEndStat.DistanceScore] = getDistanceScore();
            gameEndStats[GameEndStat.FinalScore] = playerScore;
            invokeEndEvent();
        }
        else
        {
            gameFailureButton.onClick(true);
        }
    }

    public int getTimeScore()
    {
        int timeAlive = (int)PlayerStat.getPlayerStat(PlayerStatKey.PLAYER_TIME).getValue();
        // Each unit of time costs 7 points, e.g. 50 gives 350.
        return timeAlive * 7;
    }

    public int getDistanceScore()
    {
        int distanceTravel = (int)PlayerStat.getPlayerStat(PlayerStatKey.PLAYER_DISTANCE).getValue();
        // Each unit of distance earns 100 points, e.g. 12 gives 1200.
        return distanceTravel * 100;
    }

    // Negative Score is reset to zero
    public int getTotalScore()
    {
        // Distance score minus time score: distance 12 and time 50 give 1200 - 350 = 850, while
        // distance 2 and time 40 give 200 - 280 = -80, clamped to 0 below.
        int finalScore = getDistanceScore() - getTimeScore();
        if (finalScore < 0)
        {
            finalScore = 0;
        }
        return finalScore;
    }

    private void reportToGA(long score, int time, long distance)
    {
        // Only report to GA if user has accepted policies
        if (Initializer.analyticsType == Initializer.AnalyticsType.GOOGLE)
        {
            // The event hit is started first, the time, points and distance dimensions are
            // appended, and Send dispatches them together.
            GoogleAnalytics.Client.SendEventHit(GAConstants.categoryLevel, GAConstants.eventLevelEndAction, GAConstants.labelLevelPrefix, 1, false);
            GoogleAnalytics.Client.AppendData(GAConstants.dimensionTime, time.ToString());
            GoogleAnalytics.Client.AppendData(GAConstants.dimensionPoints, score.ToString());
            GoogleAnalytics.Client.AppendData(GAConstants.dimensionDistance, distance.ToString());
            GoogleAnalytics.Client.Send();
        }
    }

    private void reportRoadToGA(long score, int time, long distance)
    {
        // Only report to GA if user has accepted policies
        if (Initializer.analyticsType == Initializer.AnalyticsType.GOOGLE)
        {
            // The label carries the current level number, so road results can be told apart per
            // level.
            GoogleAnalytics.Client.SendEventHit(GAConstants.categoryRoad, GAConstants.eventLevelEndAction, GAConstants.labelRoadPrefix+GameStateBroadcaster.level, 1, false);
            GoogleAnalytics.Client.AppendData(GAConstants.dimensionTime, time.ToString());
            GoogleAnalytics.Client.AppendData(GAConstants.dimensionPoints, score.ToString());
            GoogleAnalytics.Client.AppendData(GAConstants.dimensionDistance, distance.ToString());
            GoogleAnalytics.Client.Send();
        }
    }

    private void invokeEndEvent()
    {
        // With no subscribers the event is null, so the check skips the call.
        if (endEvent != null)
        {
            endEvent.Invoke(gameEndStats);
        }
    }
}
