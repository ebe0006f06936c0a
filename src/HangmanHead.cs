/*
 * Sets the hangman scene's headHit flag when an object whose name starts with "Arrow" strikes this
 * collider, after disabling collisions with the listed colliders.
 */
using System;
using UnityEngine;

public class HangmanHead : MonoBehaviour
{
	public Collider[] ignore;
	
	private void OnEnable()
	{
		for (int i = 0; i < ignore.Length; i++)
		{
			Physics.IgnoreCollision(base.collider, ignore[i]);
		}
	}
	
	private void OnCollisionEnter(Collision collisionInfo)
	{
		if (collisionInfo.gameObject.name.StartsWith("Arrow"))
		{
			((HangmanScene)UnityEngine.Object.FindObjectOfType(typeof(HangmanScene))).headHit = true;
		}
	}
}
