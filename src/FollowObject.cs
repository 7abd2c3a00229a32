using UnityEngine;
/// <summary>
/// Copies the target's world position every frame, leaving rotation unchanged.
/// </summary>
public class FollowObject : MonoBehaviour
{
	public Transform objectToFollow;

	void Update ()
	{
		transform.position = objectToFollow.position;
	}
}
