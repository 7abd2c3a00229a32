/// <summary>
/// Enumerations for end-of-game stats, analytics hit kinds, world difficulty levels (tutorial set
/// to -2) and camera screens.
/// </summary>
public enum GameEndStat {
	FinalScore, TimeScore, DistanceScore, HighScoreAchieved
}

public enum GoogleAnalyticsHitType {
	PAGEVIEW, APPVIEW, EVENT, TRANSACTION, ITEM, SOCIAL, EXCEPTION, TIMING
}

public enum WorldDifficulty {
	TUTORIAL = -2, VERYLOW = 0, LOW = 1, MEDIUM = 2, HIGH = 3, VERYHIGH = 4
}

public enum MainCameraScreen {
	MAINMENU, GAME, INITIAL
}
