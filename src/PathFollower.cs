using UnityEngine;

/// <summary>
/// Moves its object along a WaypointPath.
/// </summary>
public class PathFollower : MonoBehaviour
{
	public WaypointPath path;
	public float maxSpeed = 1f;

	public void StopPath ()
	{
	}
}
