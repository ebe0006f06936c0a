/*
 * Holds the body kinematic for half a second after Start, then frees it and sets the fixed joint's
 * break force and torque to force.
 */
using UnityEngine;

public class SetFixedJointBreakForce : MonoBehaviour {
	public float force = 0.5f;
	
	void Awake () {
		rigidbody.isKinematic = true;
	}
	
	void Start ()  {
		Invoke ("SetForce", 0.5f);
	}
	
	void SetForce () {
		rigidbody.isKinematic = false;
		
		FixedJoint fixedJoint = GetComponent <FixedJoint> ();
		fixedJoint.breakForce = force;
		fixedJoint.breakTorque = force;
	}
}
