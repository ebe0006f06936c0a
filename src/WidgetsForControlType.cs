/*
 * Shows the UI widgets for the current ControlManager control mode and hides the other set,
 * recomputing on enable and on each ControlModeChanged message.
 */
using UnityEngine;

public class WidgetsForControlType : MonoBehaviour
{
	public UIWidget[] pcControlWidgets;
	public UIWidget[] gamepadControlWidgets;

	private void OnEnable()
	{
		MessageManager.RegisterReceiver("ControlModeChanged", new MessageManager.ReceiveMessage(SetWidgetsForControlMode));

		SetWidgetsForControlMode();
	}

	private void OnDisable()
	{
		MessageManager.UnregisterReceiver("ControlModeChanged", new MessageManager.ReceiveMessage(SetWidgetsForControlMode));
	}

	public void SetWidgetsForControlMode()
	{
		// Everything is switched off first so the set for the previous mode does not stay visible;
		// a mode other than PC or GamePad leaves all widgets off.
		DisableAll ();

		if(ControlManager.controlMode == ControlManager.ControlMode.PC)
		{
			for(int x = 0; x < pcControlWidgets.Length; ++x)
			{
				pcControlWidgets[x].enabled = true;
			}
		}
		else if(ControlManager.controlMode == ControlManager.ControlMode.GamePad)
		{
			for(int x = 0; x < gamepadControlWidgets.Length; ++x)
			{
				gamepadControlWidgets[x].enabled = true;
			}
		}
	}

	public void DisableAll()
	{
		for(int x = 0; x < pcControlWidgets.Length; ++x)
		{
			pcControlWidgets[x].enabled = false;
		}
		
		for(int x = 0; x < gamepadControlWidgets.Length; ++x)
		{
			gamepadControlWidgets[x].enabled = false;
		}
	}


}
