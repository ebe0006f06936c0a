/*
 * Places a cursor mesh just past the near clip plane under the mouse. It shows only with mouse
 * control while in a menu or paused, and maps the mouse into one half of a side-by-side split
 * screen.
 */
using UnityEngine;

public class FollowCursor : MonoBehaviour {
	Transform thisTransform;
	public Camera cameraLeft;
	public Camera cameraRight;
	public bool rightSide;
	MeshRenderer meshRenderer;

	void  OnEnable (){
		meshRenderer = GetComponent<MeshRenderer>();
		thisTransform = transform;
	}

	void  LateUpdate (){
		if ((ControlManager.controlMode == ControlManager.ControlMode.GamePad) || (!GameManager.InMenu && !SceneSetup.paused))
		{
			meshRenderer.enabled = false;
			return;
		}
		meshRenderer.enabled = true;
		Vector3 mousePosition = Input.mousePosition;
		// Halving x fits the full screen width into the left half. On a 1600-wide screen, mouse x
		// 800 becomes 400, and the right side adds 800 to reach 1200.
		mousePosition.x *= 0.5f;
		mousePosition.z = cameraLeft.nearClipPlane + 0.1f;
		Vector3 worldPosition;
		if (rightSide)
		{
			mousePosition.x += Screen.width*0.5f;
			worldPosition = cameraRight.ScreenToWorldPoint(mousePosition);
		}
		else
		{
			worldPosition = cameraLeft.ScreenToWorldPoint(mousePosition);
		}
		thisTransform.position = worldPosition;
	}
}
