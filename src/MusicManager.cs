/*
 * Keeps one music player alive across scene loads, reachable through static musicManager, and
 * MusicOn maps onto the source's mute flag.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour 
{
	public AudioSource musicSource;
	public static MusicManager musicManager;
	public static float MusicVolume = 1;
	
	void Awake ()
	{
		musicManager = this;
		DontDestroyOnLoad(gameObject);
		
	}
	
	void OnEnable ()
	{
		musicManager = this;
	}
	
	public static bool MusicOn
	{
		get 
		{
			return !musicManager.musicSource.mute;
		}
		set 
		{
			musicManager.musicSource.mute = !value;
		}
	}
}
