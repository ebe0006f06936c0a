/*
 * Switches the scene between Oculus and standard presentation and keeps a world-space HUD in front
 * of the rift controller. Update watches CameraManager's mode. On a change it sets the fixed time
 * step and starts a coroutine that, three frames later, flips isRift, the GUI camera and the two
 * object lists. LateUpdate re-places the HUD when rift mode begins and on each pause change. It
 * also re-places it every frame before gameplay or while paused when alwaysOrientBeforeGameplay is
 * set. The gameplay-start, won and lost messages all mark gameplay as started and re-place the
 * HUD.
 */
using UnityEngine;
using System.Collections;

public class RiftSetup : MonoBehaviour {
	public Transform riftController;
	public Transform guiParent;
	public Camera guiCamera;
	public GameObject[] enableForRift;
	public GameObject[] disableForRift;
	public bool alwaysOrientBeforeGameplay = true;
	public float fixedTimeStep = 0.016f;
	public float riftFixedTimeStep = 0.016f;
	
	private bool isRift;
	/// <summary>
	/// Holds isRift as of the previous LateUpdate, so a false-to-true change triggers a one-time
	/// HUD placement.
	/// </summary>
	private bool wasRift;
	private bool gameplayStarted;
	private bool wasPaused;
	/// <summary>
	/// HUD position in the rift controller's local space, 0.85 units along its forward axis.
	/// </summary>
	private Vector3 guiOffset = new Vector3(0.0f,0.0f,0.85f);
	public bool showingHud = true;
	
	private void OnEnable () {
		StartCoroutine(SetForNotRift());
		
		MessageManager.RegisterReceiver("GameplayStart",new MessageManager.ReceiveMessage(GameplayStarted));
		MessageManager.RegisterReceiver("LostLevel",new MessageManager.ReceiveMessage(GameplayStarted));
		MessageManager.RegisterReceiver("WonLevel",new MessageManager.ReceiveMessage(GameplayStarted));
	}
	
	private void OnDisable () {
		MessageManager.UnregisterReceiver("GameplayStart",new MessageManager.ReceiveMessage(GameplayStarted));
		MessageManager.UnregisterReceiver("LostLevel",new MessageManager.ReceiveMessage(GameplayStarted));
		MessageManager.UnregisterReceiver("WonLevel",new MessageManager.ReceiveMessage(GameplayStarted));
	}
	
	private void Update () {
		bool isNowRift = CameraManager.CurrentCameraMode == CameraManager.CameraMode.Oculus;
		if (isNowRift && !isRift) {
			StartCoroutine(SetForRift());
			// The fixed step changes immediately, not after the three-frame delay of the
			// coroutine.
			Time.fixedDeltaTime = riftFixedTimeStep;
		} else if (!isNowRift && isRift) {
			StartCoroutine(SetForNotRift());
			Time.fixedDeltaTime = fixedTimeStep;
		}
	}
	
	private void LateUpdate () {
		// Releasing H while Right Shift and Right Control are held toggles the GUI camera.
		if (Input.GetKeyUp(KeyCode.H)) {
			if (Input.GetKey(KeyCode.RightShift) && Input.GetKey(KeyCode.RightControl)) {
				showingHud = !showingHud;
				guiCamera.enabled = showingHud;
			}
		}
		
		if (isRift) {
			if (!wasRift || (alwaysOrientBeforeGameplay && (SceneSetup.paused || !gameplayStarted))) {
				StartCoroutine(SetPositionAndRotation());
			}
			
			if (wasPaused != SceneSetup.paused) {
				StartCoroutine(SetPositionAndRotation());
			}
			
			wasPaused = SceneSetup.paused;
		}
		
		wasRift = isRift;
	}
	
	private void GameplayStarted () {
		gameplayStarted = true;
		StartCoroutine(SetPositionAndRotation());
	}
	
	/// <summary>
	/// Places the HUD now and again three frames later.
	/// </summary>
	public void RepositionHUD () {
		StartCoroutine(SetPositionAndRotation());
		guiParent.position = riftController.TransformPoint(guiOffset);
		guiParent.rotation = riftController.rotation;
	}
	
	/// <summary>
	/// Three frames after starting, places the HUD at guiOffset in the controller's space and
	/// copies the controller's rotation.
	/// </summary>
	private IEnumerator SetPositionAndRotation () {
		yield return null;
		yield return null;
		yield return null;
		
		guiParent.position = riftController.TransformPoint(guiOffset);
		guiParent.rotation = riftController.rotation;
	}
	
	private IEnumerator SetForRift () {
		yield return null;
		yield return null;
		yield return null;
		
		isRift = true;
		guiCamera.enabled = false;
		guiCamera.GetComponent<UICamera>().enabled = false;
		
		for(int i = 0; i < enableForRift.Length; i++){
			enableForRift[i].SetActive(true);
		}
		
		for(int i = 0; i < disableForRift.Length; i++){
			disableForRift[i].SetActive(false);
		}
	}
	
	private IEnumerator SetForNotRift () {
		yield return null;
		yield return null;
		yield return null;
		
		isRift = false;
		guiCamera.enabled = true;
		guiCamera.GetComponent<UICamera>().enabled = true;
		
		for(int i = 0; i < enableForRift.Length; i++){
			enableForRift[i].SetActive(false);
		}
		
		for(int i = 0; i < disableForRift.Length; i++){
			disableForRift[i].SetActive(true);
		}
	}
}
