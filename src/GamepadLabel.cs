/*
 * Registers each arm-joint label in Menu's static fields by its own name and its parent's name,
 * then hides it; once shown, a label hides itself again after one second.
 */
using UnityEngine;

public class GamepadLabel : MonoBehaviour {
	float labelTime = 1f;
	
	void Awake () {
		if (name == "Label-Wrist" && transform.parent.name == "Anchor-Left") {
			Menu.LeftWristLabel = gameObject;
		}
		if (name == "Label-Elbow" && transform.parent.name == "Anchor-Left") {
			Menu.LeftElbowLabel = gameObject;
		}
		if (name == "Label-Shoulder" && transform.parent.name == "Anchor-Left") {
			Menu.LeftShoulderLabel = gameObject;
		}
		
		
		if (name == "Label-Wrist" && transform.parent.name == "Anchor-Right") {
			Menu.RightWristLabel = gameObject;
		}
		if (name == "Label-Elbow" && transform.parent.name == "Anchor-Right") {
			Menu.RightElbowLabel = gameObject;
		}
		if (name == "Label-Shoulder" && transform.parent.name == "Anchor-Right") {
			Menu.RightShoulderLabel = gameObject;
		}
		
		gameObject.SetActive (false);
	}
	
	void OnEnable () {
		Invoke ("DisableThis", labelTime);
	}
	/// <summary>
	/// Cancelling the pending hide means that re-enabling the label always restarts the full
	/// one-second timer.
	/// </summary>
	void OnDisable () {
		// Just in case
		CancelInvoke ("DisableThis");
	}
	
	void DisableThis () {
		gameObject.SetActive (false);
	}
}
