/*
 * On start, sets the default animation clip's state to a random normalized time between 0 and 1.
 */
using UnityEngine;

public class RandomiseAnimation : MonoBehaviour {
	
	void Start () {
		animation[animation.clip.name].normalizedTime = Random.value;
	}
}
