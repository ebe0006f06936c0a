/*
 * Records each frame's world-to-local matrix, which Arrow uses to place hits on moving objects.
 */
using UnityEngine;

public class ArrowHitAdjuster : MonoBehaviour
{

	[System.NonSerialized]
	public Matrix4x4 previousMatrix;
	
	private Transform thisTransform;

	void OnEnable()
	{
		thisTransform = transform;
	}

	void LateUpdate () {
		previousMatrix = thisTransform.worldToLocalMatrix;
	}
}
