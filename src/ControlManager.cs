/*
 * Tracks whether the player is using keyboard and mouse or a gamepad, exposes the choice through
 * the static controlMode, and builds the shared static joystick response curve at startup. Update
 * watches only the inputs of the device not currently in use. When they cross a threshold it
 * switches mode and broadcasts "ControlModeChanged", which ControlSpecificWidgets listens for.
 */
using UnityEngine;

public class ControlManager : MonoBehaviour {
	
	public enum ControlMode {
		PC,//0
		GamePad//1
	}

	public AnimationCurve joystickCurveHey;
	public static AnimationCurve joystickCurve;
	public static bool HasUsedGamepad;

	//used in the inspector to create the joystick curve
	public AnimationCurve joystickCurvePositive = AnimationCurve.EaseInOut(-1, -1, 1, 1);
	public AnimationCurve joystickCurveNegative = AnimationCurve.EaseInOut(-1, -1, 1, 1);

	
	public static ControlMode controlMode = ControlMode.PC;

	//make sure to do all the awake things before the scene and it's menus wake up
	void Awake () {
		//create the new curve keyframe by keyframe 
		Keyframe[] kfs = new Keyframe[3];
		
		// Three keys map -1, 0 and 1 to themselves, and only the end tangents come from the
		// inspector curves, so their shapes bend the response between keys; joystickCurvePositive
		// needs at least two keys, as the EaseInOut default has.
		kfs[0] = new Keyframe(-1f, -1f);
		kfs[0].outTangent = joystickCurveNegative.keys[0].outTangent;
		
		kfs[1] = new Keyframe(0, 0);
		kfs[1].outTangent = 0;
		
		kfs[2] = new Keyframe(1f, 1f);
		kfs[2].inTangent = joystickCurvePositive.keys[1].inTangent;
		kfs[2].outTangent = joystickCurvePositive.keys[1].outTangent;
		
		joystickCurve = new AnimationCurve(kfs);
		joystickCurveHey = new AnimationCurve(kfs);	
	}

	//Check for any input from the controllers to set the mode 
	void Update () {
		if (controlMode == ControlMode.PC)
		{
			// Absolute values of all four stick axes are summed, so 0.15 and 0.1 on one stick give
			// 0.25, which is above 0.2 and switches the mode to gamepad.
			float sum = Mathf.Abs(Input.GetAxis("Joy-Horizontal1")) + Mathf.Abs(Input.GetAxis("Joy-Vertical1")) + Mathf.Abs(Input.GetAxis("Joy-Horizontal2")) + Mathf.Abs(Input.GetAxis("Joy-Vertical2"));
			if ( sum > 0.2f || Input.GetKeyDown(KeyCode.Joystick1Button0) || Input.GetKeyDown(KeyCode.Joystick1Button1) || Input.GetKeyDown(KeyCode.Joystick1Button2) || Input.GetKeyDown(KeyCode.Joystick1Button3)  || Input.GetKeyUp(KeyCode.Joystick1Button7) || Input.GetButtonDown("LeftBumper") || Input.GetButtonDown("RightBumper"))
			{
				controlMode = ControlMode.GamePad;
				MessageManager.SendMessage("ControlModeChanged");

				// HasUsedGamepad is static and never cleared here, so analytics logs only the
				// first switch to gamepad.
				if (!HasUsedGamepad)
				{
					Analytics.FullLog( "Gamepad", Time.realtimeSinceStartup.ToString(), 0 );
				}

				HasUsedGamepad = true;
			}
		}
		else
		{
			// Scaled by 100, so combined mouse movement above 0.01 in a frame switches back to PC.
			float mouseOffset = (Mathf.Abs(Input.GetAxis("Mouse X"))*100) + (Mathf.Abs(Input.GetAxis("Mouse Y"))*100);
			if (mouseOffset > 1 || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
			{
				controlMode = ControlMode.PC;
				MessageManager.SendMessage("ControlModeChanged");
			}
		}
	}
}
