/*
 * Sets the rigidbody's sleep velocity to zero at Start; CheckSleep wakes the body if it is asleep.
 */
using UnityEngine;

public class PreventRigidbodySleep : MonoBehaviour {
	
	Rigidbody thisRigidbody;
	
	void OnEnable () {
		thisRigidbody = rigidbody;
	}
	
	void Start () {
		thisRigidbody.sleepVelocity = 0f;
	}
	
	void CheckSleep () {
		if (thisRigidbody.IsSleeping ()) {
			thisRigidbody.WakeUp ();
		}
	}
}
