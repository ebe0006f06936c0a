/*
 * Adds the Twitch scene on awake, then loads m_Scene or, when that is empty, the scene at build
 * index 1.
 */
using UnityEngine;

/// <summary>
/// Bootstrap loader class will bootstrap the Twitch scene, and it will then automatically
/// load the configured scene (or the scene at build index 1) on top of that.
/// </summary>

public class BootstrapLoader : MonoBehaviour
{
	[SerializeField] protected string m_Scene = string.Empty;
	
	protected void Awake()
	{
		Application.LoadLevelAdditive("Twitch");
		if (string.IsNullOrEmpty(m_Scene))
		{
			Application.LoadLevel(1);
		}
		else
		{
			Application.LoadLevel(m_Scene);
		}
	}
}
