/*
 * Makes an object bob up and down and sway around the local pose it had when enabled. Three
 * coroutines each pick a new random rate every 0.4 to 1 second. Update adds those rates into
 * clamped offsets and rebuilds the position and rotation from the captured pose every frame.
 */
using UnityEngine;
using System.Collections;

public class BalloonMovement : MonoBehaviour {

	public float maxYOffset = 0.12f;
	public float maxRotation = 5.0f;
	public float yMoveSpeed = 0.02f;
	public float rotationSpeed = 0.5f;

	private Vector3 startPos;
	private Quaternion startRot;

	private float yMove;
	private float xRotMove;
	private float yRotMove;
	
	private float rotationX;
	private float rotationY;
	private float yOffset;

	void OnEnable() {
		// The pose is captured again on each enable, but the accumulated offsets are not reset, so
		// after a re-enable the swaying continues from the old offsets.
		startPos = transform.localPosition;
		startRot = transform.localRotation;
	}
	
	void Start () {
		StartCoroutine(NewYMove());
		StartCoroutine(NewXRotMove());
		StartCoroutine(NewYRotMove());
	}

	void Update () {
		yOffset += Time.deltaTime * yMove;
		// The clamp caps the drift. With a yMoveSpeed of 0.02 per second and a limit of 0.12, the
		// rate must keep one sign for at least 6 seconds to reach the edge.
		yOffset = Mathf.Clamp (yOffset, -maxYOffset, maxYOffset);


		rotationX += Time.deltaTime * xRotMove;
		rotationX = Mathf.Clamp (rotationX, -maxRotation, maxRotation);


		rotationY += Time.deltaTime * yRotMove;
		rotationY = Mathf.Clamp (rotationY, -maxRotation, maxRotation);

		transform.localPosition = startPos + Vector3.up * yOffset;
		// The angles are applied on top of startRot, not added to the last frame's rotation, so no
		// error builds up.
		transform.localRotation = startRot * Quaternion.Euler(rotationX, rotationY, 0);
	}


	private IEnumerator NewYMove() {
		// The loop ends when it next wakes and finds the component disabled. Start does not run
		// again on re-enable.
		while (Application.isPlaying && enabled) {
			yMove = Random.Range(-yMoveSpeed, yMoveSpeed);
			yield return new WaitForSeconds(Random.Range(0.4f, 1.0f));
		}
	}

	private IEnumerator NewXRotMove() {
		while (Application.isPlaying && enabled) {
			xRotMove = Random.Range(-rotationSpeed, rotationSpeed);
			yield return new WaitForSeconds(Random.Range(0.4f, 1.0f));
		}
	}

	private IEnumerator NewYRotMove() {
		while (Application.isPlaying && enabled) {
			yRotMove = Random.Range(-rotationSpeed, rotationSpeed);
			yield return new WaitForSeconds(Random.Range(0.4f, 1.0f));
		}
	}
}
