using UnityEngine;

/// <summary>
/// One animation for TransitionHelper: what to change, towards which target, and how to turn back.
/// </summary>
public class TransitionData {

	public object target;	//Vector3, Color or number
	public object actionObject;	//Transform, GameObject, Image, SpriteRenderer, TextMesh or Text
	public int actionObjectId;
	public TransitionTurnBackType turnBackType;
	public string mutexName;
	public TransitionType type;
	public float speed;
	public float turnBackSpeed;

	public TransitionData(object target, object actionObject, int actionObjectId, TransitionTurnBackType turnBackType, string mutexName, TransitionType type, float speed, float turnBackSpeed) {
		this.target = target;
		this.actionObject = actionObject;
		this.actionObjectId = actionObjectId;
		this.turnBackType = turnBackType;
		this.mutexName = mutexName;
		this.type = type;
		this.speed = speed;
		this.turnBackSpeed = turnBackSpeed;
	}

	public TransitionData(Color target, object actionObject, int actionObjectId, TransitionTurnBackType turnBackType, string mutexName, float speed, float turnBackSpeed)
		: this(target, actionObject, actionObjectId, turnBackType, mutexName, TransitionType.COLOR, speed, turnBackSpeed) {
	}

	public void setTarget<T>(T target) {
		this.target = target;
	}
}
