/*
 * Scales this object's audio source by MusicManager.MusicVolume against the inspector volume,
 * which Awake saves as the maximum before silencing; the -1 start forces the first Update to apply
 * it.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class Music : MonoBehaviour
{
	AudioSource audioSource;
	float maxVolume = 1;
	float previousMusicVolume = -1;
	
	void Awake ()
	{
		audioSource = GetComponent<AudioSource>();
		maxVolume = audioSource.volume;
		audioSource.volume = 0;
	}
	
	void OnEnable ()
	{
		audioSource = GetComponent<AudioSource>();
	}
	
	void Start ()
	{
		
	}
	
	void Update ()
	{
		if (MusicManager.MusicVolume != previousMusicVolume)
		{
			previousMusicVolume = MusicManager.MusicVolume;
			audioSource.volume = Mathf.Lerp(0, maxVolume, previousMusicVolume);
		}
	}
}
