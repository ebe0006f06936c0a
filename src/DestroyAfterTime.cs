/*
 * Removes this object through TNManager a set number of seconds after Start.
 */
using UnityEngine;

public class DestroyAfterTime : MonoBehaviour {
	public float secondsUntilDestroy = 30f;
	
	void Start () {
		Invoke ("DestroyNow", secondsUntilDestroy);
	}
	
	public void DestroyNow () {
		TNManager.Destroy (gameObject);
	}
}
