/*
 * Each frame calls JointUpdate on every child BodyJoint, grouped by updateIndex from 0 upward, so
 * lower indexes move first. The child list is gathered on enable.
 */
using UnityEngine;

public class BodyJointsUpdater : MonoBehaviour {
	private BodyJoint[] childJoints;

	void OnEnable() {
		childJoints = GetComponentsInChildren<BodyJoint>();
	}
	
	void Update () {
		int currentUpdateStep = 0;
		int jointsLeft = childJoints.Length;
		
		while(jointsLeft > 0) {
			for(int i = 0; i < childJoints.Length; i++) {
				if(childJoints[i].updateIndex == currentUpdateStep) {
					childJoints[i].JointUpdate();
					jointsLeft--;
				}
				
				if(jointsLeft == 0) break;
			}
			
			currentUpdateStep++;
		}
	}
}
