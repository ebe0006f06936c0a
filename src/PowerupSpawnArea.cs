/*
 * Picks random points inside the axis-aligned box between minPoint and maxPoint, choosing each
 * axis separately, and draws that box in yellow in the editor.
 */
using UnityEngine;

public class PowerupSpawnArea : MonoBehaviour {
	public Vector3 minPoint = Vector3.zero;
	public Vector3 maxPoint = Vector3.one;
	
	public Vector3 GetPowerupPoint () {
		return new Vector3 (Random.Range (minPoint.x, maxPoint.x), Random.Range (minPoint.y, maxPoint.y), Random.Range (minPoint.z, maxPoint.z));
	}
	
	void OnDrawGizmos () {
		Gizmos.color = Color.yellow;
		Gizmos.DrawCube (Vector3.Lerp (minPoint, maxPoint, 0.5f), maxPoint - minPoint);
	}
}
