/*
 * Bobs the object vertically around the local height it had when enabled.
 */
using UnityEngine;

public class ObserveCameraMovement : MonoBehaviour
{
	public float speed;
	public AnimationCurve curve;
	public float moveAmount = 1;
	
	private Transform thisTransform;
	private Vector3 position;
	private float yPosition;
	
	void OnEnable ()
	{
		thisTransform = transform;
		position = thisTransform.localPosition;
		yPosition = position.y;
	}
	
	void Update ()
	{
		// Curve output from 0 to 1 maps to -1 to 1 times moveAmount, so a value of 0.75 gives +0.5
		// × moveAmount.
		position.y = yPosition + (curve.Evaluate(Mathf.PingPong(Time.time * speed, 1)) - 0.5f) * 2 * moveAmount;
		thisTransform.localPosition = position;
	}
}
