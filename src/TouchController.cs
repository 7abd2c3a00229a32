/*
 * Enumerations for a touch's direction, with None for no direction, and for swipe versus tap.
 */
using UnityEngine;

public enum TouchDirection {
	Left, Right, Up, Down, None
}

public enum TouchType {
	Swipe, Tap
}
