/*
 * After animation each frame, turns this transform 13 degrees back about local Y while the nearest
 * ancestor with an Animation has that Animation enabled.
 */
using UnityEngine;

public class ChargingGuyHandCorrection : MonoBehaviour {
	private Transform thisTransform;
	private Animation parentAnimation;

	void OnEnable () {
		thisTransform = transform;
		Transform parent = transform.parent;
		while(parent != null) {
			parentAnimation = parent.animation;
			if(parentAnimation)
				break;

			parent = parent.parent;
		}
	}

	void LateUpdate () {
		if(parentAnimation.enabled) {
			thisTransform.Rotate (0.0f, -13.0f, 0.0f);
		}
	}
}
