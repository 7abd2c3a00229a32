/*
 * Quits the application on tap; Application.Quit has no effect in the Unity editor.
 */
using UnityEngine;

public class QuitButton : MonoBehaviour {

	public void onTap(){
		Application.Quit ();
	}

}
