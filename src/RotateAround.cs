/*
 * Spins the object each frame about rotateAroundAxis in its own local space, at rotateSpeed
 * degrees per second.
 */
using UnityEngine;

public class RotateAround : MonoBehaviour {
	public Vector3 rotateAroundAxis = Vector3.up;
	public float rotateSpeed = 1.0f;
	
	private void Update () {
		transform.Rotate(rotateAroundAxis,rotateSpeed * Time.deltaTime);
	}
}
