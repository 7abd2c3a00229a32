/*
 * Read-only strings for analytics reporting, grouped into custom dimension keys plus category,
 * event and label texts for each kind of player action.
 */
using UnityEngine;

public class GAConstants
{
	//dimension constants cd1=stackTrace, cd2=points, cd3=time, cd4=distance
	public static readonly string dimensionStackTrace = "cd1"; 
	public static readonly string dimensionPoints = "cd2";
	public static readonly string dimensionTime = "cd3";
	public static readonly string dimensionDistance = "cd4";

	//LEVEL constants
	public static readonly string categoryLevel = "Game";
	public static readonly string eventLevelEndAction = "levelEndAction";
	/// <summary>
	/// This is only the text "level", while labelUndoLevel below is the longer "level number".
	/// </summary>
	public static readonly string labelLevelPrefix = "level";

	//ROAD constants
	public static readonly string categoryRoad = "Road";
	public static readonly string labelRoadPrefix = "road";

	//SOCIAL constants
	public static readonly string categorySocial = "Social";
	public static readonly string eventSocialAction = "social button pressed";

	//UNDO constants
	public static readonly string categoryUndoUsage = "IAPUsage";
	/// <summary>
	/// Undo events are filed under the category text IAPUsage, so reports must be filtered by that
	/// string.
	/// </summary>
	public static readonly string eventUndoPressed = "Undo used";
	public static readonly string labelUndoLevel = "level number";

	//CHECK PROGRESS constants
	public static readonly string categoryCheckProgress = "Progress Check";
	public static readonly string eventMedalsPressed = "View Medals";
	public static readonly string eventLeaderBoardPressed = "View LeaderBoard";

	//IAP_PURCHASE constants
	public static readonly string categoryIAPPurchase = "IAP Purchase";
	/// <summary>
	/// The value ends in a colon, as labelRatePrefix does, so any text appended follows it
	/// directly.
	/// </summary>
	public static readonly string eventItemPurchasePrefix = "Purchase:";
	
	//RATE GAME constants
	public static readonly string categoryRateGame = "RateGame";
	public static readonly string eventRateGameButtonPress = "Rate game button press";
	/// <summary>
	/// Separates prompts shown by the game itself from presses of the rate button.
	/// </summary>
	public static readonly string eventRateGameSelfPrompt = "Rate game self prompt";
	public static readonly string labelRatePrefix = "RateAction:";
	public static readonly string labelRateConfirm = "Confirm";
}
