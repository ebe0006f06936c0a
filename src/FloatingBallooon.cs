/*
 * Moves the object straight up at two units per second, scaled by frame time.
 */
using UnityEngine;

public class FloatingBallooon : MonoBehaviour {
	Transform thisTransform;
	
	Vector3 upSpeed = new Vector3 (0f, 2f, 0f);

	void OnEnable () {
		thisTransform = transform;
	}
	
	void Update () {
		thisTransform.position += upSpeed * Time.deltaTime;
	}
}
