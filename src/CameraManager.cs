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
	private static Archer cameraArcher;

	// Barrel distortion of the headset lens about the viewport centre: r' = r * (1 + K1 r^2 + K2 r^4).
	private static readonly Vector2 LensCentre = new Vector2(0.5f, 0.5f);
	private const float K1 = 0.22f;
	private const float K2 = 0.24f;

	public static Transform CameraBase {
		get { return cameraBase; }
	}

	public static void SetCameraBase (Transform newCameraBase)
	{
		cameraBase = newCameraBase;
		// An archer that woke before the scene's camera base takes it now.
		if (cameraArcher)
			SetCameraToArcher (cameraArcher);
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

	/// <summary>
	/// The camera base follows the archer's eye.
	/// </summary>
	public static void SetCameraToArcher (Archer archer)
	{
		cameraArcher = archer;
		if (cameraBase == null)
			return;
		cameraBase.parent = archer.eyeCameraTransform;
		cameraBase.localPosition = Vector3.zero;
		cameraBase.localRotation = Quaternion.identity;
	}

	/// <summary>
	/// Makes the headset's current facing the forward one; index 0 is the only headset here.
	/// </summary>
	public static void ResetRiftOrientation (int index)
	{
		OVRCameraController controller = Object.FindObjectOfType (typeof(OVRCameraController)) as OVRCameraController;
		if (controller != null)
			controller.ResetOrientation ();
	}

	/// <summary>
	/// Where a viewport point is seen through the headset lens.
	/// </summary>
	public static Vector2 ViewportSpaceToRiftSpace (Vector2 point)
	{
		Vector2 offset = point - LensCentre;
		float rSq = offset.x * offset.x + offset.y * offset.y;
		return LensCentre + offset * (1.0f + K1 * rSq + K2 * rSq * rSq);
	}

	/// <summary>
	/// The viewport point the lens shows at a Rift space point: Newton steps solve
	/// r * (1 + K1 r^2 + K2 r^4) = R for the undistorted radius r.
	/// </summary>
	public static Vector2 DistortionFnInverse2 (Vector2 point)
	{
		Vector2 offset = point - LensCentre;
		float radius = Mathf.Sqrt (offset.x * offset.x + offset.y * offset.y);
		if (radius < 1e-6f)
			return point;
		float r = radius;
		for (int i = 0; i < 10; i++) {
			float rSq = r * r;
			r -= (r * (1.0f + K1 * rSq + K2 * rSq * rSq) - radius) / (1.0f + 3.0f * K1 * rSq + 5.0f * K2 * rSq * rSq);
		}
		return LensCentre + offset * (r / radius);
	}
}
