/*
 * Two coroutines start together in Start: one stops the particle emission after emissionTime
 * seconds, and the other destroys the whole object after destroyTime. If destroyTime is the
 * shorter of the two, emission is never switched off.
 */
using UnityEngine;
using System.Collections;

public class Explosion : MonoBehaviour {
	public ParticleSystem particleSystem;
	public float emissionTime = 5f;
	public float destroyTime = 10f;
	
	void Start () {
		StartCoroutine (StopEmission (emissionTime));
		StartCoroutine (DestroyObject (destroyTime));
	}
	
	IEnumerator StopEmission (float timeToStop) {
		yield return new WaitForSeconds (timeToStop);
		particleSystem.enableEmission = false;
	}
	
	IEnumerator DestroyObject (float timeToDestroy) {
		yield return new WaitForSeconds (timeToDestroy);
		Destroy (gameObject);
	}
}
