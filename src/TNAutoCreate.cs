using UnityEngine;

/// <summary>
/// This script will automatically create a remote instance of the specified prefab, and destroy it locally on start.
/// </summary>

public class TNAutoCreate : MonoBehaviour
{
	public GameObject prefab;
	public bool persistent = false;

	// When started, create a remote instance of the desired prefab
	void Start ()
	{
		TNManager.Create(prefab, transform.position, transform.rotation, persistent);
		// Only this local placeholder is destroyed; the networked instance is not affected.
		Destroy(gameObject);
	}
}
