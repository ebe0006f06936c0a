/*
 * Maps the mouse position from viewport space into CameraManager's rift space and back through its
 * inverse, logs the three points, and draws a tiny sphere at the mapped point just past the near
 * clip plane.
 */
using UnityEngine;

public class TestRiftCameraCast : MonoBehaviour
{
	void OnDrawGizmos()
	{
		Vector2 mPos = (Vector2)camera.ScreenToViewportPoint(Input.mousePosition);

		Vector2 riftPos = CameraManager.ViewportSpaceToRiftSpace(mPos);

		Vector2 backPos = CameraManager.DistortionFnInverse2(riftPos);

		Debug.Log (mPos.x + "," + mPos.y + " -> " + riftPos.x + "," + riftPos.y + " -> " + backPos.x + "," + backPos.y);
		
		Gizmos.DrawSphere( camera.ViewportToWorldPoint( new Vector3(riftPos.x,riftPos.y, camera.nearClipPlane + 0.1f)) , 0.001f);
	}

	void LateUpdate()
	{
		Vector2 mPos = (Vector2)camera.ScreenToViewportPoint(Input.mousePosition);
		
		Vector2 riftPos = CameraManager.ViewportSpaceToRiftSpace(mPos);

		Vector3 pos = camera.ViewportToWorldPoint( new Vector3(riftPos.x,riftPos.y, camera.nearClipPlane + 0.1f));
	}	
}
