/*
 * On start, moves the AudioSource's playback position to a random point within its clip's length.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class RandomSoundPosition : MonoBehaviour {
	
	void Start () {
		AudioSource audioSource = GetComponent<AudioSource>();
		audioSource.time = Random.Range(0.0f,audioSource.clip.length);
	}
}
