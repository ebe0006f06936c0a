/*
 * Pushes every child rigidbody away from an offset point in local space, once at start, with a
 * random force factor for each body.
 */
using UnityEngine;

public class AppleChunksExplode : MonoBehaviour {
	public float explosionForceMin = 20;
	public float explosionForceMax = 40;
	public float explosionRadius = 2;
	public Vector3 explosionOffset = Vector3.zero;

	void  Start (){
		Rigidbody[] rigidbodys = transform.GetComponentsInChildren<Rigidbody>();
		Vector3 explosionPosition = transform.TransformPoint(explosionOffset);
		for (int i = 0; i < rigidbodys.Length; i++)
		{
			// The direction is not normalized, so a body twice as far from the point gets twice
			// the push.
			Vector3  direction = rigidbodys[i].position - explosionPosition;
			rigidbodys[i].AddForce(direction * Random.Range(explosionForceMin, explosionForceMax));
		}
	}
}
