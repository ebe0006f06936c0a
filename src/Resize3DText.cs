/*
 * Each frame scales the object between 0.02 at the camera and 0.05 at ten or more units away; for
 * example, at 5 units the scale is 0.035.
 */
using UnityEngine;

public class Resize3DText : MonoBehaviour {
	private Vector3 nearScale = new Vector3(0.02f,0.02f,0.02f);
	private Vector3 farScale = new Vector3(0.05f,0.05f,0.05f);
	
	void Update () {
		float dist = Vector3.Distance(transform.position,Camera.main.transform.position);
		transform.localScale = Vector3.Lerp(nearScale,farScale,Mathf.Clamp01(dist / 10.0f));
	}
}
