/*
 * Moves the object by movement units per second each frame, upward by default.
 */
using UnityEngine;

public class Powerup : MonoBehaviour {
	public Vector3 movement = new Vector3 (0f, 1f, 0f);
	
	Transform thisTransform;
	
	void OnEnable () {
		thisTransform = transform;
	}
	
	void Update () {
		thisTransform.position += movement * Time.deltaTime;
	}
}
