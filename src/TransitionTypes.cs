/// <summary>
/// Enumerations choosing how a transition returns to its start and which property it animates.
/// </summary>
public enum TransitionTurnBackType {
	NONE, WITHANIMATION, WITHOUTANIMATION
}

public enum TransitionType {
	COLOR, SCALE, POSITION, ROTATION, COUNTER
}
