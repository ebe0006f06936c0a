/*
 * Keeps a HUD element facing along the line from the Oculus camera rig while the camera mode is
 * Oculus, and restores its starting local rotation in any other mode. OnEnable captures the rig
 * transform and the starting pose.
 */
using UnityEngine;

public class HUDLookAtForRift : MonoBehaviour
{
	private Transform riftTransform;
	private Transform thisTransform;
	private Vector3 originalLocalPosition;
	private Quaternion originalLocalRotation;
	private string riftName = "OVRCameraController";
	
	private void OnEnable()
	{
		thisTransform = base.transform;
		riftTransform = CameraManager.RiftBase;
		originalLocalPosition = thisTransform.localPosition;
		originalLocalRotation = thisTransform.localRotation;
	}
	
	private void Update()
	{
		if (CameraManager.CurrentCameraMode != CameraManager.CameraMode.Oculus)
		{
			thisTransform.localRotation = originalLocalRotation;
		}
		else
		{
			// The forward axis points from the rig to this element, so the element turns as it
			// moves around the rig.
			thisTransform.rotation = Quaternion.LookRotation(thisTransform.position - riftTransform.position);
		}
	}
}
