/*
 * Keeps its GameObject alive across scene loads, marked during Awake.
 */
using UnityEngine;

public class DontDestroyObject : MonoBehaviour {

	protected void Awake () 
	{
		DontDestroyOnLoad(gameObject);
	}
}
