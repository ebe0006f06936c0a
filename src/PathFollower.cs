using UnityEngine;

/// <summary>
/// Moves its object along a WaypointPath at maxSpeed units per second, facing along the path, and
/// stops at its end; StopPath or disabling it stops it where it is.
/// </summary>
public class PathFollower : MonoBehaviour
{
	public WaypointPath path;
	public float maxSpeed = 1f;

	float distance;

	void Update ()
	{
		float length = path.Length;
		if (length <= 0f)
			return;

		distance = Mathf.Min (distance + maxSpeed * Time.deltaTime, length);
		transform.position = path.GetPositionFast (distance / length);
		transform.rotation = path.GetRotationAtPoint (distance / length);
	}

	public void StopPath ()
	{
		enabled = false;
	}
}
