/*
 * Turns one bone about two axes, kept as two clamped angles and always reapplied from the rotation
 * it woke with. While the owning archer's control flags and activity state match, JointUpdate
 * steers the angles from mouse or joystick input. JointGetArrow and JointReturning instead step
 * the angles toward fixed targets until they report arrival. CaptureJointPositionsForReturning
 * must run before JointReturning, because it sets the return targets.
 */
using UnityEngine;

public class BodyJoint : MonoBehaviour {
	/// <summary>
	/// BodyJointsUpdater runs lower values first, starting at 0.
	/// </summary>
	public int updateIndex;
	public Archer parentArcher;
	/// <summary>
	/// Every flag listed here must be set for the joint to move. A LeftArm or RightArm flag decides
	/// which of the archer's flag sets is checked and which joystick is read.
	/// </summary>
	[ControlState]public Archer.ControlState requiredControlStates;
	/// <summary>
	/// If any of these flags is set in the archer's shared controlStates, the joint does not move.
	/// </summary>
	[ControlState]public Archer.ControlState requiredNegativeControlStates;
	/// <summary>
	/// With an empty array the joint never moves, because no state can match.
	/// </summary>
	public Archer.ActivityState[] allowedActivityStates;
	
	public Vector3 rotationAxisX = Vector3.forward;
	public float minRotationXAngle = -45.0f;
	public float maxRotationXAngle = 45.0f;
	
	public Vector3 rotationAxisY = Vector3.right;
	public float minRotationYAngle = -45.0f;
	public float maxRotationYAngle = 45.0f;
	
	public float rotationXMoveSpeed = 1.0f;
	public float rotationYMoveSpeed = 1.0f;

	public bool movesToGetArrow;
	public bool moveScreenRelative;
	public float rotationXAutoMoveSpeed = 1.0f;
	public float rotationYAutoMoveSpeed = 1.0f;

	public bool syncRotationAxisX;
	public bool syncRotationAxisY;
	
	public float rotationXForGettingArrow;
	public float rotationYForGettingArrow;
	/// <summary>
	/// Written only by CaptureJointPositionsForReturning.
	/// </summary>
	private float rotationXForReturningArrow;
	private float rotationYForReturningArrow;
	/// <summary>
	/// Averaged with the current angle to form the return target.
	/// </summary>
	public float originalXForReturningArrow;
	public float originalYForReturningArrow;

	[System.NonSerialized] public float currentRotationX;
	[System.NonSerialized] public float currentRotationY;
	
	private Quaternion originalLocalRotation;
	
	private Transform thisTransform;

	void Awake () {
		thisTransform = transform;
		originalLocalRotation = thisTransform.localRotation;
	}

	public void JointUpdate() {
		// LeftArm is tested first, so if both arm flags are required, only the left flag set is
		// checked.
		bool moveLeft = (requiredControlStates & Archer.ControlState.LeftArm) == Archer.ControlState.LeftArm;
		bool moveRight = (requiredControlStates & Archer.ControlState.RightArm) == Archer.ControlState.RightArm;

		if(moveLeft) {
			if((parentArcher.controlStatesLeft & requiredControlStates) != requiredControlStates) return;
		}
		else if(moveRight) {
			if((parentArcher.controlStatesRight & requiredControlStates) != requiredControlStates) return;
		}
		else {
			if((parentArcher.controlStates & requiredControlStates) != requiredControlStates) return;
		}

		if((parentArcher.controlStates & requiredNegativeControlStates) != 0) return;
		
		bool allowedActivityState = false;
		for(int i = 0; i < allowedActivityStates.Length; i++) {
			if(allowedActivityStates[i] == parentArcher.activityState) {
				allowedActivityState = true;
				break;
			}
		}
		if(!allowedActivityState) return;
		
		// Mouse deltas are scaled by 100. The joystick fallback below is scaled only by 10, after
		// the response curve.
		float inputX = Input.GetAxis ("Mouse X") * 100.0f;
		float inputY = -Input.GetAxis ("Mouse Y") * 100.0f;
		
		// Mouse motion under 0.001 counts as none, so the joystick can take over.
		if(Mathf.Abs (inputX) < 0.001f) {
			// Every joint not tagged LeftArm, including joints that require neither arm, reads the
			// second stick.
			if(moveLeft) inputX = ControlManager.joystickCurve.Evaluate(Input.GetAxis ("Joy-Horizontal1")) * 10.0f;
			else inputX = ControlManager.joystickCurve.Evaluate(Input.GetAxis ("Joy-Horizontal2")) * 10.0f;
		}
		
		if(Mathf.Abs (inputY) < 0.001f) {
			// Only the first stick's vertical axis is negated here.
			if(moveLeft) inputY = -ControlManager.joystickCurve.Evaluate(Input.GetAxis ("Joy-Vertical1")) * 10.0f;
			else inputY = ControlManager.joystickCurve.Evaluate(Input.GetAxis ("Joy-Vertical2")) * 10.0f;
		}
		
		// Maps each rotation axis into the archer's space and drops its z part. Vertical input
		// then turns an axis that lies along the archer's right, and horizontal input turns one
		// that lies along up. For example, if rotationAxisX maps to right, xRightDot is 1 and
		// xUpDot is 0, so only vertical input changes X. An axis along the archer's z becomes a
		// zero vector and never turns.
		if(moveScreenRelative) {
			Vector3 localRotationAxisX = parentArcher.thisTransform.InverseTransformDirection(thisTransform.TransformDirection(rotationAxisX));
			localRotationAxisX.z = 0.0f;
			localRotationAxisX.Normalize();

			Vector3 localRotationAxisY = parentArcher.thisTransform.InverseTransformDirection(thisTransform.TransformDirection(rotationAxisY));
			localRotationAxisY.z = 0.0f;
			localRotationAxisY.Normalize();

			float xRightDot = Vector3.Dot (localRotationAxisX, Vector3.right);
			float xUpDot = Vector3.Dot (localRotationAxisX, Vector3.up);
			
			float yRightDot = Vector3.Dot (localRotationAxisY, Vector3.right);
			float yUpDot = Vector3.Dot (localRotationAxisY, Vector3.up);
			
			// Example: inputY 10, xRightDot 1, rotationXMoveSpeed 1 and a 0.02-second frame add
			// 0.2 degrees.
			currentRotationX += ((inputY * xRightDot) + (inputX * xUpDot)) * rotationXMoveSpeed * Time.deltaTime;
			currentRotationX = Mathf.Clamp (currentRotationX, minRotationXAngle, maxRotationXAngle);
			
			currentRotationY += ((inputY * yRightDot) + (inputX * yUpDot)) * rotationYMoveSpeed * Time.deltaTime;
			currentRotationY = Mathf.Clamp (currentRotationY, minRotationYAngle, maxRotationYAngle);
		}
		else {
			currentRotationX += inputX * rotationXMoveSpeed * Time.deltaTime;
			currentRotationX = Mathf.Clamp (currentRotationX, minRotationXAngle, maxRotationXAngle);
			
			currentRotationY += inputY * rotationYMoveSpeed * Time.deltaTime;
			currentRotationY = Mathf.Clamp (currentRotationY, minRotationYAngle, maxRotationYAngle);
		}
		
		SetRotations();
	}

	/// <summary>
	/// Steps each angle toward its target by the auto speed times the frame time, snapping to the
	/// target rather than overshooting. For example, a current angle of 10 with a target of 12 and
	/// a step of 3 lands exactly on 12. The method returns true once both angles arrive, so callers
	/// repeat it each frame until then. Joints without movesToGetArrow report done at once.
	/// </summary>
	public bool JointGetArrow() {
		if(!movesToGetArrow) return true;

		if(currentRotationX < rotationXForGettingArrow) {
			currentRotationX += rotationXAutoMoveSpeed * Time.deltaTime;
			if(currentRotationX > rotationXForGettingArrow) currentRotationX = rotationXForGettingArrow;
		}
		else if(currentRotationX > rotationXForGettingArrow) {
			currentRotationX -= rotationXAutoMoveSpeed * Time.deltaTime;
			if(currentRotationX < rotationXForGettingArrow) currentRotationX = rotationXForGettingArrow;
		}

		if(currentRotationY < rotationYForGettingArrow) {
			currentRotationY += rotationYAutoMoveSpeed * Time.deltaTime;
			if(currentRotationY > rotationYForGettingArrow) currentRotationY = rotationYForGettingArrow;
		}
		else if(currentRotationY > rotationYForGettingArrow) {
			currentRotationY -= rotationYAutoMoveSpeed * Time.deltaTime;
			if(currentRotationY < rotationYForGettingArrow) currentRotationY = rotationYForGettingArrow;
		}

		SetRotations();

		// Exact float equality works here because the snap assigns the target value itself.
		if(currentRotationX == rotationXForGettingArrow && currentRotationY == rotationYForGettingArrow) return true;
		return false;
	}

	/// <summary>
	/// Uses the same stepping as JointGetArrow, but toward the midpoints set by
	/// CaptureJointPositionsForReturning.
	/// </summary>
	public bool JointReturning() {
		if(!movesToGetArrow) return true;
		
		if(currentRotationX < rotationXForReturningArrow) {
			currentRotationX += rotationXAutoMoveSpeed * Time.deltaTime;
			if(currentRotationX > rotationXForReturningArrow) currentRotationX = rotationXForReturningArrow;
		}
		else if(currentRotationX > rotationXForReturningArrow) {
			currentRotationX -= rotationXAutoMoveSpeed * Time.deltaTime;
			if(currentRotationX < rotationXForReturningArrow) currentRotationX = rotationXForReturningArrow;
		}
		
		if(currentRotationY < rotationYForReturningArrow) {
			currentRotationY += rotationYAutoMoveSpeed * Time.deltaTime;
			if(currentRotationY > rotationYForReturningArrow) currentRotationY = rotationYForReturningArrow;
		}
		else if(currentRotationY > rotationYForReturningArrow) {
			currentRotationY -= rotationYAutoMoveSpeed * Time.deltaTime;
			if(currentRotationY < rotationYForReturningArrow) currentRotationY = rotationYForReturningArrow;
		}
		
		SetRotations();
		
		if(currentRotationX == rotationXForReturningArrow && currentRotationY == rotationYForReturningArrow) return true;
		return false;
	}
	
	/// <summary>
	/// Rebuilds from the rotation the joint woke with so angles are absolute, not added to the last frame;
	/// X is applied before Y.
	/// </summary>
	public void SetRotations() {
		transform.localRotation = originalLocalRotation;

		if(currentRotationX != 0.0f) transform.Rotate (rotationAxisX, currentRotationX, Space.Self);
		// Because Rotate uses Space.Self, the Y axis is taken in the frame already turned by X.
		if(currentRotationY != 0.0f) transform.Rotate (rotationAxisY, currentRotationY, Space.Self);
	}

	public void CaptureJointPositionsForReturning() {
		// Example: a current angle of 30 and an original of 10 give a return target of 20.
		rotationXForReturningArrow = (currentRotationX + originalXForReturningArrow) * 0.5f;
		rotationYForReturningArrow = (currentRotationY + originalYForReturningArrow) * 0.5f;
	}
}
