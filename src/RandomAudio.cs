/*
 * On start, plays one clip picked at random from clips through the required AudioSource.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class RandomAudio : MonoBehaviour {
	public AudioClip[] clips;
	
	void Start () {
		GetComponent<AudioSource>().clip = clips[Random.Range(0,clips.Length)];
		GetComponent<AudioSource>().Play();
	}
}
