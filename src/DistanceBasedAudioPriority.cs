/*
 * Sets the AudioSource priority once, at Start, from the squared distance to the camera, blending
 * from closePriority near to farPriority far.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class DistanceBasedAudioPriority : MonoBehaviour
{
	

	public int closePriority = 100;
	public int farPriority = 150;
	public float closeDistance = 5.0f;
	public float farDistance = 100.0f;
	
	private float closeDistanceSqr;
	private float farDistanceSqr;
	private float oneOverFarDistanceSqr;
	private Transform cameraXform;
	
	
	void OnEnable()
	{
		cameraXform = CameraManager.CameraBase;
		if (cameraXform == null)
		{
			cameraXform = Camera.main.transform;
		}
		closeDistanceSqr = closeDistance * closeDistance;
		farDistanceSqr = farDistance * farDistance;
		oneOverFarDistanceSqr = 1.0f / farDistanceSqr;
	}
	
	void Start()
	{

		// The blend factor is (d² − closeDistance²) / farDistance², clamped by Lerp; at 50 units
		// with the defaults, (2500 − 25) / 10000 ≈ 0.25 gives priority 112 after truncation.
		GetComponent<AudioSource>().priority = (int)Mathf.Lerp(closePriority, farPriority, 
			(( cameraXform.position - transform.position ).sqrMagnitude - closeDistanceSqr) * oneOverFarDistanceSqr);

	}
}
