/*
 * Hides the balloon and spawns particles after a random delay of 0–3 seconds.
 */
using UnityEngine;

public class BalloonExploder : MonoBehaviour {
	
	public GameObject explodeParticles;
	public GameObject balloon;

	public void Explode()
	{
		Invoke("DoExplode", Random.Range(0f,3f));
	}

	private void DoExplode()
	{		
		Instantiate(explodeParticles, balloon.transform.position, explodeParticles.transform.rotation);
		balloon.SetActive(false);
	}
}
