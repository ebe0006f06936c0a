using UnityEngine;

/// <summary>
/// A path through the scene's waypoints, straight from each one to the next; t runs from 0 at the
/// first waypoint to 1 at the last, in proportion to the distance along the path.
/// </summary>
public class WaypointPath : MonoBehaviour
{
	public Transform[] waypoints = new Transform[0];

	public float Length {
		get {
			float length = 0f;
			for (int i = 1; i < waypoints.Length; i++)
				length += Vector3.Distance (waypoints[i - 1].position, waypoints[i].position);
			return length;
		}
	}

	public Vector3 GetPositionFast (float t)
	{
		int i = GetSegment (ref t);
		if (i == 0)
			return waypoints[0].position;
		return Vector3.Lerp (waypoints[i - 1].position, waypoints[i].position, t);
	}

	public Quaternion GetRotationAtPoint (float t)
	{
		int i = GetSegment (ref t);
		if (i == 0)
			return waypoints[0].rotation;
		return Quaternion.LookRotation (waypoints[i].position - waypoints[i - 1].position, Vector3.up);
	}

	// The index of the waypoint ending the segment at path fraction t (0 when the path has no
	// length); t becomes the fraction along that segment.
	int GetSegment (ref float t)
	{
		float distance = Mathf.Clamp01 (t) * Length;
		int last = 0;
		for (int i = 1; i < waypoints.Length; i++) {
			float segment = Vector3.Distance (waypoints[i - 1].position, waypoints[i].position);
			if (segment <= 0f)
				continue;
			last = i;
			if (distance <= segment) {
				t = distance / segment;
				return i;
			}
			distance -= segment;
		}
		t = 1f;
		return last;
	}
}
