/*
 * Runs the logo intro in three steps. After a 0.4 s pause it eases the main camera's field of view
 * toward 60 until it is within 1. It then starts loading the "default" scene asynchronously and
 * fades the sprite to transparent white until each channel is within 0.04, then snaps it exactly.
 */
using UnityEngine;
using System.Collections;

public class LogoScene : MonoBehaviour {
	public SpriteRenderer spriteRenderer;
	private Color targetColor = new Color(1f,1f,1f,0f);

	void Start () {
		StartCoroutine (animate ());
	}

	IEnumerator animate() {
		yield return new WaitForSeconds (0.4f);
		while(Mathf.Abs (Camera.main.fieldOfView - 60) >= 1) {
			Camera.main.fieldOfView = Mathf.Lerp (Camera.main.fieldOfView, 60, Time.deltaTime * 1f);
			yield return null;
		}
		Application.LoadLevelAsync("default");
		while(!Helpers.areApproximatelyEqual (spriteRenderer.color, targetColor, 0.04f)) {
			spriteRenderer.color = Color.Lerp (spriteRenderer.color, targetColor, Time.deltaTime * 0.5f);
			yield return null;
		}
		spriteRenderer.color = targetColor;
		yield return null;
	}

}
