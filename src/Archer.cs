/*
 * Drives one archer's arms, bow and arrows in a networked match: only the owning client reads
 * input, and copies on other clients follow through TNet remote calls. On the owner, Update reads
 * mouse, keyboard and gamepad, moves activityState through Normal, GettingArrow, ReturningArm and
 * ArrowNocked, and rebuilds the ControlState masks that record which arm and joint the input
 * steers. UpdateJoints steps the BodyJoint children and advances the reach-and-return states once
 * every joint has arrived. Each action method (grab, draw, release, joint sync) does its work
 * locally and, when owned, sends the same remote call, which the other copies apply only when not
 * owned.
 */
using UnityEngine;
using System;
using TNet;

/// <summary>
/// Primary class for controlling the player's archer.
/// </summary>
public class Archer : MonoBehaviour
{
	private const string AnimString_HandState = "HandState";

	/// <summary>
	/// Remote call ids: each Send uses one of these, and the receiving copy runs the method tagged
	/// [RFC] with the same id, so the values must stay distinct.
	/// </summary>
	private const byte TNetRFC_SyncJoints = 1;
	private const byte TNetRFC_SyncDraw = 2;
	private const byte TNetRFC_GrabArrow = 3;
	private const byte TNetRFC_ReleaseArrow = 4;
	private const byte TNetRFC_ReleaseDraw = 5;
	private const byte TNetRFC_SyncTransform = 6;
	private const byte TNetRFC_SyncMultiplayerSetup = 7;

	// ControlState enum - stores what part of the archer is currently controlled by what input device
	[Flags]
	public enum ControlState
	{
		/// <summary>
		/// Bit flags are combined with | and cleared with ^ only after testing that the bit is set,
		/// so a clear never turns a bit on; RightArm plus Wrist gives 1 | 4 = 5.
		/// </summary>
		RightArm	 	= (1 << 0), //1
		LeftArm 		= (1 << 1), //2
		Wrist 			= (1 << 2), //4
		ElbowBend 		= (1 << 3), //8
		ArmTwist 		= (1 << 4), //16
		ShoulderMove 	= (1 << 5)  //32
	}
	
	/// <summary>
	/// Combined mask for the current input; the Left and Right masks are per-stick and are rebuilt
	/// from zero every gameplay frame.
	/// </summary>
	[ControlStateAttribute]
	public ControlState controlStates;
	[ControlStateAttribute]
	public ControlState controlStatesLeft;
	[ControlStateAttribute]
	public ControlState controlStatesRight;

	public bool canControl = true;
	
	public ActivityState activityState;

	// refs to objects and variables assigned in the inspector
	
	public bool owned;		
	public bool hasArrow;
	
	public GameObject arrowPrefab;
	public GameObject explodingArrowPrefab;
	public GameObject trajectoryArrowPrefab;
	public Transform arrowAttachPoint;
	public Transform bowStringAttachment;
	public Transform rightArmBase;
	public Animator armsAnimator;
	public Renderer armsRenderer;
	public Renderer[] closeRenderers;

	public Weapon currentWeapon;
	public float releaseDrawSpeed = 10;
	
	public Transform eyeCameraTransform;
	
	public float armSyncFrequency = 0.1f;
	/// <summary>
	/// Countdown to the next joint broadcast, reset to armSyncFrequency each time it drops below
	/// zero.
	/// </summary>
	private float timeUntilArmSync = 0.1f;

	[System.NonSerialized]
	public Arrow currentArrow;
	
	/// <summary>
	/// Both force flags bypass the canControl and gameplayStarted checks in Update.
	/// </summary>
	public bool forceArrowGrab;
	public bool forceDraw;
	public float forceDrawRate = 0.3f;
	
	/// <summary>
	/// When set, this archer receives every call the owner sends to remote peers, so the remote
	/// behaviour can be watched locally.
	/// </summary>
	public Archer testSyncArcher;
	
	private Vector3 localPosition;
	private float dodgeSpeed = 4f;
	public	bool canDodge;
	private float dodgeAmount;
	private Vector3 dodgeOffset = new Vector3(1f, 0f, 0f);			
	private bool dodgingRight;

	public int multiplayerSide = 1;
	public bool inMultiplayer;

	public bool setCamera = true;
	public int spawnPoint = 1; // spawn point selected
	public bool playSounds = true;

	public bool randomArmMaterial;
	public int armMaterialIndex = 1;
	private bool dodgingLeft;

	/// <summary>
	/// Joint steered by each stick: 0 wrist, 1 elbow, 2 shoulder, cycled by the bumpers.
	/// </summary>
	private int leftStickJoint;

	private int rightStickJoint;

	public enum ActivityState
	{
		Normal,
		GettingArrow,
		ReturningArm,
		ArrowNocked
	}

	private TNet.Player owningPlayer;
	
	private BodyJoint[] childJoints;

	// Cached components.
	[System.NonSerialized]
	public Transform thisTransform;					
	[System.NonSerialized]
	public TNObject tnObject;				
	
	/// <summary>
	/// Ownership is fixed here from the owner id TNet reports while the object is being created;
	/// the owned archer registers itself with GameManager and the camera, and runs the multiplayer
	/// setup.
	/// </summary>
	void Awake ()
	{
		// Cache the TNObject. Caching is always preferable to calling GetComponent() in Update.
		tnObject	= GetComponent<TNObject>();
		
		owningPlayer = TNManager.GetPlayer(TNManager.objectOwnerID);
		owned		= (TNManager.objectOwnerID == TNManager.playerID);
		
		// It is imperative to set static variables on Awake instead of Start, since things may be expecting it.
		if (owned)
		{
			// If this is enabled, we will make this the main camera's target
			if (enabled && setCamera)
			{
				CameraManager.SetCameraToArcher(this);
			}
			
			GameManager.PlayerArcher 		= this;
			GameManager.PlayerArcherObject 	= gameObject;
			inMultiplayer = MultiplayerSetup.SetupPlayer();
		}
	}
	
	/// <summary>
	/// Caches the transform and the list of BodyJoint children once; Start, Update and the sync
	/// calls index childJoints, so joints added later are not driven or synced.
	/// </summary>
	void OnEnable ()
	{
		thisTransform = transform;
		tnObject	= GetComponent<TNObject>();
		childJoints = GetComponentsInChildren<BodyJoint>();
	}
	
	// Start
	void Start ()
	{
	
		// inMultiplayer is only set for the owned archer in Awake, so only the owner broadcasts
		// its side and spawn point.
		if (inMultiplayer)
		{
			DoSyncMultiplayerSetup(multiplayerSide, spawnPoint);
		}
		
		if (currentWeapon)
		{
			SetupWeapon();
		}
		
		// Either branch ends in SetArmMaterials, which picks the render layer from ownership.
		if (randomArmMaterial)
		{
			RandomArmMaterial();
			SetArmMaterials();
		}
		else
		{
			SetArmMaterial(armMaterialIndex);
			SetArmMaterials();
		}
		localPosition = thisTransform.localPosition;
	}
	
	public void AllowControl()
	{
		canControl = true;
	}
	
	public void DisallowControl()
	{
		canControl = false;
	}
	
	/// <summary>
	/// The weapon receives its archer, arm and sound setting before Setup runs.
	/// </summary>
	void SetupWeapon()
	{
		currentWeapon.parentArcher = this;
		currentWeapon.rightArm = rightArmBase;
		currentWeapon.playSound = playSounds;
		currentWeapon.Setup();
	}
	
	// Update is called once per frame
	void Update () {

		// Input is read only on the owning client, and only while the game is neither paused nor
		// finished.
		if (owned)
		{
			if (!SceneSetup.paused)
			{
				if (!SceneSetup.levelFinished)
				{
				
					// && binds tighter than ||, so this reads (canControl && gameplayStarted) ||
					// forceDraw || forceArrowGrab.
					if (canControl && SceneSetup.gameplayStarted || forceDraw || forceArrowGrab)
					{
						// check for arrow grabbing
						if (SceneSetup.gameplayStarted && Input.GetAxis("Fire1") > 0.2f || forceArrowGrab)
						{
							// Holding Fire1 with no arrow starts the reach; joint positions are
							// captured only when leaving Normal, so a reach restarted during
							// ReturningArm keeps the earlier pose as its return target.
							if (!hasArrow)
							{
								if (activityState == ActivityState.Normal)
								{
									for (int i = 0; i < childJoints.Length; i++)
									{
										childJoints[i].CaptureJointPositionsForReturning();										
									}
								}
								activityState = ActivityState.GettingArrow;
							}
							else
							{
								// An arrow already in hand while still reaching ends the reach.
								if (activityState == ActivityState.GettingArrow)
								{
									activityState = ActivityState.ReturningArm;
								}
							}
						}
						else
						{
							// Letting go of Fire1 while holding an arrow shoots it with shotForce
							// times actualDrawStrength; for example 30 × 0.5 gives a force of 15.
							if (hasArrow)
							{
								ReleaseArrow(	currentArrow.thisTransform.position,
												currentArrow.thisTransform.forward,
												currentWeapon.shotForce * currentWeapon.actualDrawStrength);
							}
							
							// Letting go mid-reach abandons it and sends the arm back.
							if (activityState == ActivityState.GettingArrow)
							{
								activityState = ActivityState.ReturningArm;
							}
						}
						
						// check for drawing
						if ((activityState == ActivityState.Normal || activityState == ActivityState.ArrowNocked)
							&& hasArrow
							&& (SceneSetup.gameplayStarted && (Input.GetAxis("Fire2") > 0.2f || Input.GetKey(KeyCode.Space)) || forceDraw))
						{
							// The first drawing frame enters ArrowNocked only if StartDraw
							// succeeds; otherwise the draw is retried next frame.
							if (activityState != ActivityState.ArrowNocked)
							{
								if(currentWeapon.StartDraw())
								{
									activityState = ActivityState.ArrowNocked;
									armsAnimator.SetFloat(AnimString_HandState, 1);
								}

							}

							// Mouse Y is inverted and scaled by 100, so a mouse reading of -0.02
							// gives a draw change of 2; with the mouse still, the right stick's
							// vertical axis (×10) is used.
							float drawAmount = -Input.GetAxis("Mouse Y")*100f;
							if (Mathf.Abs(drawAmount) < 0.001f)
							{
								drawAmount = Input.GetAxis("Joy-Vertical2")*10f;
							}
							
							// A forced draw advances at forceDrawRate per second, about 0.0048 per
							// frame at 60 fps with the default 0.3.
							if (forceDraw)
							{
								drawAmount = forceDrawRate * Time.deltaTime;
							}


							// Holding LeftShift during gameplay freezes the draw, since Shift also
							// switches control to the left arm below.
							if (activityState == ActivityState.ArrowNocked && !(SceneSetup.gameplayStarted && Input.GetKey(KeyCode.LeftShift)))
							{
								currentWeapon.ApplyDrawChange(drawAmount);
							}

							// Only noticeable changes are broadcast; the owner ignores SyncDraw's
							// arguments and sends the weapon's own values.
							if (Mathf.Abs(drawAmount) > 0.02f)
							{
								SyncDraw(0,0);
							}
						}
						else
						{

							// With no draw input while nocked, the draw unwinds by
							// releaseDrawSpeed each frame until ApplyDrawChange reports true, then
							// the state returns to Normal and the release is broadcast; every
							// unwinding frame is synced.
							if (activityState == ActivityState.ArrowNocked)
							{
								if (currentWeapon.ApplyDrawChange(-1 * releaseDrawSpeed))
								{
									activityState = ActivityState.Normal;
									ReleaseDraw();
									armsAnimator.SetFloat(AnimString_HandState, .5f);
								}
								SyncDraw(0,0);
							}
						}
						
						if (SceneSetup.gameplayStarted)
						{
							// check for control switching
					
							float axisLeftStickMag = Input.GetAxis("Joy-Horizontal1") + Input.GetAxis("Joy-Vertical1");
							float axisRightStickMag = Input.GetAxis("Joy-Horizontal2") + Input.GetAxis ("Joy-Vertical2");
							// Axis sums act as a movement test: any non-zero value hands both arms
							// to the sticks.
							bool joystickMoving = false;
							// The per-stick masks start empty every frame, while controlStates
							// carries over and has its bits set or cleared below.
							controlStatesLeft = controlStatesRight = 0;
					
							if (Mathf.Abs (axisLeftStickMag) > 0 || Mathf.Abs (axisRightStickMag) > 0)
							{
								joystickMoving = true;
								
								// simulate the joystick moving both arms at once
								controlStates |= ControlState.LeftArm;
								controlStates |= ControlState.RightArm;
								
								controlStatesLeft |= ControlState.LeftArm;
								controlStatesRight |= ControlState.RightArm;
							}
							else if (Input.GetKey(KeyCode.LeftShift))
							{
								// Shift selects the left arm alone; without a stick or Shift, the
								// right arm is selected alone.
								controlStates |= ControlState.LeftArm;
								if ((controlStates & ControlState.RightArm) == ControlState.RightArm)
									controlStates ^= ControlState.RightArm;
							}
							else
							{
								controlStates |= ControlState.RightArm;
								if ((controlStates & ControlState.LeftArm) == ControlState.LeftArm)
									controlStates ^= ControlState.LeftArm;
						
							}

							// Checking for control deltas

							bool shoulderMoving = Input.GetKey(KeyCode.Q);
							// Q (shoulder) wins over E (elbow); the wrist moves when neither is
							// held.
							bool elbowMoving = !shoulderMoving && (Input.GetKey(KeyCode.E));
							bool wristMoving = !shoulderMoving && !elbowMoving;



							// Each bumper press steps 0, 1, 2 and back to 0, and shows only the
							// label for the new joint.
							if (Input.GetButtonDown("LeftBumper"))
							{
								leftStickJoint++;
								if (leftStickJoint == 3) leftStickJoint = 0;
								
								Menu.LeftWristLabel.SetActive(false);
								Menu.LeftElbowLabel.SetActive(false);
								Menu.LeftShoulderLabel.SetActive(false);
							
								if (leftStickJoint == 0)
									Menu.LeftWristLabel.SetActive(true);
								if (leftStickJoint == 1)
									Menu.LeftElbowLabel.SetActive(true);
								if (leftStickJoint == 2)
									Menu.LeftShoulderLabel.SetActive(true);
					
							}

							if (Input.GetButtonDown("RightBumper"))
							{
								rightStickJoint++;
								if (rightStickJoint == 3) rightStickJoint = 0;
								
								Menu.RightWristLabel.SetActive(false);
								Menu.RightElbowLabel.SetActive(false);
								Menu.RightShoulderLabel.SetActive(false);
								
								if (rightStickJoint == 0)
									Menu.RightWristLabel.SetActive(true);
								if (rightStickJoint == 1)
									Menu.RightElbowLabel.SetActive(true);
								if (rightStickJoint == 2)
									Menu.RightShoulderLabel.SetActive(true);
					
							}
							
							// deltas are overridden by joystick
							if (joystickMoving)
							{
								// With sticks in use, the joints the sticks have selected decide
								// what moves; the wrist also stays active while an arrow is
								// nocked.
								shoulderMoving = (leftStickJoint == 2 || rightStickJoint == 2);
								elbowMoving = (leftStickJoint == 1 || rightStickJoint == 1);
								wristMoving = (leftStickJoint == 0 || rightStickJoint == 0 || activityState == ActivityState.ArrowNocked);
							}

							if (shoulderMoving)
							{
								// A stick's mask gets the shoulder bit only when that stick has
								// the shoulder selected.
								controlStates |= ControlState.ShoulderMove;
								if (leftStickJoint == 2)
									controlStatesLeft |= ControlState.ShoulderMove;
								else if ((controlStatesLeft & ControlState.ShoulderMove) == ControlState.ShoulderMove)
									controlStatesLeft ^= ControlState.ShoulderMove;
								
								if (rightStickJoint == 2)
									controlStatesRight |= ControlState.ShoulderMove;
								else if ((controlStatesRight & ControlState.ShoulderMove) == ControlState.ShoulderMove)
									controlStatesRight ^= ControlState.ShoulderMove;
							}
							else
							{
								if ((controlStates & ControlState.ShoulderMove) == ControlState.ShoulderMove)
									controlStates = controlStates ^ ControlState.ShoulderMove;
							}
							if (elbowMoving)
							{
								// Elbow mode always sets ElbowBend and ArmTwist together, and
								// clears them together.
								controlStates |= ControlState.ElbowBend;
								controlStates |= ControlState.ArmTwist;
						
								
								if (leftStickJoint == 1)
								{
									controlStatesLeft |= ControlState.ElbowBend;
									controlStatesLeft |= ControlState.ArmTwist;
								}
								else
								{
									if ((controlStatesLeft & ControlState.ElbowBend) == ControlState.ElbowBend)
										controlStatesLeft ^= ControlState.ElbowBend;
									if ((controlStatesLeft & ControlState.ArmTwist) == ControlState.ArmTwist)
										controlStatesLeft ^= ControlState.ArmTwist;
						
								}
								if (rightStickJoint == 1)
								{
									controlStatesRight |= ControlState.ElbowBend;
									controlStatesRight |= ControlState.ArmTwist;
								}
								else
								{
									if ((controlStatesRight & ControlState.ElbowBend) == ControlState.ElbowBend)
										controlStatesRight ^= ControlState.ElbowBend;
									if ((controlStatesRight & ControlState.ArmTwist) == ControlState.ArmTwist)
										controlStatesRight ^= ControlState.ArmTwist;
						
								}
							}
							else
							{
								if ((controlStates & ControlState.ElbowBend) == ControlState.ElbowBend)
									controlStates = controlStates ^ ControlState.ElbowBend;
								if ((controlStates & ControlState.ArmTwist) == ControlState.ArmTwist)
									controlStates = controlStates ^ ControlState.ArmTwist;
							}
							if (wristMoving)
							{
								controlStates |= ControlState.Wrist;
								
								if (leftStickJoint == 0)
									controlStatesLeft |= ControlState.Wrist;
								else if ((controlStatesLeft & ControlState.Wrist) == ControlState.Wrist)
									controlStatesLeft = controlStatesLeft ^ ControlState.Wrist;
								
								// if an arrow is nocked, only allow wrist control on the right hand
								if ((rightStickJoint == 0) || activityState == ActivityState.ArrowNocked)
									controlStatesRight |= ControlState.Wrist;
								else if ((controlStatesRight & ControlState.Wrist) == ControlState.Wrist)
									controlStatesRight ^= ControlState.Wrist;
							}
							else
							{
								if ((controlStates & ControlState.Wrist) == ControlState.Wrist)
									controlStates = controlStates ^ ControlState.Wrist;
							}

							// On keyboard and mouse, both per-stick masks mirror the combined
							// mask.
							if (!joystickMoving)
							{
								controlStatesLeft = controlStates;
								controlStatesRight = controlStates;
							}
						}

						// Joints are driven every controlled frame, while the network update is
						// throttled.
						UpdateJoints();
						
						// With the default 0.1 s, joint angles are sent about ten times per
						// second.
						timeUntilArmSync -= Time.deltaTime;
						if (timeUntilArmSync < 0)
						{
							timeUntilArmSync = armSyncFrequency;
							SyncJoints(null);
						}
						
						// debug code
						if (Input.GetKeyUp(KeyCode.I))
						{
							NextArmMaterial();
						}
					}
				}
			}
		}
		

	}
	
	// Update the bones in the arm
	void UpdateJoints()
	{
		// Runs the joints in passes by ascending updateIndex until each joint has been updated
		// once; indices {0,0,1} give two updates in pass 0 and one in pass 1. With no joints the
		// loop is skipped and allJointsArrived stays true, so a reach completes at once.
		int updateIndex = 0;
		int totalJointUpdates = childJoints.Length;
		// True while all joints have reached their target; any joint still moving
		// clears it.
		bool allJointsArrived = true;
		while (totalJointUpdates > 0)
		{
			for (int i = 0; i < childJoints.Length; i++)
			{
				if (childJoints[i].updateIndex == updateIndex)
				{				
					childJoints[i].JointUpdate();
					
					if (activityState == ActivityState.GettingArrow)
					{
						if (!childJoints[i].JointGetArrow())
						{
							if (allJointsArrived)
							{
								allJointsArrived = false;
							}
						}
					}
					else if (activityState == ActivityState.ReturningArm)
					{
						if (!childJoints[i].JointReturning())
						{
							if (allJointsArrived)
							{
								allJointsArrived = false;
							}
						}		
					}
					

					
					totalJointUpdates--;
				}
				if (totalJointUpdates == 0)
					break;
			}
			updateIndex++;
		}
		
		// A finished reach spawns the arrow and starts the return; a finished return goes back to
		// Normal.
		if (activityState == ActivityState.GettingArrow){
			if (allJointsArrived)
			{
				activityState = ActivityState.ReturningArm;
				GrabArrow();
			}
		}
		else if (activityState == ActivityState.ReturningArm)
		{
			if (allJointsArrived)
			{
				activityState = ActivityState.Normal;
			}
		}
	}
	
	/// <summary>
	/// Applies the stored rotation values, used after remote angles arrive.
	/// </summary>
	public void SetJointRotations()
	{
		for (int i = 0; i < childJoints.Length; i++)
		{
			childJoints[i].SetRotations();
		}
	}
	
	/// <summary>
	/// OthersSaved keeps the call on the server, so players who join later also receive the last
	/// position.
	/// </summary>
	public void DoSyncTransform()
	{
		if (owned)
		{
			tnObject.Send(TNetRFC_SyncTransform, Target.OthersSaved, thisTransform.position, thisTransform.rotation);
		}
	}
	
	[RFC(TNetRFC_SyncTransform)]
	public void SyncTransform(Vector3 position, Quaternion rotation)
	{
		// Only non-owned copies accept a position, so the owner's own transform is never
		// overwritten.
		if (!owned)
		{
			thisTransform.position = position;
			thisTransform.rotation = rotation;
		}
	}
	
	// Send the multiplayer setup options
	public void DoSyncMultiplayerSetup(int playerSide, int spawnPointIndex)
	{
		Debug.Log ("DoSyncMultiplayerSetup "+owned);
		// Only the owner sends; a non-owned copy receiving it hands the side and spawn index to
		// MultiplayerSetup.
		if (owned)
		{
			tnObject.Send(TNetRFC_SyncMultiplayerSetup, Target.OthersSaved, playerSide, spawnPointIndex);
		}
	}
	
	[RFC(TNetRFC_SyncMultiplayerSetup)]
	public void SyncMultiplayerSetup(int playerSide, int spawnPointIndex)
	{
		Debug.Log ("SyncMultiplayerSetup "+owned);
		if (!owned)
		{
			MultiplayerSetup.SetupOtherPlayer(this, playerSide, spawnPointIndex);
		}
	}
	
	// Send joint angles to other players
	[RFC(TNetRFC_SyncJoints)]
	public void SyncJoints(float[] jointAngles)
	{
		// Owner and receiver share this method: the owner (called with null) packs angles, and the
		// receiver unpacks them. Per joint, X comes before Y and only flagged axes are included,
		// so joints A(X,Y) and B(Y) give [A.x, A.y, B.y]; both sides need the same joint order and
		// flags or the values shift.
		if (!owned)
		{
			int angleIndex = 0;
			for (int i = 0; i < childJoints.Length; i++)
			{
				if (childJoints[i].syncRotationAxisX)
				{
					childJoints[i].currentRotationX = jointAngles[angleIndex];
					angleIndex++;
				}
				
				if (childJoints[i].syncRotationAxisY)
				{
					childJoints[i].currentRotationY = jointAngles[angleIndex];
					angleIndex++;
				}
			}
			
			SetJointRotations();
		}
		else
		{
			
			List<float> jointAnglesList = new List<float>();
			for (int i = 0; i < childJoints.Length; i++)
			{
				if (childJoints[i].syncRotationAxisX)
				{
					jointAnglesList.Add(childJoints[i].currentRotationX);
				}
				
				if (childJoints[i].syncRotationAxisY)
				{
					jointAnglesList.Add(childJoints[i].currentRotationY);
				}
			}
			
			tnObject.SendQuickly(TNetRFC_SyncJoints, Target.OthersSaved, jointAnglesList.ToArray());
			
			if (testSyncArcher)
			{
				testSyncArcher.SyncJoints(jointAnglesList.ToArray());
			}
		}
	}
	
	[RFC(TNetRFC_SyncDraw)]
	public void SyncDraw(float drawAmount, float actualDrawAmount)
	{
		if (!owned)
		{
			// A copy that never received the grab has no arrow and ignores draw updates.
			if (currentArrow == null)
				return;
			// A positive draw on an unnocked remote weapon starts the draw before the value is
			// set.
			if (!currentWeapon.nocked && drawAmount > 0)
			{
				currentWeapon.StartDraw();
			}
			
			currentWeapon.SetDraw(drawAmount, actualDrawAmount);
		}
		else
		{
			// The owner ignores its arguments and sends the weapon's current values.
			float drawAmountToSend = currentWeapon.drawStrength;
			float actualDrawAmountToSend = currentWeapon.actualDrawStrength;
			
			tnObject.SendQuickly(TNetRFC_SyncDraw, Target.OthersSaved, drawAmountToSend, actualDrawAmountToSend);
			
			if (testSyncArcher)
			{
				testSyncArcher.SyncDraw(drawAmountToSend, actualDrawAmountToSend);
			}
		}
	}

	/// <summary>
	/// The owner notifies others, who are not sent a saved call; every copy then releases its own
	/// weapon draw.
	/// </summary>
	[RFC(TNetRFC_ReleaseDraw)]
	void ReleaseDraw()
	{
		if (owned)
		{
			if (testSyncArcher)
			{
				testSyncArcher.ReleaseDraw();
			}
			
			tnObject.Send(TNetRFC_ReleaseDraw, Target.Others);
		}		
		
		currentWeapon.ReleaseDraw();
	}

	/// <summary>
	/// Each client instantiates its own arrow locally; only the owner notifies the others, and
	/// AttachArrowToArcher picks the arrow's layer from ownership.
	/// </summary>
	[RFC(TNetRFC_GrabArrow)]
	void GrabArrow()
	{
		currentArrow = ((GameObject)Instantiate(arrowPrefab)).GetComponent<Arrow>();
		currentArrow.AttachArrowToArcher(arrowAttachPoint,this);
		armsAnimator.SetFloat(AnimString_HandState, .5f);
		hasArrow = true;
		
		if (owned)
		{
			if (testSyncArcher)
			{
				testSyncArcher.GrabArrow();
			}
			 
			tnObject.Send(TNetRFC_GrabArrow, Target.Others);
		}
	}

	/// <summary>
	/// Remote copies fire using the sender's position, direction and force so that the shots match;
	/// the null check covers copies that never received the grab.
	/// </summary>
	[RFC(TNetRFC_ReleaseArrow)]
	void ReleaseArrow(Vector3 arrowPosition, Vector3 arrowDirection, float arrowForce)
	{
		if (!owned)
		{
			if (currentArrow != null) // null-check to prevent an exception
			{
				currentArrow.Fire(arrowPosition, arrowDirection, arrowForce);
				currentWeapon.Fire();
				currentWeapon.ReleaseDraw();
			}
		}
		else
		{
			if (testSyncArcher)
			{
				testSyncArcher.ReleaseArrow(arrowPosition, arrowDirection, arrowForce);
			}
		
			
			
			// The owner sends before firing locally, using the arrow pose read in Update.
			tnObject.Send(TNetRFC_ReleaseArrow, Target.Others, arrowPosition, arrowDirection, arrowForce);
			currentArrow.Fire(arrowPosition, arrowDirection, arrowForce);
			currentWeapon.Fire();
			currentWeapon.ReleaseDraw();
		}

		// Firing ends any nocked state; the hand animation goes back to 0 and the arrow slot is
		// emptied.
		if (activityState == ActivityState.ArrowNocked)
		{
			activityState	= ActivityState.Normal;
		}
		
		armsAnimator.SetFloat(AnimString_HandState, 0f);
		
		hasArrow = false;
	}
	
	// material-related
	public void RandomArmMaterial()
	{
		// A null result leaves the current materials in place.
		Material[] selectedMaterial = ProbablyArcheryDefinitions.GetRandomArmMaterial();
		if (selectedMaterial != null)
		armsRenderer.sharedMaterials = selectedMaterial;
	}
	
	public void NextArmMaterial()
	{
		Material[] selectedMaterial = ProbablyArcheryDefinitions.GetNextArmMaterial(armsRenderer.sharedMaterials[0]);
		armsRenderer.sharedMaterials = selectedMaterial;
	}
	
	public void SetArmMaterial(int index)
	{
		Material[] selectedMaterial = ProbablyArcheryDefinitions.GetArmMaterial(index);
		if (selectedMaterial != null)
		armsRenderer.sharedMaterials = selectedMaterial;
	}

	/// <summary>
	/// The owner's arms go on the CloseCamera layer and other players' arms on Default, matching
	/// how Arrow layers its renderer.
	/// </summary>
	public void SetArmMaterials()
	{
		if (owned)
		{
			SetForCloseCamera();
		}
		else
		{
			SetForFarCamera();
		}
	}	
	
	public void SetForFarCamera()
	{
		int layerFar = LayerMask.NameToLayer("Default");
		armsRenderer.gameObject.layer = layerFar;
		for (int i = 0; i < closeRenderers.Length; i++)
		{
			closeRenderers[i].gameObject.layer = layerFar;
		}
	}
	
	public void SetForCloseCamera()
	{
		int layerClose = LayerMask.NameToLayer("CloseCamera");
		armsRenderer.gameObject.layer = layerClose;
		for (int i = 0; i < closeRenderers.Length; i++)
		{
			closeRenderers[i].gameObject.layer = layerClose;
		}
	}
}
