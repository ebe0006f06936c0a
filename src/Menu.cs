/*
 * Drives the main and pause menus. It shows the saved graphics, help and music settings, downloads
 * a news line with an optional link, and turns gamepad input into NGUI selection and clicks.
 * Update works in one of two modes, chosen by the static showingOptions flag: in options
 * navigation the vertical stick steps through optionsHorizontal and the horizontal stick nudges
 * the music slider; on the main menu an eight-way stick selector picks a level button and moves
 * the A-button prompt onto it. Each settings handler stores its value in PlayerPrefs and then
 * calls SettingsManager.SettingChanged.
 */
using System;
using UnityEngine;

public class Menu : MonoBehaviour
{
	public UICheckbox windowCheckbox;
	public UICheckbox ssaoCheckbox;
	public UICheckbox lightShaftCheckbox;
	public UICheckbox aaCheckbox;
	public UICheckbox controlsHelpCheckbox;
	public UISlider musicVolumeSlider;
	public GameObject targetsButton;
	public GameObject wtellButton;
	public GameObject BerserkerButton;
	public GameObject ramboButton;
	public GameObject hordeButton;
	public GameObject moonButton;
	public GameObject hangmanButton;
	public GameObject spaceButton;
	public GameObject optionsButton;
	public GameObject optionsBackButton;
	public GameObject quitButton;
	public GameObject steamButton;
	public GameObject aButton;
	public GameObject riftButton;
	/// <summary>
	/// Position of the A-button prompt in the local space of the selected level button.
	/// </summary>
	private float aButtomOffsetX = 100f;
	private float aButtomOffsetY = 145f;
	/// <summary>
	/// Static, so it survives scene loads; Awake resets it for each menu.
	/// </summary>
	public static bool showingOptions;
	/// <summary>
	/// True while the stick is outside its dead zone, so a held vertical push steps only one row.
	/// </summary>
	private bool pressingDirection;
	/// <summary>
	/// Sector index from the previous frame; the prompt is moved only when this changes.
	/// </summary>
	private int previousSelected;
	public GameObject[] optionsHorizontal;
	public UISlider musicSlider;
	public UIPopupList resolutionPopup;
	public GameObject popupBackSprite;
	/// <summary>
	/// Index into optionsHorizontal; the value 5 is the row the stick adjusts as music volume.
	/// </summary>
	private int optionSelected;
	public static GameObject LeftWristLabel;
	public static GameObject LeftElbowLabel;
	public static GameObject LeftShoulderLabel;
	public static GameObject RightWristLabel;
	public static GameObject RightElbowLabel;
	public static GameObject RightShoulderLabel;
	public bool isMainMenu;
	public UILabel netTextLabel;
	/// <summary>
	/// Static, so a downloaded link stays available after a scene load.
	/// </summary>
	private static string NetTextURL = string.Empty;
	private static string NetText = string.Empty;
	
	private void Awake()
	{
		// GameManager.InMenu is true only for the main menu instance; the pause menu sets it
		// false.
		GameManager.InMenu = isMainMenu;
		showingOptions = false;
	}
	
	private void OnEnable()
	{
		windowCheckbox.isChecked = !Screen.fullScreen;
		// Missing keys get defaults here (SSAO off; light shafts, anti-aliasing and controls help
		// on; full music volume), so the reads below and later reads agree.
		if (!PlayerPrefs.HasKey("SSAO"))
		{
			PlayerPrefs.SetInt("SSAO", 0);
		}
		if (!PlayerPrefs.HasKey("LShafts"))
		{
			PlayerPrefs.SetInt("LShafts", 1);
		}
		if (!PlayerPrefs.HasKey("FXAA"))
		{
			PlayerPrefs.SetInt("FXAA", 1);
		}
		if (!PlayerPrefs.HasKey("ConHelp"))
		{
			PlayerPrefs.SetInt("ConHelp", 1);
		}
		if (!PlayerPrefs.HasKey("MVol"))
		{
			PlayerPrefs.SetFloat("MVol", 1f);
		}
		ssaoCheckbox.isChecked = (PlayerPrefs.GetInt("SSAO", 0) == 1);
		lightShaftCheckbox.isChecked = (PlayerPrefs.GetInt("LShafts", 1) == 1);
		// The anti-aliasing checkbox is optional and may be unassigned.
		if (aaCheckbox)
		{
			aaCheckbox.isChecked = (PlayerPrefs.GetInt("FXAA", 1) == 1);
		}
		controlsHelpCheckbox.isChecked = (PlayerPrefs.GetInt("ConHelp", 1) == 1);
		musicVolumeSlider.sliderValue = PlayerPrefs.GetFloat("MVol", 1f);
		// Fetches a text file whose name includes Analytics.Version; the reply arrives later in
		// NetTextFound.
		NetConnection.Instance.LoadURL("http://studio.example/probablyarchery/nettext-" + Analytics.Version + ".txt", NetTextFound);
	}
	
	private void NetTextFound(bool success, string result, byte[] resultsBytes, string callbackText)
	{
		// The success flag is not checked; null, empty or semicolon-free text leaves the label
		// unchanged.
		if (result == null || result.Length == 0 || !result.Contains(";"))
		{
			return;
		}
		string[] parts = result.Split(';');
		// Needs exactly one semicolon, in the form link;label; text such as "a;b;c" gives three
		// parts and is ignored.
		if (parts.Length != 2)
		{
			return;
		}
		NetTextURL = parts[0];
		// A literal backslash followed by n in the downloaded text becomes a real line break in
		// the label.
		netTextLabel.text = parts[1].Replace("\\n", "\n");
	}
	
	private void Update()
	{
		// Both stick axes are read once per frame and shared by both modes.
		float horizontal = Input.GetAxis("Joy-Horizontal1");
		float vertical = Input.GetAxis("Joy-Vertical1");
		if (showingOptions)
		{
			// Button 2 in options clicks Back and leaves options mode.
			if (Input.GetKeyDown(KeyCode.Joystick1Button2))
			{
				optionsBackButton.SendMessage("OnClick");
				showingOptions = false;
			}
			else if (Input.GetKeyDown(KeyCode.Joystick1Button0))
			{
				if (UICamera.selectedObject)
				{
					UICamera.selectedObject.SendMessage("OnClick");
					if (optionSelected == 0)
					{
						resolutionPopup.SendMessage("OnKey", KeyCode.DownArrow);
						resolutionPopup.SendMessage("OnKey", KeyCode.DownArrow);
						resolutionPopup.SendMessage("OnKey", KeyCode.UpArrow);
					}
				}
			}
			else if (resolutionPopup.isOpen && Input.GetKeyDown(KeyCode.Joystick1Button1))
			{
				resolutionPopup.SendMessage("OnSelect", false);
				MessageManager.SendMessage("ResHit");
				SelectOption();
			}
			// The backing sprite follows the popup's open state every frame.
			popupBackSprite.SetActive(resolutionPopup.isOpen);
			bool moveRight = false;
			bool moveLeft = false;
			bool moveUp = false;
			bool moveDown = false;
			// Horizontal input takes priority over vertical: a stick at (0.8, -0.9) sets only the
			// moveRight flag. Positive vertical is up, negative is down.
			if (Mathf.Abs(horizontal) > 0.5f)
			{
				if (horizontal < -0.5f)
				{
					moveLeft = true;
				}
				else
				{
					moveRight = true;
				}
			}
			else if (Mathf.Abs(vertical) > 0.5f)
			{
				if (vertical < -0.5f)
				{
					moveDown = true;
				}
				else
				{
					moveUp = true;
				}
			}
			if (moveRight || moveLeft || moveUp || moveDown)
			{
				// Vertical steps happen only on the frame the stick leaves neutral, while left and
				// right repeat every frame they are held, moving the slider 0.01 each time.
				if (!pressingDirection)
				{
					if (moveUp)
					{
						SelectUp();
					}
					if (moveDown)
					{
						SelectDown();
					}
				}
				if (moveLeft)
				{
					SelectLeft();
				}
				if (moveRight)
				{
					SelectRight();
				}
				pressingDirection = true;
			}
			else
			{
				pressingDirection = false;
			}
		}
		else
		{
			// Button 2 opens options only when paused or on the main menu, and always starts at
			// the first option.
			if (Input.GetKeyDown(KeyCode.Joystick1Button2) && (SceneSetup.paused || isMainMenu))
			{
				showingOptions = true;
				optionsButton.SendMessage("OnClick");
				optionSelected = 0;
				SelectOption();
				return;
			}
			if (isMainMenu)
			{
				if (Input.GetKeyDown(KeyCode.Joystick1Button1))
				{
					quitButton.SendMessage("OnClick");
				}
				else if (Input.GetKeyDown(KeyCode.Joystick1Button3))
				{
					steamButton.SendMessage("OnClick");
				}
				// Stick selection of levels runs only in gamepad control mode.
				if (ControlManager.controlMode != ControlManager.ControlMode.GamePad)
				{
					return;
				}
				// Stick magnitude must exceed 0.4, otherwise the selection is cleared below.
				float stickMagnitude = Mathf.Sqrt(horizontal * horizontal + vertical * vertical);
				if (stickMagnitude > 0.4f)
				{
					// Atan2(x, y) gives degrees clockwise from stick-up, and negatives wrap into 0
					// to 360. Straight up gives 0 (targets), right gives 90 (Berserker), left
					// gives -90, which wraps to 270 (hangman). The eight sectors are 45 degrees
					// wide; an angle exactly on a boundary such as 22.5 matches no range and lands
					// in the last branch.
					float angle = Mathf.Atan2(horizontal, vertical) * Mathf.Rad2Deg;
					if (angle < 0f)
					{
						angle = 360f + angle;
					}
					bool levelSelected = false;
					int sector = -1;
					if (angle > 337.5f || angle < 22.5f)
					{
						sector = 0;
						UICamera.selectedObject = targetsButton;
						levelSelected = true;
					}
					else if (angle > 22.5f && angle < 67.5f)
					{
						sector = 1;
						UICamera.selectedObject = wtellButton;
						levelSelected = true;
					}
					else if (angle > 67.5f && angle < 112.5f)
					{
						sector = 2;
						UICamera.selectedObject = BerserkerButton;
						levelSelected = true;
					}
					else if (angle > 112.5f && angle < 157.5f)
					{
						sector = 3;
						UICamera.selectedObject = ramboButton;
						levelSelected = true;
					}
					else if (angle > 157.5f && angle < 202.5f)
					{
						sector = 4;
						UICamera.selectedObject = hordeButton;
						levelSelected = true;
					}
					else if (angle > 202.5f && angle < 247.5f)
					{
						sector = 5;
						UICamera.selectedObject = moonButton;
						levelSelected = true;
					}
					else if (angle > 247.5f && angle < 292.5f)
					{
						sector = 6;
						UICamera.selectedObject = hangmanButton;
						levelSelected = true;
					}
					else
					{
						sector = 7;
						UICamera.selectedObject = spaceButton;
						levelSelected = true;
					}
					// A level starts when button 0 is released while the stick points into a
					// sector.
					if (sector >= 0 && Input.GetKeyUp(KeyCode.Joystick1Button0))
					{
						UICamera.selectedObject.SendMessage("OnClick");
					}
					// The prompt is first placed under the button's parent so its 55 scale is set
					// in that space; Unity keeps world scale on reparenting, so the button's own
					// scale does not change the prompt's size.
					if (levelSelected && sector != previousSelected)
					{
						aButton.transform.parent = UICamera.selectedObject.transform.parent;
						aButton.transform.localScale = new Vector3(55f, 55f, 1f);
						aButton.transform.parent = UICamera.selectedObject.transform;
						aButton.transform.localPosition = new Vector3(aButtomOffsetX, aButtomOffsetY, -1f);
					}
					previousSelected = sector;
					aButton.SetActive(true);
				}
				else
				{
					// Inside the dead zone, nothing is selected and the prompt is hidden.
					UICamera.selectedObject = null;
					aButton.SetActive(false);
				}
			}
		}
	}
	
	/// <summary>
	/// With the popup open, the stick moves inside the popup; otherwise the row wraps, so with six
	/// options 0 goes to 5.
	/// </summary>
	public void SelectUp()
	{
		if (resolutionPopup.isOpen)
		{
			resolutionPopup.SendMessage("OnKey", KeyCode.UpArrow);
			return;
		}
		optionSelected--;
		if (optionSelected < 0)
		{
			optionSelected = optionsHorizontal.Length - 1;
		}
		SelectOption();
	}
	
	/// <summary>
	/// Wraps from the last option back to 0.
	/// </summary>
	public void SelectDown()
	{
		if (resolutionPopup.isOpen)
		{
			resolutionPopup.SendMessage("OnKey", KeyCode.DownArrow);
			return;
		}
		optionSelected++;
		if (optionSelected > optionsHorizontal.Length - 1)
		{
			optionSelected = 0;
		}
		SelectOption();
	}
	
	public void SelectOption()
	{
		UICamera.selectedObject = optionsHorizontal[optionSelected];
	}
	
	/// <summary>
	/// Only the row at index 5 responds to left and right, lowering the music volume by 0.01 per
	/// frame held.
	/// </summary>
	public void SelectLeft()
	{
		if (optionSelected == 5)
		{
			musicVolumeSlider.sliderValue -= 0.01f;
		}
	}
	
	public void SelectRight()
	{
		if (optionSelected == 5)
		{
			musicVolumeSlider.sliderValue += 0.01f;
		}
	}
	
	private void DumbStart()
	{
		// Loads a random level name supplied by ProbablyArcheryDefinitions.
		Application.LoadLevel(ProbablyArcheryDefinitions.GetRandomDumbLevel());
	}
	
	private void Multiplayer()
	{
		// Hosts a server with fixed name, game type and map.
		NetworkManager.HostServer("Test Server", "Siege", "Map1");
	}
	
	private void Exit()
	{
		// Logs the time since start-up, disconnects from the network, then quits.
		Analytics.FullLog("Exit", Time.realtimeSinceStartup.ToString(), 0);
		NetworkManager.Disconnect();
		Application.Quit();
	}
	
	private void Targets()
	{
		// Each level method logs StartLevel with the scene name and then loads the scene of the
		// same name.
		Analytics.FullLog("StartLevel", "Targets", 0);
		Application.LoadLevel("Targets");
	}
	
	private void ChargingGuy()
	{
		Analytics.FullLog("StartLevel", "ChargingGuy", 0);
		Application.LoadLevel("ChargingGuy");
	}
	
	private void Hangman()
	{
		Analytics.FullLog("StartLevel", "Hangman", 0);
		Application.LoadLevel("Hangman");
	}
	
	private void Horde()
	{
		Analytics.FullLog("StartLevel", "Horde", 0);
		Application.LoadLevel("Horde");
	}
	
	private void Space()
	{
		Analytics.FullLog("StartLevel", "Space", 0);
		Application.LoadLevel("Space");
	}
	
	private void Rambo()
	{
		Analytics.FullLog("StartLevel", "Rambo", 0);
		Application.LoadLevel("Rambo");
	}
	
	private void Moon()
	{
		Analytics.FullLog("StartLevel", "Moon", 0);
		Application.LoadLevel("Moon");
	}
	
	private void WTell()
	{
		Analytics.FullLog("StartLevel", "WTell", 0);
		Application.LoadLevel("WTell");
	}
	
	private void Greenlight()
	{
		// Logs the time since start-up before opening the page in the browser.
		Analytics.FullLog("Greenlight", Time.realtimeSinceStartup.ToString(), 0);
		Application.OpenURL("http://studio.example/greenlight");
	}
	
	private void OptionButton()
	{
		Analytics.FullLog("Options", GameManager.loadedLevelName, 0);
		// The mouse path into options; the gamepad path also sets this flag in Update.
		showingOptions = true;
	}
	
	private void OptionBackButton()
	{
		showingOptions = false;
	}
	
	private void NetTextButton()
	{
		// Does nothing until NetTextFound has stored a link.
		if (NetTextURL != string.Empty)
		{
			Analytics.FullLog("Net Text URL", string.Empty, 0);
			Application.OpenURL(NetTextURL);
		}
	}
	
	public void OnMusicVolumeChange(float newVolume)
	{
		// Applies the volume at once and saves it under the same key that OnEnable reads.
		MusicManager.MusicVolume = newVolume;
		PlayerPrefs.SetFloat("MVol", newVolume);
		SettingsManager.SettingChanged();
	}
	
	public void OnSSAOChange()
	{
		// The checkbox state is logged as "1" or "0" and saved as the matching integer; the other
		// checkbox handlers follow the same pattern.
		Analytics.FullLog("SSAOChange", (!ssaoCheckbox.isChecked) ? "0" : "1", 0);
		PlayerPrefs.SetInt("SSAO", (!ssaoCheckbox.isChecked) ? 0 : 1);
		SettingsManager.SettingChanged();
	}
	
	public void OnLightShaftsChange()
	{
		Analytics.FullLog("LShaftsChange", (!lightShaftCheckbox.isChecked) ? "0" : "1", 0);
		PlayerPrefs.SetInt("LShafts", (!lightShaftCheckbox.isChecked) ? 0 : 1);
		SettingsManager.SettingChanged();
	}
	
	public void OnAAChange()
	{
		Analytics.FullLog("AAChange", (!aaCheckbox.isChecked) ? "0" : "1", 0);
		PlayerPrefs.SetInt("FXAA", (!aaCheckbox.isChecked) ? 0 : 1);
		SettingsManager.SettingChanged();
	}
	
	public void OnControlsHelpChange()
	{
		Analytics.FullLog("HelpChange", (!controlsHelpCheckbox.isChecked) ? "0" : "1", 0);
		PlayerPrefs.SetInt("ConHelp", (!controlsHelpCheckbox.isChecked) ? 0 : 1);
		SettingsManager.SettingChanged();
	}
	
	public void OnWindowedChange()
	{
		// Saves 1 when windowed; OnEnable reads the window state from Screen.fullScreen, not from
		// this key.
		Screen.fullScreen = !windowCheckbox.isChecked;
		PlayerPrefs.SetInt("Windowed", (!windowCheckbox.isChecked) ? 0 : 1);
		SettingsManager.SettingChanged();
	}
	
	public void DisableRift()
	{
		// Switching to Standard makes HUDLookAtForRift restore its starting rotation.
		CameraManager.CurrentCameraMode = CameraManager.CameraMode.Standard;
		CameraManager.ActivateCamera();
	}
}
