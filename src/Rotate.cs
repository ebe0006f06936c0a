/*
 * Rotates by rotateAxis * rotateAngle Euler degrees per second; the defaults turn 45 degrees about
 * Y, a full turn every 8 seconds.
 */
using UnityEngine;

public class Rotate : MonoBehaviour {
	public Vector3 rotateAxis = Vector3.up;
	public float rotateAngle = 45f;
	
	Transform thisTransform;
	
	void OnEnable () {
		thisTransform = transform;
	}
	
	void Update () {
		thisTransform.Rotate (rotateAxis * rotateAngle * Time.deltaTime);
	}
}
