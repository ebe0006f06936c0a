using UnityEngine;

/// <summary>
/// Keeps the scene's camera rigs and switches between the standard and the headset camera.
/// </summary>
public static class CameraManager
{
	public enum CameraMode {
		Standard,
		Oculus
	}

	public static CameraMode CurrentCameraMode = CameraMode.Standard;
	public static Transform RiftBase;
	public static GameObject[] StandardCamera = new GameObject[0];
	public static GameObject[] OculusCamera = new GameObject[0];
	private static Transform cameraBase;

	public static Transform CameraBase {
		get { return cameraBase; }
	}

	public static void SetCameraBase (Transform newCameraBase)
	{
		cameraBase = newCameraBase;
	}

	/// <summary>
	/// Turns on the camera objects of the current mode and turns off the other mode's.
	/// </summary>
	public static void ActivateCamera ()
	{
		bool oculus = CurrentCameraMode == CameraMode.Oculus;
		for (int i = 0; i < StandardCamera.Length; i++)
			StandardCamera[i].SetActive (!oculus);
		for (int i = 0; i < OculusCamera.Length; i++)
			OculusCamera[i].SetActive (oculus);
	}

	public static void SetCameraToArcher (Archer archer)
	{
	}

	public static void ResetRiftOrientation (int index)
	{
	}

	public static Vector2 ViewportSpaceToRiftSpace (Vector2 point)
	{
		return point;
	}

	public static Vector2 DistortionFnInverse2 (Vector2 point)
	{
		return point;
	}
}
