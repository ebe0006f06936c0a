/*
 * Places the drawing hand, arrow and string of a bow held by an archer. Setup caches the string's
 * geometry in arrowGuide space and the hand's rest spot. StartDraw checks that the arrow sits near
 * the string, works out the nock and full-draw points, and sets nocked. While nocked, Update
 * places the hand between those points by drawStrength, which ApplyDrawChange or SetDraw change.
 * ReleaseDraw puts everything back. The draw sound grows louder while the strength is changing and
 * fades while it holds.
 */
using UnityEngine;

public class Bow : Weapon {

	public Transform stringCenter;
	public Transform arrowGuide;
	public Transform stringRopeAttachment;
	public CapsuleCollider stringNockTrigger;
	/// <summary>
	/// The largest distance the arrow's center may be from the string line for StartDraw to accept
	/// it.
	/// </summary>
	public float minimumNockDistance = 0.3f;
	/// <summary>
	/// The smallest z gap allowed between the nock point and the full-draw point.
	/// </summary>
	public float minmumAllowableDrawDistance = 0.2f;

	public Animator bowDrawAnimator;
	public string bowDrawAnimationName;
	/// <summary>
	/// Maps drawStrength times angleDrawPower to actualDrawStrength.
	/// </summary>
	public AnimationCurve powerCurve = AnimationCurve.EaseInOut (0.0f, 0.0f, 1.0f, 1.0f);

	public AudioSource drawSound;
	/// <summary>
	/// Volume change per second, clamped to 0 to 1. At 100, silence to full volume takes 0.01
	/// seconds.
	/// </summary>
	public float drawVolumeRiseSpeed = 100.0f;
	public float drawVolumeFallSpeed = 50.0f;
	private float currentDrawVolume;

	public AudioSource shootSound;

	public Vector3 rightArmDefaultOffset = Vector3.zero;

	private Vector3 arrowGuideSpaceStringCenterPosition;
	private Vector3 arrowGuideSpaceStringDirection;

	private Vector3 arrowGuideSpaceNockPosition;
	private Vector3 arrowGuideSpaceFullDrawPosition;

	private Vector3 rightArmDefaultPosition;
	private Vector3 localRightArmStartDrawPosition;
	private Vector3 localRightArmFullDrawPosition;

	/// <summary>
	/// The distance from the string center to arrowGuide at Setup, used to scale draw power.
	/// </summary>
	private float closestDrawDistance;

	private float angleDrawPower = 1.0f;

	[System.NonSerialized] public Transform thisTransform;
	
	void OnEnable () {
		thisTransform = transform;
	}
	
	public override void Setup () {
		arrowGuideSpaceStringCenterPosition = arrowGuide.InverseTransformPoint (stringCenter.position);
		arrowGuideSpaceStringDirection = arrowGuide.InverseTransformDirection (stringCenter.up);

		// The rest spot is stored in the archer's local space so it follows the archer. The offset
		// is given in the archer's axes.
		rightArmDefaultPosition = parentArcher.thisTransform.InverseTransformPoint (rightArm.position + parentArcher.thisTransform.TransformDirection (rightArmDefaultOffset));
		rightArm.position = parentArcher.thisTransform.TransformPoint (rightArmDefaultPosition);

		closestDrawDistance = Vector3.Distance (stringCenter.position, arrowGuide.position);

		if (!playSound)
			drawSound.enabled = false;
	}
	
	void Update () {
		if (nocked)
			UpdatePositions ();

		// The sound rises on any frame where the strength changed and fades otherwise.
		if (drawStrength != previousDrawStrength) {
			currentDrawVolume += drawVolumeRiseSpeed * Time.deltaTime;
			currentDrawVolume = Mathf.Clamp01 (currentDrawVolume);

			drawSound.volume = currentDrawVolume;
		}
		else {
			currentDrawVolume -= drawVolumeFallSpeed * Time.deltaTime;
			currentDrawVolume = Mathf.Clamp01 (currentDrawVolume);

			drawSound.volume = currentDrawVolume;
		}

		previousDrawStrength = drawStrength;
	}
	
	public override bool StartDraw () {
		Vector3 arrowGuideSpaceArrowCenterPosition = arrowGuide.InverseTransformPoint (parentArcher.currentArrow.thisTransform.position);
		// Projects the arrow's center onto the string line through the string center, then keeps
		// the arrow's own x.
		arrowGuideSpaceNockPosition = Vector3.Project (arrowGuideSpaceArrowCenterPosition - arrowGuideSpaceStringCenterPosition, arrowGuideSpaceStringDirection) + arrowGuideSpaceStringCenterPosition;
		arrowGuideSpaceNockPosition.x = arrowGuideSpaceArrowCenterPosition.x;

		// If the arrow is too far from the string, the method returns without nocking and without
		// changing the hand, arrow or string.
		if (Vector3.Distance (arrowGuideSpaceNockPosition, arrowGuideSpaceArrowCenterPosition) > minimumNockDistance)
			return false;

		float arrowGuideSpaceNockDistance = arrowGuideSpaceNockPosition.magnitude;
		// The full-draw point lies in the same direction from arrowGuide as the nock, at
		// arrowLength minus the nock distance. Example: a nock 0.3 behind the guide with a 0.8
		// arrow puts full draw 0.5 behind. That gives a z gap of 0.2, which just passes the
		// default 0.2 check.
		arrowGuideSpaceFullDrawPosition = arrowGuideSpaceNockPosition / arrowGuideSpaceNockDistance * (parentArcher.currentArrow.arrowLength - arrowGuideSpaceNockDistance);

		if (arrowGuideSpaceNockPosition.z - arrowGuideSpaceFullDrawPosition.z < minmumAllowableDrawDistance)
			return false;

		// The hand start is the hand's current spot shifted by the offset from the arrow's center
		// to the nock. Full draw adds the vector from the nock to the full-draw point.
		localRightArmStartDrawPosition = thisTransform.InverseTransformPoint (rightArm.position) + (thisTransform.InverseTransformPoint (arrowGuide.TransformPoint (arrowGuideSpaceNockPosition)) - thisTransform.InverseTransformPoint (parentArcher.currentArrow.thisTransform.position));
		localRightArmFullDrawPosition = localRightArmStartDrawPosition + thisTransform.InverseTransformDirection (arrowGuide.TransformPoint (arrowGuideSpaceFullDrawPosition) - arrowGuide.TransformPoint (arrowGuideSpaceNockPosition));
		
		parentArcher.currentArrow.thisTransform.LookAt (arrowGuide.position);

		// Example: a closest distance of 0.25 and a nock distance of 0.3 give about 0.83, which
		// scales the draw fed to powerCurve. A nock nearer than the closest distance would exceed
		// 1 and is clamped to 1.
		angleDrawPower = closestDrawDistance / arrowGuideSpaceNockDistance;
		angleDrawPower = Mathf.Clamp01 (angleDrawPower);

		stringRopeAttachment.position = parentArcher.currentArrow.thisTransform.position;

		nocked = true;

		UpdatePositions ();

		return true;
	}

	public override void ReleaseDraw () {
		// This zeroes actualDrawStrength, which Fire reads as the shot volume.
		nocked = false;

		drawStrength = 0.0f;
		actualDrawStrength = 0.0f;

		rightArm.position = parentArcher.thisTransform.TransformPoint (rightArmDefaultPosition);
		parentArcher.currentArrow.thisTransform.localRotation = Quaternion.identity;
		
		stringRopeAttachment.position = stringCenter.position;
		
		bowDrawAnimator.SetFloat (bowDrawAnimationName, 0.0f);
	}
	
	public override void Fire () {
		shootSound.volume = actualDrawStrength;

		if(playSound)
			shootSound.Play ();
	}
	
	public override bool ApplyDrawChange (float inputAmount) {
		// Example: an input of 1, a drawSpeed of 2 and a 0.02-second frame add 0.04. The method
		// returns true once the draw is fully let down to 0.
		drawStrength += inputAmount * Time.deltaTime * drawSpeed;
		drawStrength = Mathf.Clamp01 (drawStrength);

		actualDrawStrength = powerCurve.Evaluate (drawStrength * angleDrawPower);
		bowDrawAnimator.SetFloat (bowDrawAnimationName, actualDrawStrength);

		if(drawStrength == 0.0f) return true;

		return false;
	}
	
	/// <summary>
	/// This skips powerCurve, so the caller supplies both strengths already worked out.
	/// </summary>
	public override bool SetDraw (float drawAmount, float actualDrawAmount) {
		drawStrength = drawAmount;
		actualDrawStrength = actualDrawAmount;

		bowDrawAnimator.SetFloat (bowDrawAnimationName, actualDrawStrength);
		
		if(drawStrength == 0.0f) return true;
		
		return false;
	}

	private void UpdatePositions () {
		CalculateArmPosition ();

		parentArcher.currentArrow.thisTransform.LookAt (arrowGuide.position);

		stringRopeAttachment.position = parentArcher.currentArrow.thisTransform.position;
	}

	private void CalculateArmPosition () {
		// Rebuilds the start and full-draw points from where the hand and arrow are now, then
		// places the hand by lerp. At a drawStrength of 0.5 the hand sits halfway.
		localRightArmStartDrawPosition = thisTransform.InverseTransformPoint (rightArm.position) + (thisTransform.InverseTransformPoint (arrowGuide.TransformPoint (arrowGuideSpaceNockPosition)) - thisTransform.InverseTransformPoint (parentArcher.currentArrow.thisTransform.position));
		localRightArmFullDrawPosition = localRightArmStartDrawPosition + thisTransform.InverseTransformDirection (arrowGuide.TransformPoint (arrowGuideSpaceFullDrawPosition) - arrowGuide.TransformPoint (arrowGuideSpaceNockPosition));
		
		rightArm.position = thisTransform.TransformPoint (Vector3.Lerp (localRightArmStartDrawPosition, localRightArmFullDrawPosition, drawStrength));
	}

	/// <summary>
	/// Green marks the nock, cyan the full-draw point, and magenta and yellow the hand's start and
	/// full-draw spots.
	/// </summary>
	void OnDrawGizmos () {
		if (parentArcher && parentArcher.hasArrow) {
			Gizmos.color = Color.green;
			Gizmos.DrawCube (arrowGuide.TransformPoint (arrowGuideSpaceNockPosition), new Vector3 (0.025f, 0.025f, 0.025f));

			Gizmos.color = Color.cyan;
			Gizmos.DrawCube (arrowGuide.TransformPoint (arrowGuideSpaceFullDrawPosition), new Vector3 (0.025f, 0.025f, 0.025f));

			Gizmos.color = Color.magenta;
			Gizmos.DrawCube (thisTransform.TransformPoint (localRightArmStartDrawPosition), new Vector3 (0.025f, 0.025f, 0.025f));

			Gizmos.color = Color.yellow;
			Gizmos.DrawCube (thisTransform.TransformPoint (localRightArmFullDrawPosition), new Vector3 (0.025f, 0.025f, 0.025f));
		}
	}
}
