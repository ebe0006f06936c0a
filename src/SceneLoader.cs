/*
 * On start, loads sceneName, replacing the current scene or adding to it per additive,
 * synchronously or in the background per async, then removes this component so it runs once.
 */
using UnityEngine;

public class SceneLoader : MonoBehaviour
{
	public bool additive;
	public bool async;
	public string sceneName = string.Empty;
	
	private void Start ()
	{
		if (!additive) {
			if (async) {
				Application.LoadLevelAsync(sceneName);
			} else {
				Application.LoadLevel(sceneName);
			}
		} else {
			if (async) {
				Application.LoadLevelAdditiveAsync(sceneName);
			} else {
				Application.LoadLevelAdditive(sceneName);
			}
		}
		
		Destroy(this);
	}
}
