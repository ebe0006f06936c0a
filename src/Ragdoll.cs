/*
 * Keeps the listed rigidbodies kinematic from Awake unless enabledAtStart is set; EnableRagdoll,
 * also runnable from the inspector's context menu, hands all of them to physics.
 */
using UnityEngine;

public class Ragdoll : MonoBehaviour {
	public Rigidbody[] ragdollRigidbodies;
	public bool enabledAtStart;
	
	void Awake () {
		if (!enabledAtStart) {
			for(int i = 0; i < ragdollRigidbodies.Length; i++){
				ragdollRigidbodies[i].isKinematic = true;	
			}
		}
	}
	
	[ContextMenu ("Enable Ragdoll")]
	public void EnableRagdoll () {
		for(int i = 0; i < ragdollRigidbodies.Length; i++){
			ragdollRigidbodies[i].isKinematic = false;	
		}
	}
}
