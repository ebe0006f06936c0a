/*
 * Shows the UI widgets that match both the current screen and the current input device, reading
 * the static flags on SceneSetup and ControlManager.controlMode. SetWidgetsForControlMode first
 * disables every listed widget, then enables the PC or gamepad array of each screen whose
 * condition holds. It runs when the component is enabled, once more on the first Update, and on
 * every "SetHUD" or "ControlModeChanged" message. Each screen has one array per control mode, so a
 * widget wanted in both modes must be listed in both arrays.
 */
using UnityEngine;

public class ControlSpecificWidgets : MonoBehaviour {
	
	public UIWidget[] introScreenPCWidgets;
	public UIWidget[] introScreenGamepadWidgets;

	public UIWidget[] pauseScreenPCWidgets;
	public UIWidget[] pauseScreenGamepadWidgets;

	public UIWidget[] gamePCWidgets;
	public UIWidget[] gameGamepadWidgets;

	public UIWidget[] levelFinishedPcWidgets;
	public UIWidget[] levelFinishedGamepadWidgets;

	public UIWidget[] pcControlWidgets;
	public UIWidget[] gamepadControlWidgets;

	/// <summary>
	/// Lets Update run the refresh one time, picking up flag changes made after OnEnable but before
	/// the first frame.
	/// </summary>
	private bool firstUpdate = true;
	
	void OnEnable()
	{
		//set the correct hud elements based on the current control mode
		MessageManager.RegisterReceiver("SetHUD", new MessageManager.ReceiveMessage(SetWidgetsForControlMode));
		MessageManager.RegisterReceiver("ControlModeChanged", new MessageManager.ReceiveMessage(SetWidgetsForControlMode));
		SetWidgetsForControlMode ();
	}
	
	void OnDisable()
	{
		MessageManager.UnregisterReceiver("SetHUD", new MessageManager.ReceiveMessage(SetWidgetsForControlMode));
		MessageManager.UnregisterReceiver("ControlModeChanged", new MessageManager.ReceiveMessage(SetWidgetsForControlMode));
	}

	void Update()
	{
		if(firstUpdate)
		{
			SetWidgetsForControlMode();
			firstUpdate = false;
		}
	}

	//enable all the correct huds
	public void SetWidgetsForControlMode()
	{
		// Disabling everything first leaves only the set chosen below visible, whatever was shown
		// before.
		DisableAll();

		//intro screen
		if (!SceneSetup.gameplayStarted && !SceneSetup.paused)
		{	
			if (ControlManager.controlMode == ControlManager.ControlMode.PC)
			{	
				for (int i = 0; i < introScreenPCWidgets.Length; i++)
				{
					introScreenPCWidgets[i].enabled = true;
				}
			}
			else if (ControlManager.controlMode == ControlManager.ControlMode.GamePad)
			{	
				for (int i = 0; i < introScreenGamepadWidgets.Length; i++)
				{
					introScreenGamepadWidgets[i].enabled = true;
				}
			}
		}
		else if(!SceneSetup.paused && !SceneSetup.levelFinished)
		{
			if (ControlManager.controlMode == ControlManager.ControlMode.PC)
			{	
				for (int i = 0; i < gamePCWidgets.Length; i++)
				{	
					gamePCWidgets[i].enabled = true;
				}
			}
			else if (ControlManager.controlMode == ControlManager.ControlMode.GamePad)
			{
				for (int i = 0; i < gameGamepadWidgets.Length; i++)
				{	
					gameGamepadWidgets[i].enabled = true;
				}
			}
		}

		//pause screen
		if (SceneSetup.paused)
		{
			if (ControlManager.controlMode == ControlManager.ControlMode.PC)
			{	
				for (int i = 0; i < pauseScreenPCWidgets.Length; i++)
				{	
					pauseScreenPCWidgets[i].enabled = true;
				}
			}
			else if (ControlManager.controlMode == ControlManager.ControlMode.GamePad)
			{
				for (int i = 0; i < pauseScreenGamepadWidgets.Length; i++)
				{	
					pauseScreenGamepadWidgets[i].enabled = true;
				}
			}
		}

		//level finished screen
		if(SceneSetup.levelFinished)
		{
			if (ControlManager.controlMode == ControlManager.ControlMode.PC)
			{	
				for (int i = 0; i < levelFinishedPcWidgets.Length; i++)
				{	
					levelFinishedPcWidgets[i].enabled = true;
				}
			}
			else if (ControlManager.controlMode == ControlManager.ControlMode.GamePad)
			{
				for (int i = 0; i < levelFinishedGamepadWidgets.Length; i++)
				{	
					levelFinishedGamepadWidgets[i].enabled = true;
				}
			}
		}

		//controls in the bottom left
		if((SceneSetup.gameplayStarted && !SceneSetup.levelFinished && SceneSetup.showControls) || SceneSetup.paused)
		{
			if (ControlManager.controlMode == ControlManager.ControlMode.PC)
			{	
				for (int i = 0; i < pcControlWidgets.Length; i++)
				{
					pcControlWidgets[i].enabled = true;
				}
			}
			else if (ControlManager.controlMode == ControlManager.ControlMode.GamePad)
			{
				for (int i = 0; i < gamepadControlWidgets.Length; i++)
				{	
					gamepadControlWidgets[i].enabled = true;
				}
			}
		}

	}

	//turn off any  currently enaled hud widgets 
	public void DisableAll()
	{
		for (int i = 0; i < introScreenPCWidgets.Length; i++)
		{
			introScreenPCWidgets[i].enabled = false;
		}
		
		for (int i = 0; i < introScreenGamepadWidgets.Length; i++)
		{
			introScreenGamepadWidgets[i].enabled = false;
		}


		for (int i = 0; i < pauseScreenPCWidgets.Length; i++)
		{	
			pauseScreenPCWidgets[i].enabled = false;
		}

		for (int i = 0; i < pauseScreenGamepadWidgets.Length; i++)
		{	
			pauseScreenGamepadWidgets[i].enabled = false;
		}

		for (int i = 0; i < gamePCWidgets.Length; i++)
		{	
			gamePCWidgets[i].enabled = false;
		}
		
		for (int i = 0; i < gameGamepadWidgets.Length; i++)
		{	
			gameGamepadWidgets[i].enabled = false;
		}

		for (int i = 0; i < levelFinishedPcWidgets.Length; i++)
		{	
			levelFinishedPcWidgets[i].enabled = false;
		}

		for (int i = 0; i < levelFinishedGamepadWidgets.Length; i++)
		{	
			levelFinishedGamepadWidgets[i].enabled = false;
		}

		for (int i = 0; i < pcControlWidgets.Length; i++)
		{
			pcControlWidgets[i].enabled = false;
		}
		for (int i = 0; i < gamepadControlWidgets.Length; i++)
		{	
			gamepadControlWidgets[i].enabled = false;
		}

	}


}
