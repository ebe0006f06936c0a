/*
 * Scores the first arrow to hit a ring target by how far the hit lies from the centre, shows the
 * ring name as floating text and logs it; later hits are ignored.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoundTarget : MonoBehaviour {
	public float[] radii;
	bool hasHit;
	
	public Vector3 offset = Vector3.zero;
	public Vector3 cirlceAxisUp = Vector3.up;
	public Vector3 cirlceAxisRight = Vector3.right;
	
	List <Vector3> hitPoints = new List <Vector3> ();
	
	void OnDrawGizmos () {
		for (int i = 0; i < radii.Length; i++) {
			DebugDraw.GizmosCircle (transform.TransformPoint (offset), radii[i], transform.TransformDirection (cirlceAxisUp), transform.TransformDirection (cirlceAxisRight), 30, i % 2 == 0 ? Color.yellow : Color.blue);
		}
		
		for (int i = 0; i < hitPoints.Count; i++) {
			// Draw point the arrow hit
			Gizmos.color = Color.cyan;
			Gizmos.DrawSphere (transform.TransformPoint (hitPoints[i]), 0.02f);
		}
	}
	
	public void ArrowHit (Vector3 localHitPosition) {
		if (hasHit == true) {
			// We only need to hit one arrow
			return;
		}
		
		hasHit = true;
		
		MessageManager.SendMessage ("TargetHit");
		
		hitPoints.Add (localHitPosition);
		
		Vector3 hitPosition = transform.TransformPoint (localHitPosition);
		
		// Distance is measured in world space in three dimensions, not projected onto the ring
		// plane.
		float dist = Vector3.Distance (transform.TransformPoint (localHitPosition), transform.TransformPoint (offset));
		
		string hitText = string.Empty;
		// Takes the first radius larger than the distance, so radii must run from the innermost
		// out; e.g. radii 0.1, 0.3, 0.5 with distance 0.2 give Ring 1. Past the fifth ring, or
		// outside all of them, the text stays empty.
		for (int i = 0; i < radii.Length; i++) {
			if (radii[i] > dist) {
				if (i == 0)
					hitText = "BULLSEYE!";
				if (i == 1)
					hitText = "Ring 1";
				if (i == 2)
					hitText = "Ring 2";
				if (i == 3)
					hitText = "Ring 3";
				if (i == 4)
					hitText = "Ring 4";
				
				break;
			}
		}
		
		ObjectManager.CreateTargetHitText (hitPosition, hitText);
		
		Analytics.FullLog ("TargetHit", hitText, 0);
	}
}
