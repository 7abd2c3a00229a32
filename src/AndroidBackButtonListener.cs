/*
 * Each frame, raises the static backButtonPressed event on an Escape key press, unless disabled or
 * nobody has subscribed.
 */
using UnityEngine;

public class AndroidBackButtonListener : MonoBehaviour {
	public delegate void BackButtonPressed();
	public static event BackButtonPressed backButtonPressed;
	public static bool isDisabled = false;

	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape) && !isDisabled && backButtonPressed != null) {
			backButtonPressed();
		}
	}
}
