/*
 * Turns collisions back on between this collider and each listed collider when enabled.
 */
using UnityEngine;

public class IgnoreCollision : MonoBehaviour
{
	public Collider[] ignoreColliders;
	
	private void OnEnable()
	{
		for (int i = 0; i < ignoreColliders.Length; i++)
		{
			Physics.IgnoreCollision(base.collider, ignoreColliders[i], false);
		}
	}
}
