/*
 * Shakes the object by drifting its local position and rotation offsets in random directions, then
 * applying them scaled by intensity each frame. Update picks a new move direction and a new
 * rotation direction on two independent random timers. It integrates each at a speed drawn fresh
 * every frame, clamps the result per axis to the offset ranges and writes it to the transform.
 * Because localPosition and localRotation are overwritten outright, any local placement set
 * elsewhere is replaced. Reset zeroes the accumulated offsets.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {
	
  /// <summary>
  /// Half-width of the allowed offset on each axis; the default zero z keeps the z offset locked at
  /// 0.
  /// </summary>
  public Vector3 positionOffsetRange = new Vector3( 0.1f, 0.1f, 0.0f );
  /// <summary>
  /// Euler degrees; with these defaults only roll around z can build up, to at most ±3.
  /// </summary>
  public Vector3 rotationOffsetRange = new Vector3( 0.0f, 0.0f, 3.0f );
  public Vector2 moveDirectionDurationRange = new Vector2( 0.01f, 0.1f );	// min and max duration before randomizing a new move direction
  public Vector2 rotationDurationRange = new Vector2( 0.01f, 0.1f );		// min and max duration before randomizing a new rotation direction
  public Vector2 moveSpeedRange = new Vector2( 0.1f, 0.7f );
  public Vector2 rotationSpeedRange = new Vector2( 0.1f, 2f );

  /// <summary>
  /// Blend factor between no shake and the full offset; Vector3.Lerp clamps it to 0..1, so 0.5 with
  /// an x offset of 0.1 gives localPosition.x 0.05.
  /// </summary>
  public float intensity;

  [System.NonSerialized]
  public Transform thisTransform;
	
  // ---- temp vars ----
  Vector3 currentDirection = new Vector3( 0.0f, 0.0f, 0.0f );
  Vector3 currentRotation = new Vector3( 0.0f, 0.0f, 0.0f );
  /// <summary>
  /// Both timers start at 0, so the first Update picks a direction and a rotation before anything
  /// moves.
  /// </summary>
  float currentDirectionTimeLeft;
  float currentRotationTimeLeft;
  Vector3 positionOffset = new Vector3( 0.0f, 0.0f, 0.0f );
  Vector3 rotationOffset = new Vector3( 0.0f, 0.0f, 0.0f );
  
  Vector3 zeroVec3 = new Vector3( 0.0f, 0.0f, 0.0f );
  
  
  // ----------- CACHED FUNCTIONS ------------------
  
  void OnEnable()
  {
  	thisTransform = transform;
  }
  
  void Update()
  {
  	// The move and rotation directions are each re-rolled on their own timer.
  	if ( currentDirectionTimeLeft <= 0.0f )
	{
		currentDirectionTimeLeft = Random.Range( moveDirectionDurationRange.x, moveDirectionDurationRange.y );

		currentDirection = Random.onUnitSphere;
	}
  	if ( currentRotationTimeLeft <= 0.0f )
	{
		currentRotationTimeLeft = Random.Range( rotationDurationRange.x, rotationDurationRange.y );
		currentRotation = Random.onUnitSphere;
	}

	currentDirectionTimeLeft -= Time.deltaTime;
	currentRotationTimeLeft -= Time.deltaTime;
	
	// Speed is redrawn every frame, so the drift rate jitters within moveSpeedRange while the
	// direction holds.
	positionOffset += currentDirection * Random.Range( moveSpeedRange.x, moveSpeedRange.y ) * Time.deltaTime;
	positionOffset.x = Mathf.Clamp( positionOffset.x, -positionOffsetRange.x, positionOffsetRange.x );
	positionOffset.y = Mathf.Clamp( positionOffset.y, -positionOffsetRange.y, positionOffsetRange.y );
	positionOffset.z = Mathf.Clamp( positionOffset.z, -positionOffsetRange.z, positionOffsetRange.z );
	
	rotationOffset += currentRotation * Random.Range( rotationSpeedRange.x, rotationSpeedRange.y ) * Time.deltaTime;
	rotationOffset.x = Mathf.Clamp( rotationOffset.x, -rotationOffsetRange.x, rotationOffsetRange.x );
	rotationOffset.y = Mathf.Clamp( rotationOffset.y, -rotationOffsetRange.y, rotationOffsetRange.y );
	rotationOffset.z = Mathf.Clamp( rotationOffset.z, -rotationOffsetRange.z, rotationOffsetRange.z );
	
	thisTransform.localPosition = Vector3.Lerp( zeroVec3, positionOffset, intensity );
	thisTransform.localRotation = Quaternion.Euler( Vector3.Lerp( zeroVec3, rotationOffset, intensity ) );
  }
  
  /// <summary>
  /// Clears only the accumulated offsets; timers and current directions carry on, so the drift
  /// resumes from zero on the next frame.
  /// </summary>
  public void Reset()
  {
    positionOffset.x = 0;
    positionOffset.y = 0;
    positionOffset.z = 0;
    rotationOffset.x = 0;
    rotationOffset.y = 0;
    rotationOffset.z = 0;
  }
}
