using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class RandomSoundPosition : MonoBehaviour {
	
	void Start () {
		AudioSource s = GetComponent<AudioSource>();
		// Starts the loop at a random point so several copies of the same sound do not play in
		// step.
		s.time = Random.Range(0.0f,s.clip.length);
	}
}
