using UnityEngine;

/// <summary>
/// Steers the ship sideways by the chosen control, touch swipes or tilt, while a run goes on.
/// </summary>
public class MainCharacter : MonoBehaviour {

	public float touchSpeed = 0.002f;	//sideways velocity for one unit of swipe velocity
	public float tiltSpeed = 5.0f;	//sideways velocity for one unit of tilt intensity
	public bool sideMovementMore = false;	//read by RowAlignHelper
	private Rigidbody shipBody;
	private bool isRunning = false;
	private bool isPaused = false;
	private bool steeredThisFrame = false;

	void Awake () {
		shipBody = GetComponent(typeof(Rigidbody)) as Rigidbody;
		GameStateBroadcaster.gameStarted += handleGameStarted;
		GameStateBroadcaster.gameRestarted += handleGameStarted;
		GameStateBroadcaster.gameFailure += handleGameEnded;
		GameStateBroadcaster.gamePaused += handleGamePaused;
		GameStateBroadcaster.gameResumed += handleGameResumed;
		Initializer.controlChanged += handleControlChanged;
		TouchDataInterpreter.OnTouchComplete += handleTouchEnded;
		TouchDataInterpreter.OnTouchCancelled += handleTouchEnded;
	}

	//A touch on the speedometer sets the speed until it ends; the next one steers again
	private void handleTouchEnded(CustomTouch touch) {
		Speedometer.isTouched = false;
	}

	private void handleGameStarted() {
		isRunning = true;
		isPaused = false;
		refreshListeners();
	}

	private void handleGameEnded() {
		isRunning = false;
		refreshListeners();
	}

	private void handleGamePaused() {
		isPaused = true;
		refreshListeners();
	}

	private void handleGameResumed() {
		isPaused = false;
		refreshListeners();
	}

	private void handleControlChanged(Initializer.ControlType controlType) {
		refreshListeners();
	}

	private void refreshListeners() {
		TouchTaskHandler.LeftLiveSwipe -= handleLeftSwipe;
		TouchTaskHandler.RightLiveSwipe -= handleRightSwipe;
		SensorManager.onAccelerometerLeft -= handleLeftTilt;
		SensorManager.onAccelerometerRight -= handleRightTilt;
		if(!isRunning || isPaused) {
			return;
		}
		if(Initializer.getControlType().Equals(Initializer.ControlType.TOUCH)) {
			TouchTaskHandler.LeftLiveSwipe += handleLeftSwipe;
			TouchTaskHandler.RightLiveSwipe += handleRightSwipe;
		} else {
			SensorManager.onAccelerometerLeft += handleLeftTilt;
			SensorManager.onAccelerometerRight += handleRightTilt;
		}
	}

	private void handleLeftSwipe(Vector2 velocity, Vector2 initialPosition, Vector2 currentPosition) {
		if(!Speedometer.isTouched)
			steer(-Mathf.Abs(velocity.x) * touchSpeed);
	}

	private void handleRightSwipe(Vector2 velocity, Vector2 initialPosition, Vector2 currentPosition) {
		if(!Speedometer.isTouched)
			steer(Mathf.Abs(velocity.x) * touchSpeed);
	}

	private void handleLeftTilt(float intensity) {
		steer(-intensity * tiltSpeed);
	}

	private void handleRightTilt(float intensity) {
		steer(intensity * tiltSpeed);
	}

	private void steer(float strength) {
		shipBody.velocity = new Vector3(strength, shipBody.velocity.y, shipBody.velocity.z);
		sideMovementMore = true;
		steeredThisFrame = true;
	}

	//A frame with no steering input ends the side movement
	void Update () {
		if(!steeredThisFrame && sideMovementMore) {
			shipBody.velocity = new Vector3(0, shipBody.velocity.y, shipBody.velocity.z);
			sideMovementMore = false;
		}
		steeredThisFrame = false;
	}
}
