/*
 * On any collision, swaps in hitMaterial and, when SceneSetup allows, turns on gravity.
 */
using UnityEngine;

public class TargetHit : MonoBehaviour {
	public Material hitMaterial;
	bool hasHit;
	
	void OnCollisionEnter () {
		hasHit = true;
		renderer.sharedMaterial = hitMaterial;
		
		if (SceneSetup.SetGravityOnHitTargets) {
			rigidbody.useGravity = true;
		}
	}
}
