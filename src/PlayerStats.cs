/*
 * Declares the player stat keys, each tagged with a StringValue string, and the audio cues the
 * game can refer to.
 */
using UnityEngine;

public enum PlayerStatKey {
	[StringValue("playerfuel")] PLAYER_ENERGY,
	[StringValue("playerSpeed")] PLAYER_SPEED,
	[StringValue("playerGravity")] PLAYER_GRAVITY,
	[StringValue("playerDistance")] PLAYER_DISTANCE,
	[StringValue("playerTime")] PLAYER_TIME
}

public enum AudioEnum {
	SESSION_BACKGROUND_LOOP,
	JUMP,
	GLASS_BREAK,
	WHOOSH,
	COUNTER,
	GAME_START,
	SESSION_END,
	ENERGY_REFILL,
	ENERGY_EMPTY
}
