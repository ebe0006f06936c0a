/*
 * Sets up per-level state and runs the pause, win, loss and restart flow. Awake resets the static
 * flags other scripts read, copies gravity and target settings into statics, and hands the camera
 * rigs to CameraManager. Pause saves the camera base pose, moves the camera to pausePosition a
 * frame later and stops time; Unpause restores both. Win and loss mark the level finished and
 * toggle their object lists.
 */
using UnityEngine;
using System.Collections;

public class SceneSetup : MonoBehaviour {
	public Transform cameraBase;
	
	// standard
	public GameObject[] standardCameraObject;
	
	// oculus
	public GameObject[] oculusCameraObject;
	public Camera[] oculusLeftCameras;
	public Camera[] oculusRightCameras;
	public GameObject standardOculus;
	
	public GameObject ssOculus;
	public Camera[] ssOculusLeftCameras;
	public Camera[] ssOculusRightCameras;
	private bool superSampled = false;
	
	public Vector3 gravity = new Vector3(0.0f, -9.81f, 0.0f);
	public bool noGravityOnTargets = true;
	public float volume = 1.0f;
	
	private OVRCameraController ovrCameraController;

	public bool inMenu;
	
	public bool setGravityOnHitTargets;
	/// <summary>
	/// Static copies of the inspector settings, written in Awake so other code can read them
	/// without a reference to this component.
	/// </summary>
	public static bool NoGravityOnTargets = true;
	public static bool SetGravityOnHitTargets;
	public static bool showControls = true;
	
	public bool allowFastForward;
	
	private Archer[] allArchers;
	
	public static bool paused;
	public bool startsImmediately;
	public static bool gameplayStarted;
	public static bool levelFinished;
	private Vector3 unpausePosition;
	private Quaternion unpauseRotation;
	public Transform pausePosition;
	public GameObject[] showWhenWon;
	public GameObject[] showWhenLost;
	public GameObject[] showWhenPaused;
	public GameObject[] hideWhenWon;
	public GameObject[] hideWhenLost;
	public GameObject[] hideWhenPaused;
	
	private void Awake () {
		gameplayStarted = startsImmediately;
		paused = false;
		levelFinished = false;
		
		GameManager.InMenu = inMenu;
		
		SetGravityOnHitTargets = setGravityOnHitTargets;
		NoGravityOnTargets = noGravityOnTargets;
		Physics.gravity = gravity;
		
		CameraManager.SetCameraBase(cameraBase);
		// Requires oculusCameraObject to have at least one entry.
		CameraManager.RiftBase = oculusCameraObject[0].transform;
		
		CameraManager.StandardCamera = standardCameraObject;
		CameraManager.OculusCamera = oculusCameraObject;
		CameraManager.ActivateCamera();
		
		AudioListener.volume = volume;

		ovrCameraController = FindObjectOfType(typeof(OVRCameraController)) as OVRCameraController;
	}

	private void OnEnable () {
		// Archers are gathered once here, so ones created later are not reached by the
		// camera-distance calls.
		allArchers = (Archer[])FindObjectsOfType(typeof(Archer));
		MessageManager.RegisterReceiver("WonLevel",new MessageManager.ReceiveMessage(WonLevel));
		MessageManager.RegisterReceiver("LostLevel",new MessageManager.ReceiveMessage(LostLevel));
		MessageManager.RegisterReceiver("SettingChanged",new MessageManager.ReceiveMessage(SettingsChanged));
		
		// Reads the stored setting now as well as on each later SettingChanged message.
		SettingsChanged();
	}
	
	private void OnDisable () {
		AudioListener.volume = 1.0f;
		MessageManager.UnregisterReceiver("WonLevel",new MessageManager.ReceiveMessage(WonLevel));
		MessageManager.UnregisterReceiver("LostLevel",new MessageManager.ReceiveMessage(LostLevel));
		MessageManager.UnregisterReceiver("SettingChanged",new MessageManager.ReceiveMessage(SettingsChanged));
	}
	
	private void SettingsChanged () {
		if (PlayerPrefs.HasKey("ConHelp")) {
			// Only the value 1 counts as on; with no stored key, showControls keeps its current
			// value.
			showControls = PlayerPrefs.GetInt("ConHelp") == 1;
		}
	}
	
	private void Update () {
		// Escape or pad button 7 toggles pause, except in the Menu scene or while options are
		// showing; a finished level cannot be paused.
		if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(KeyCode.Joystick1Button7)) {
			if (GameManager.loadedLevelName != "Menu") {
				if (!Menu.showingOptions) {
					if (paused) {
						Unpause();
					} else if (!levelFinished) {
						Pause();
					}
				}
			}
		}
		
		// Unpause runs first so time scale is back at 1 and paused is cleared before the next
		// scene loads.
		if (paused || levelFinished) {
			if (Input.GetKeyUp(KeyCode.Return) || Input.GetKeyUp(KeyCode.KeypadEnter) || Input.GetKeyUp(KeyCode.Joystick1Button1)) {
				Unpause();
				Application.LoadLevel("Menu");
			} else if (Input.GetKeyUp(KeyCode.Backspace) || Input.GetKeyUp(KeyCode.Joystick1Button3)) {
				Unpause();
				Application.LoadLevel(Application.loadedLevelName);
			}
		}
			
		// Holding the right arrow runs at 5x; otherwise the pad axis scales speed, e.g. an axis of
		// 0.6 gives 3x, and below 0.1 speed returns to 1.
		if (allowFastForward && !paused) {
			float axis = Input.GetAxis("Joy-Horizontal1");
			
			if (Input.GetKey(KeyCode.RightArrow)) {
				Time.timeScale = 5.0f;
			} else if (axis > 0.1f) {
				Time.timeScale = Mathf.Clamp01(axis) * 5.0f;
			} else if (Time.timeScale != 1.0f) {
				Time.timeScale = 1.0f;
			}
		}
	}
	
	public void AllowFastForward () {
		allowFastForward = true;
	}
	public void DisallowFastForward () {
		allowFastForward = false;
		if (Time.timeScale > 1.0f) {
			Time.timeScale = 1.0f;
		}
	}
	
	public void SetArchersToFarCamera () {
		for(int i = 0; i < allArchers.Length; i++){
			allArchers[i].SetForFarCamera();
		}
	}
	
	public void SetArchersToCloseCamera () {
		for(int i = 0; i < allArchers.Length; i++){
			allArchers[i].SetForCloseCamera();
		}
	}
	
	public void WonLevel () {
		Analytics.FullLog("Won",GameManager.loadedLevelName,0);
		
		levelFinished = true;
		MessageManager.SendMessage("SetHUD");
		
		for(int i = 0; i < showWhenWon.Length; i++){
			showWhenWon[i].SetActive(true);
		}
		
		for(int i = 0; i < hideWhenWon.Length; i++){
			hideWhenWon[i].SetActive(false);
		}
	}
	
	public void LostLevel () {
		Analytics.FullLog("Lost",GameManager.loadedLevelName,0);
		
		levelFinished = true;
		MessageManager.SendMessage("SetHUD");
		
		for(int i = 0; i < showWhenLost.Length; i++){
			showWhenLost[i].SetActive(true);
		}
		
		for(int i = 0; i < hideWhenLost.Length; i++){
			hideWhenLost[i].SetActive(false);
		}
	}
	
	public void Pause () {
		paused = true;
		// Saves the camera base pose so Unpause can return it from the pause view.
		unpausePosition = CameraManager.CameraBase.position;
		unpauseRotation = CameraManager.CameraBase.rotation;
		// The camera moves a frame later; the coroutine still resumes at time scale 0 because null
		// yields wait on frames, not scaled time.
		StartCoroutine(SetPauseCamera());
		Screen.lockCursor = false;
		MessageManager.SendMessage("SetHUD");
		MessageManager.SendMessage("Paused");
		
		for(int i = 0; i < showWhenPaused.Length; i++){
			showWhenPaused[i].SetActive(true);
		}
		
		Time.timeScale = 0.0f;
	}
	
	/// <summary>
	/// Also called before scene loads from the menu and restart paths, resetting time scale, cursor
	/// lock and the pause objects.
	/// </summary>
	public void Unpause () {
		Time.timeScale = 1.0f;
		paused = false;
		CameraManager.CameraBase.position = unpausePosition;
		CameraManager.CameraBase.rotation = unpauseRotation;
		Screen.lockCursor = true;
		MessageManager.SendMessage("SetHUD");
		MessageManager.SendMessage("Unpaused");
		
		for(int i = 0; i < showWhenPaused.Length; i++){
			showWhenPaused[i].SetActive(false);
		}
	}
	
	private IEnumerator SetPauseCamera () {
		yield return null;
		
		CameraManager.CameraBase.position = pausePosition.position;
		CameraManager.CameraBase.rotation = pausePosition.rotation;
	}
	
	public void GameplayStart () {
		// Fast-forward ends when gameplay begins; the GameplayStart message also makes RiftSetup
		// re-place its HUD.
		DisallowFastForward();
		
		gameplayStarted = true;
		MessageManager.SendMessage("SetHUD");
		MessageManager.SendMessage("GameplayStart");
	}
	
	public void ButtonMenu () {
		if (!Menu.showingOptions) {
			// These buttons act only in menu mode, while paused or after the level ends, and never
			// while options are showing.
			if (GameManager.InMenu || paused || levelFinished) {
				Unpause();
				Application.LoadLevel("Menu");
			}
		}
	}
	
	public void ButtonBackToGame () {
		if (!Menu.showingOptions) {
			if (GameManager.InMenu || paused || levelFinished) {
				Unpause();
			}
		}
	}
	
	public void ButtonRestartLevel () {
		if (!Menu.showingOptions) {
			if (GameManager.InMenu || paused || levelFinished) {
				Analytics.FullLog("RestartLevel",GameManager.loadedLevelName,0);
				
				Unpause();
				Application.LoadLevel(Application.loadedLevelName);
			}
		}
	}
}
