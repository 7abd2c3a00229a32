/*
 * Declares enumerations for tracking progress: the direction of a progress unit, leaderboard and
 * achievement identifiers keyed through StringValue attributes, and whether progress happens once
 * or in increments.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public enum ProgressUnit {
	ASCENDING, DESCENDING, EVENT
}



public enum ProgressConstant {
	[StringValue("LEADERBOARD_MAXIMUM_POINTS_ID")] LEADERBOARD_MAXIMUM_POINTS,
	[StringValue("LEADERBOARD_LONGEST_DISTANCE_ID")] LEADERBOARD_LONGEST_DISTANCE, 
	[StringValue("ACH_FIRST_HIGH_SCORE_ID")] ACH_FIRST_HIGH_SCORE, 
	[StringValue("ACH_JUMPING_JACK_ID")] ACH_JUMPING_JACK, 
	[StringValue("ACH_THE_EXPLORER_ID")] ACH_THE_EXPLORER, 
	[StringValue("ACH_DO_YOU_EVEN_JUMP_ID")] ACH_DO_YOU_EVEN_JUMP, 
	[StringValue("ACH_BEATING_THE_SYSTEM_ID")] ACH_BEATING_THE_SYSTEM
}

public enum ProgressType {
	ONE_TIME, INCREMENT
}
