/*
 * Holds global game state in static fields and sets up the run in Awake: settings, camera mode
 * from the command line, screen resolution and analytics logging. Update locks or frees the mouse
 * cursor based on the menu, pause and finish state, and resets headset orientation on a key press.
 * The loaded level name is refreshed on every level load.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {
	public const string menuLevelName = "Menu";
	public static bool InMenu = false;
	public static GameObject PlayerArcherObject;
	public static Archer PlayerArcher;
	
	public static string loadedLevelName = "StartScene";
	
	void Awake () {
		loadedLevelName = Application.loadedLevelName;
		
		SettingsManager.Init ();
		
		string[] args = System.Environment.GetCommandLineArgs ();
		string oculusRiftSetting = string.Empty;
		// Any of oculusvr, rift, ovr or oculusrift, in any letter case, selects CameraMode.Oculus;
		// the last one found is kept for the start log.
		for (int i = 0; i < args.Length; i++) {
			if (args[i].ToLower () == "oculusvr") {
				oculusRiftSetting = args[i].ToLower ();
				CameraManager.CurrentCameraMode = CameraManager.CameraMode.Oculus;
			} else if (args[i].ToLower () == "rift") {
				oculusRiftSetting = args[i].ToLower ();
				CameraManager.CurrentCameraMode = CameraManager.CameraMode.Oculus;
			} else if (args[i].ToLower () == "ovr") {
				oculusRiftSetting = args[i].ToLower ();
				CameraManager.CurrentCameraMode = CameraManager.CameraMode.Oculus;
			} else if (args[i].ToLower () == "oculusrift") {
				oculusRiftSetting = args[i].ToLower ();
				CameraManager.CurrentCameraMode = CameraManager.CameraMode.Oculus;
			}
		}
		if (CameraManager.CurrentCameraMode == CameraManager.CameraMode.Oculus) {
			Screen.SetResolution (1280, 800, true);
		} else {
			Resolution[] resolutions = Screen.resolutions;
			if (PlayerPrefs.HasKey ("ResWidth") && PlayerPrefs.HasKey ("ResHeight")) {
				// Get Resolutions
				int resWidth = PlayerPrefs.GetInt ("ResWidth");
				int resHeight = PlayerPrefs.GetInt ("ResHeight");
				bool windowed = true;
				if (PlayerPrefs.HasKey ("Windowed")) {
					// A stored Windowed value of 0 makes the flag true; if the key is missing the
					// flag stays true and 0 is saved.
					windowed = PlayerPrefs.GetInt ("Windowed") == 0;
				} else {
					PlayerPrefs.SetInt ("Windowed", 0);
				}
				if (!windowed) {
					// When the flag is false and the saved height equals the last entry of
					// Screen.resolutions, 20 pixels are taken off, e.g. 1080 becomes 1060.
					if (resHeight == resolutions[resolutions.Length - 1].height) {
						resHeight -= 20;
					}
				}
				
				Screen.SetResolution (resWidth, resHeight, windowed);
			} else {
				// With no saved size, the last listed resolution is applied and stored, so later
				// runs take the branch above.
				Screen.SetResolution (resolutions[resolutions.Length - 1].width, resolutions[resolutions.Length - 1].height, true);
				PlayerPrefs.SetInt ("ResWidth", resolutions[resolutions.Length - 1].width);
				PlayerPrefs.SetInt ("ResHeight", resolutions[resolutions.Length - 1].height);
			}
		}
		
		// Analytics
		Analytics.Version = "1.0.1";
		
		// Get the Username first before initializing
		Analytics.Username = Analytics.EncyrptString (System.Environment.UserName);
		// Trims the processed user name to at most 31 characters.
		Analytics.Username = Analytics.Username.Substring (0, Mathf.Min (Analytics.Username.Length, 31));
		Analytics.ConnectGoogleAnalytics ("SoltaNix", "PA-GL", "UA-XXXXXXXX-X", "127.0.0.1");
		Analytics.SetupStatLogging ("http://stats.example/probablyarchery/statlog/addstat.php");
		Analytics.FullLog ("Start-Linux", CameraManager.CurrentCameraMode.ToString (), 2);
		if (CameraManager.CurrentCameraMode == CameraManager.CameraMode.Oculus)
			Analytics.FullLog ("StartOculus", oculusRiftSetting, 0);
	}
	
	void Update () {
		// Gamepad mode keeps the cursor locked even in menus; PC mode locks it only during active
		// play and frees it in menus, on pause or on the finish screen.
		if ((ControlManager.controlMode == ControlManager.ControlMode.GamePad || (!InMenu && !SceneSetup.paused && !SceneSetup.levelFinished))
			&& (Screen.lockCursor == false))
		{
			Screen.lockCursor = true;
		} else if ((InMenu || SceneSetup.paused || SceneSetup.levelFinished)
			&& ControlManager.controlMode == ControlManager.ControlMode.PC && Screen.lockCursor) {
			Screen.lockCursor = false;
		}
		
		// Reset Oculus orientation when R or the gamepad button is pressed
		if (Input.GetKeyUp (KeyCode.R) || Input.GetKeyUp (KeyCode.Joystick1Button6)) {
			CameraManager.ResetRiftOrientation (0);
		}
	}
	
	void OnLevelWasLoaded () {
		loadedLevelName = Application.loadedLevelName;
	}
	
	void OnApplicationQuit () {
		Analytics.FullLog ("Closing", Time.realtimeSinceStartup.ToString (), 0);
	}
}
