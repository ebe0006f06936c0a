using UnityEngine;

/// <summary>
/// Rope segment that, when an arrow touches it, splits the rope and wins the hangman scene.
/// </summary>
public class RopeSplitPiece : MonoBehaviour {
	public RopeMesh ropeMesh;
	public HangmanScene hangmanScene;
	public string arrowNamePrefix = "Arrow";
	
	void OnCollisionEnter (Collision collisionInfo) {
		// Arrows are recognised by object name prefix only.
		if (collisionInfo.gameObject.name.StartsWith (arrowNamePrefix)) {
			ropeMesh.SpitRope (collider);
			
			// If it has a spring joint, get rid of it
			SpringJoint springJoint = GetComponent <SpringJoint> ();
			if (springJoint) {
				Destroy (springJoint);
			}
			
			hangmanScene.RopeHit ();
		}
	}
}
