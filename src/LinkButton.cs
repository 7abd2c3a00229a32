/*
 * Opens the configured URL and logs a social analytics event named after this GameObject.
 */
using UnityEngine;

public class LinkButton : MonoBehaviour {

	public string link;

	public void onTap(){
		Application.OpenURL (link);
		GoogleAnalytics.Client.SendEventHit (GAConstants.categorySocial, GAConstants.eventSocialAction, gameObject.name, 1,true);
	}
}
