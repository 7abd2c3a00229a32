/*
 * Holds static events for each game lifecycle and navigation signal, plus the shared current mode
 * and level number. Any code calls an invoke method to raise an event; each invoke method checks
 * for null first, so raising with no subscribers does nothing. The mode and level fields are plain
 * statics written through the setters and read directly by listeners such as GameEndManager. They
 * persist across scenes and default to infinite mode and level 0.
 */
using UnityEngine;

/// <summary>
/// Game State Broadcaster broadcasts well-defined events that occur during the game lifecycle.
/// </summary>
public class GameStateBroadcaster : MonoBehaviour
{
    public delegate void GameState();
	public static event GameState gameSuccessful;
	public static event GameState gameFailure;
	public static event GameState gameStarted;
	public static event GameState gameRestarted;
    public static event GameState gamePaused;
    public static event GameState gameResumed;
    public static event GameState LoadGameTrigger;
    public static event GameState LoadLevelSelectTrigger;
    public static event GameState LoadMenuTrigger;
    public static event GameState LoadSocialTrigger;

    public static void invokeGameSuccessTrigger()
    {
        if (gameSuccessful != null)
        {
            gameSuccessful();
        }
    }

    public static void invokeGameFailureTrigger()
    {
        if (gameFailure != null)
        {
            gameFailure();
        }
    }

    public static void invokeGameStartedTrigger()
    {
        if (gameStarted != null)
        {
            gameStarted();
        }
    }

    public static void invokeGameRestartedTrigger()
    {
        if (gameRestarted != null)
        {
            gameRestarted();
        }
    }

    /// <summary>
    /// Raises LoadLevelSelectTrigger despite the method's menu wording.
    /// </summary>
    public static void invokeLoadLevelMenuTrigger()
    {
        if (LoadLevelSelectTrigger != null)
        {
            LoadLevelSelectTrigger();
        }
    }

    public static void invokeLoadMenuTrigger()
    {
        if (LoadMenuTrigger != null)
        {
            LoadMenuTrigger();
        }
    }

    public static void invokeSocialTrigger()
    {
        if (LoadSocialTrigger != null)
        {
            LoadSocialTrigger();
        }
    }

    public static void invokeGameLoadTrigger()
    {
        if (LoadGameTrigger != null)
        {
            LoadGameTrigger();
        }
    }

    public static void invokeGamePausedTrigger()
    {
        if (gamePaused != null)
        {
            gamePaused();
        }
    }

    public static void invokeGameResumedTrigger()
    {
        if (gameResumed != null)
        {
            gameResumed();
        }
    }
   
    public enum GameMode
    {
        INFINITE,
        LEVEL
    }

    /// <summary>
    /// Read by GameEndManager to decide whether a failure is scored or sends the player to the
    /// failure button.
    /// </summary>
    public static GameMode currentMode = GameMode.INFINITE;

    /// <summary>
    /// Used by GameEndManager as an index into Level.allLevels and appended to the road analytics
    /// label, so it must be set before a level-mode success is raised.
    /// </summary>
    public static int level = 0;

    public static void setGameMode(GameMode mode)
    {
        currentMode = mode;
    }

    public static void setLevel(int newLevel)
    {
        level = newLevel;
    }
}
