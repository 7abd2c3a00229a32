/*
 * Holds shared strings: tag names that objects are compared against, a resource folder prefix,
 * object names, and a timeout.
 */
using UnityEngine;
public class Constants
{

	/// <summary>
	/// A char array, the form that string.Split takes for its separators.
	/// </summary>
	public static char[] comma = new char[]{ ',' };
	public const string prefabPath = "Prefabs/";
	public const int timeOut = 3; //in seconds

	public const string trigger = "Trigger";
	public const string levelGenerationTrigger = "LevelGenerationTrigger";

	public const string closeBracket = ")";
	public const string openBracket = "(";

	public const string characterTag = "mainCharacter";
	public const string triggerTag = "trigger";
	public const string activeTag = "active";
	public const string inactiveTag = "inactive";
	public const string rechargeTag = "recharge";
	public const string sceneEndTag = "sceneEnd";
	public const string floorTag = "floor";
	public const string aboveFloorTag = "aboveFloor";
	public const string tunnelTag = "tunnel";
	public const string finishTag = "Finish";
	/// <summary>
	/// This is an object name, not a tag, although it sits among the tags.
	/// </summary>
	public const string indicatorGameObjectName = "Indicators";
	public const string prefabWorldPrefix = "World";
	/// <summary>
	/// The tag values must match tags defined on the scene objects.
	/// </summary>
	public const string energyPlatform = "EnergyPlatform";
}
