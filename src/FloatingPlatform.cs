/*
 * Moves a networked platform up and down, with the host choosing the motion and the other players
 * copying it. The host flips direction whenever the platform moves past startHeight plus
 * moveDistance, then picks a new random speed and distance and sends them. It also resends the
 * same state every updateFrequency seconds. Every player moves the platform locally each frame
 * from the latest direction and speed, and SyncMovement snaps the height into place when a message
 * arrives.
 */
using UnityEngine;
using TNet;

public class FloatingPlatform : MonoBehaviour {
	const byte TNetRFC_SyncMovement = 21;
	
	public Vector2 moveSpeedRange = new Vector2 (0.1f, 0.2f);
	float moveSpeed;
	public Vector2 moveDistanceRange = new Vector2 (1f, 3f);
	float moveDistance;
	float startHeight;
	
	Vector3 moveDirection = Vector3.up;
	
	public float updateFrequency = 0.1f;
	float timeUntilNextUpdate;
	
	Transform thisTransform;
	TNObject tnObject;

	void Awake () {
		tnObject = GetComponent <TNObject> ();
	}
	
	void OnEnable () {
		thisTransform = transform;
		tnObject = GetComponent <TNObject> ();
	}
	
	void Start () {
		startHeight = thisTransform.position.y;
		if (TNManager.isHosting)
			NewMoveTarget ();
	}
	
	void Update () {
		if (TNManager.isHosting) {
			// The turning height is moveDistance above the height the platform started at.
			if (moveDirection.y < 0f && thisTransform.position.y < startHeight + moveDistance ||
				moveDirection.y > 0f && thisTransform.position.y > startHeight + moveDistance) {
				// Change direction
				moveDirection.y = -moveDirection.y;
				
				NewMoveTarget ();
			}
		}
		
		// Move
		thisTransform.position += moveDirection * moveSpeed * Time.deltaTime;
		
		if (TNManager.isHosting) {
			timeUntilNextUpdate -= Time.deltaTime;
			if (timeUntilNextUpdate < 0f) {
				// Adding the overshoot keeps the average send rate steady, e.g. with 0.1 and a
				// remainder of -0.03 the next send comes 0.07 s later.
				timeUntilNextUpdate = updateFrequency + timeUntilNextUpdate;
				
				tnObject.SendQuickly (TNetRFC_SyncMovement, Target.OthersSaved, new object[] {moveDirection.y, moveDistance, thisTransform.position.y, moveSpeed});
			}
		}
	}
	
	void NewMoveTarget () {
		moveSpeed = Random.Range (moveSpeedRange.x, moveSpeedRange.y);
		moveDistance = Random.Range (moveDistanceRange.x, moveDistanceRange.y);
		
		// The argument order must match SyncMovement's parameters: direction, distance, height,
		// speed.
		tnObject.Send (TNetRFC_SyncMovement, Target.OthersSaved, new object[] {moveDirection.y, moveDistance, thisTransform.position.y, moveSpeed});
	}
	
	[RFC (TNetRFC_SyncMovement)]
	void SyncMovement (float direction, float distance, float positionY, float speed) {
		thisTransform.position = new Vector3 (thisTransform.position.x, positionY, thisTransform.position.z);
		moveDirection.y = direction;
		moveDistance = distance; 
		moveSpeed = speed;
	}
}
