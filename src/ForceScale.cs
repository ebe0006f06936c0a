using UnityEngine;

// This is a hacky script to stop animations from effecting the balloons when you lerp to the hangman scene

public class ForceScale : MonoBehaviour {
	/// <summary>
	/// Scale forced on this object once the parent animation stops or the renderer is hidden.
	/// </summary>
	public Vector3 localScale = new Vector3 (0.3f, 0.3f, 0.3f);
	public Renderer checkRenderer;
	
	Transform thisTransform;
	
	Animation parentAnim;
	
	void OnEnable () {
		thisTransform = transform;
		// Climb up the tree to find the first animation
		Transform parent = thisTransform;
		parentAnim = null;
		while (parentAnim == null && parent != null) {
			parentAnim = parent.GetComponent <Animation> ();
			parent = parent.parent;
		}
	}
	
	void Update () {
		// Leaves scale to the animation while it plays on a visible object.
		if (checkRenderer.enabled == true && parentAnim.isPlaying)
			return;
		
		thisTransform.localScale = localScale;
	}
	
	void LateUpdate () {
		if (checkRenderer.enabled == true && parentAnim.isPlaying)
			return;
		
		thisTransform.localScale = localScale;
		
		// Counter-scales the child so its collider keeps its world size under the forced parent
		// scale, e.g. 0.3 becomes about 3.33.
		AppleChildCollider childCollider = GetComponentInChildren <AppleChildCollider> ();
		if (childCollider && childCollider.renderer.enabled) {
			childCollider.transform.localScale = new Vector3 (1f / localScale.x, 1f / localScale.y, 1f / localScale.z);
		}
		
		// After we're done, get rid of the script
		Destroy (this);
	}
}
