/*
 * Sets up global game settings when the scene loads: a 60 fps target, the control type and
 * lane-assist state read from DataManager, time-scale changes tied to game start and failure, and
 * pooled energy platforms. The control type is static and can be read or changed from anywhere.
 * Changes are saved and announced through the controlChanged event. Start registers for push
 * notifications, and quitting ends and sends the analytics session.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Initializer : MonoBehaviour {
	public delegate void ControlChanged(ControlType controlType);
	public static event ControlChanged controlChanged;
	public enum ControlType {TOUCH,SENSOR};
	public enum AnalyticsType {GOOGLE,NONE};
	public static readonly bool isAccelerometerSupported = true;
	public static readonly bool gpgNoAutoLoginFlag = false;
	/// <summary>
	/// Nothing here assigns this field, so it keeps its default value, GOOGLE, the enum's first
	/// member.
	/// </summary>
	public static AnalyticsType analyticsType;

	private static ControlType controlType;
	private static bool laneAssist;

	public GameObject laneAssistObject;
	public Toggle laneAssistToggle;

	void Start () {
		OneSignal.Init("ONESIGNAL_APP_ID","GOOGLE_PROJECT_NUMBER",handleNotification);
		OneSignal.SetSubscription(true);
	}
	static void handleNotification(string message, Dictionary<string, object> additionalData, bool isActive) {
	}
	void Awake(){
		Application.targetFrameRate = 60;
		bool controlTypeData = DataManager.instance.loadBoolData(DataKey.CONTROL_TYPE);
		// The saved flag is written straight into the field, bypassing setControl, so loading
		// neither saves again nor raises controlChanged.
		if(controlTypeData){
			controlType = ControlType.SENSOR;
		}else{
			controlType = ControlType.TOUCH;
		}
		bool laneAssistData = DataManager.instance.loadBoolData (DataKey.LANE_ASSIST);
		setLaneAssist (laneAssistData);
		// setLaneAssist has already shown or hidden the lane-assist object and stored the value.
		// Here the UI toggle is brought into line with it.
		laneAssistToggle.isOn = laneAssistData;
		GameStateBroadcaster.gameStarted += handleGameStarted;
		GameStateBroadcaster.gameFailure += handleGameEnded;
		poolObjects();
	}
	public void setLaneAssist(Toggle toggle) {
		setLaneAssist (toggle.isOn);
	}
	public void setLaneAssist(bool newLaneAssist) {
		laneAssist = newLaneAssist;
		laneAssistObject.SetActive (newLaneAssist);
		DataManager.instance.saveData (DataKey.LANE_ASSIST, newLaneAssist);
	}
	public void setControlType(bool newControlType){
		setControl(newControlType ? ControlType.SENSOR : ControlType.TOUCH);
	}
	public static void setControl(ControlType newControlType) {
		// Only a real change is saved (true means SENSOR) and broadcast. Setting the current type
		// again does nothing.
		if(!controlType.Equals(newControlType)) {
			controlType = newControlType;
			DataManager.instance.saveData(DataKey.CONTROL_TYPE, controlType.Equals(ControlType.SENSOR));
			broadcastControlChanged();
		}
	}
	public static ControlType getControlType() {
		return controlType;
	}
	private static void broadcastControlChanged() {
		if(controlChanged != null)
			controlChanged(controlType);
	}

	void handleGameEnded() {
		Time.timeScale = 1;
	}

	void handleGameStarted() {
		// Gameplay runs at three times normal speed, and handleGameEnded sets the scale back to 1
		// on failure.
		Time.timeScale = 3;
	}

	void poolObjects() {
		new SerializableGO(Constants.energyPlatform, 5);
	}

	void OnApplicationQuit(){
		if(analyticsType == AnalyticsType.GOOGLE){
			GoogleAnalytics.Client.EndSession();
			GoogleAnalytics.Client.Send();
		}
	}
}
