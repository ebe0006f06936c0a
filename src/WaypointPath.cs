using UnityEngine;

/// <summary>
/// A path through the scene's waypoints.
/// </summary>
public class WaypointPath : MonoBehaviour
{
	public Transform[] waypoints = new Transform[0];

	public float Length {
		get { return 0f; }
	}

	public Vector3 GetPositionFast (float t)
	{
		return Vector3.zero;
	}

	public Quaternion GetRotationAtPoint (float t)
	{
		return Quaternion.identity;
	}
}
