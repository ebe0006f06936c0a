/*
 * An enemy that follows a waypoint path, or walks straight ahead when it has none, synced over
 * TNet with the host in charge. In siege mode the host picks a side and path in Awake. It then
 * sends saved RFCs with path progress, direction and index so other peers rebuild the same path,
 * and sends speed changes and deaths the same way. Reaching the path's end, an arrow hit, an
 * explosion or passing below a z limit removes or kills it. Die switches it to a ragdoll.
 */
using UnityEngine;
using System;
using TNet;

public class ChargingGuy : MonoBehaviour {
	/// <summary>
	/// These RFC ids must match the RFC attributes on the methods below.
	/// </summary>
	private const byte TNetRFC_Sync = 1;
	private const byte TNetRFC_Die = 2;
	private const byte TNetRFC_SetSpeed = 3;
	private const byte TNetRFC_Destroy = 4;

	public float speed = 3.0f;
	
	public string sprintAnimationName = "sprint";
	public float sprintSpeed = 3.0f;
	
	public string runAnimationName = "run";
	public float runSpeed = 2.0f;
	
	public string walkAnimationName = "walk";
	public float walkSpeed = 1.0f;

	private Ragdoll ragdoll;
	public bool snapToGround;
	public LayerMask groundLayerMask;
	public Transform[] detachOnDeath;

	public bool playFootStep;
	private bool previousPlayFootStep;
	public GameObject[] footstepSounds;

	public WaypointPath pathToFollow;
	/// <summary>
	/// With 1, pathT runs from 0 to 1 (side 1). With -1, it runs from 1 to 0. Sync also uses this
	/// sign to choose which side's path list to index.
	/// </summary>
	public float pathDirection = 1.0f;
	public float pathT;
	private float pathLength;
	/// <summary>
	/// The change in pathT per second. For example, speed 2 on a 40-unit path gives 0.05, so the
	/// path takes 20 seconds end to end.
	/// </summary>
	private float pathRelativeSpeed;
	public float syncFrequency = 0.2f;
	public float explodeWhenLessThanZ = -100.0f;
	
	private float timeUntilSync;

	private bool destroyAfterDeath;
	private float lifetimeAfterDeath = 30.0f;

	private bool side1;
	private byte pathIndex;

	private GameObject rustleSound;
	private GameObject screamSound;

	[System.NonSerialized] public Transform thisTransform;
	private TNObject tnObject;

	private bool dead;

	void Awake () {
		thisTransform = transform;
		tnObject = GetComponent<TNObject>();
		ragdoll = GetComponent<Ragdoll>();

		// destroyAfterDeath is set on every peer in siege mode, but Die uses it only on the host.
		if(MultiplayerSetup.CurrentMultiplayerSetup is MultiplayerSiegeSetup) {
			MultiplayerSiegeSetup siegeSetup = (MultiplayerSiegeSetup)MultiplayerSetup.CurrentMultiplayerSetup;

			destroyAfterDeath = true;
			
			if(TNManager.isHosting) {
				// Run is called before a path is chosen, so the relative speed is set further
				// down, once pathToFollow exists.
				Run();

				if(siegeSetup.lastWarriorWasSide1) {
					pathIndex = (byte)siegeSetup.path1Index;
					pathToFollow = siegeSetup.side1Path[pathIndex];
					pathT = 0.0f;
					pathDirection = 1.0f;
					side1 = true;
				}
				else {
					pathIndex = (byte)siegeSetup.path2Index;
					pathToFollow = siegeSetup.side2Path[pathIndex];
					pathT = 1.0f;
					pathDirection = -1.0f;
					side1 = false;
				}

				siegeSetup.warriorCreated = true;
				
				DoSync();
			}
		}

		if(pathToFollow) {
			pathLength = pathToFollow.Length;
			pathRelativeSpeed = speed / pathLength;
		}

		Transform soundObject = transform.FindChild ("Audio-Rustling");
		if (soundObject)
			rustleSound = soundObject.gameObject;

		soundObject = transform.FindChild ("Audio-Scream");
		if (soundObject)
			screamSound = soundObject.gameObject;
	}
	
	void Start () {
		if(TNManager.isHosting && tnObject) {
			// The message is saved, so peers that join later also receive the starting position.
			tnObject.Send(TNetRFC_Sync, Target.OthersSaved, pathT, pathDirection, pathIndex);
			DoSync();
		}
	}
	
	public void DoSync () {
		if(TNManager.isHosting && tnObject)
			tnObject.Send(TNetRFC_SetSpeed, Target.OthersSaved, false, true, false);
	}
	
	/// <summary>
	/// Each speed setter recomputes the path rate. Only the host broadcasts, so peers that run
	/// these methods through SetSpeed do not echo the message back.
	/// </summary>
	public void Sprint () {
		speed = sprintSpeed;
		if(pathToFollow)
			pathRelativeSpeed = speed / pathLength;
		animation.Play(sprintAnimationName);
		
		if(TNManager.isHosting && tnObject)
			tnObject.Send(TNetRFC_SetSpeed, Target.OthersSaved, true, false, false);
	}
	
	public void Run () {
		speed = runSpeed;
		if(pathToFollow)
			pathRelativeSpeed = speed / pathLength;
		animation.Play(runAnimationName);
		
		if(TNManager.isHosting && tnObject)
			tnObject.Send(TNetRFC_SetSpeed, Target.OthersSaved, false, true, false);
	}

	public void Walk () {
		speed = walkSpeed;
		if(pathToFollow)
			pathRelativeSpeed = speed / pathLength;
		animation.Play(walkAnimationName);

		if(TNManager.isHosting && tnObject)
			tnObject.Send(TNetRFC_SetSpeed, Target.OthersSaved, false, false, true);
	}
	
	void Update () {
		// Plays one random footstep when playFootStep turns from false to true.
		if(playFootStep && !previousPlayFootStep) {
			Instantiate (footstepSounds[UnityEngine.Random.Range (0, footstepSounds.Length)], transform.position, Quaternion.identity);
		}

		previousPlayFootStep = playFootStep;

		if(!pathToFollow) {
			thisTransform.position += thisTransform.forward * speed * Time.deltaTime;
		}
		else {
			pathT += Time.deltaTime * pathRelativeSpeed * pathDirection;
			pathT = Mathf.Clamp01 (pathT);

			thisTransform.position = pathToFollow.GetPositionFast (pathT);
			
			Vector3 rearPosition;
			Vector3 frontPosition;
			
			// Faces toward a point 0.02 ahead in the direction of travel. Near the end it looks
			// from 0.02 behind to the current point instead. For example, at pathT 0.99 going
			// forward, forwardT 1.01 falls back to 0.97 to here.
			if(pathDirection == 1.0f) {
				float backT = pathT;
				float forwardT = pathT + 0.02f;
				if(forwardT >= 1.0f) {
					forwardT = pathT;
					backT = pathT - 0.02f;

					rearPosition = pathToFollow.GetPositionFast (backT);
					frontPosition = thisTransform.position;
				}
				else {
					rearPosition = thisTransform.position;
					frontPosition = pathToFollow.GetPositionFast (forwardT);
				}
			}
			else {
				float backT = pathT;
				float forwardT = pathT - 0.02f;
				if(forwardT <= 0.0f) {
					forwardT = pathT;
					backT = pathT + 0.02f;

					rearPosition = pathToFollow.GetPositionFast (backT);
					frontPosition = thisTransform.position;
				}
				else {
					rearPosition = thisTransform.position;
					frontPosition = pathToFollow.GetPositionFast (forwardT);
				}
			}
			
			Vector3 newForward = frontPosition - rearPosition;
			// Equal points are skipped because they would give no direction to look along.
			if(frontPosition != rearPosition)
				thisTransform.rotation = Quaternion.LookRotation (newForward.normalized, Vector3.up);
			
			// Only the host acts on the end of the path. DeleteObject is called directly here, not
			// sent as an RFC.
			if(pathDirection == 1.0f && pathT == 1.0f || pathDirection == -1.0f && pathT == 0.0f) {
				if(TNManager.isHosting) {
					DeleteObject();
					// Stops Update until the destroy arrives, so one warrior damages the side once.
					enabled = false;
					MultiplayerSiegeSetup.DamageSide(side1);
				}
			}
		}
		
		RaycastHit hit;
		// With snapToGround, casts from 10 above to 10 below to snap to ground on groundLayerMask; no
		// hit keeps the path height.
		if(snapToGround && Physics.Raycast(thisTransform.position + (Vector3.up * 10.0f), -Vector3.up, out hit, 20.0f, groundLayerMask)) {
			thisTransform.position = hit.point;
		}

		// This runs on every peer, not only the host.
		if(thisTransform.position.z < explodeWhenLessThanZ) {
			MessageManager.SendMessage("ChargingGuyExploded");
			ObjectManager.CreateExplosion(thisTransform.position, 0.5f);
			Die ();
		}
		
		if(TNManager.isHosting) {
			timeUntilSync -= Time.deltaTime;
			if(timeUntilSync <= 0.0f) {
				// Leftover time carries over. For example, with 0.2 seconds and -0.03 left, the
				// next sync comes in 0.17 seconds, so the average interval holds.
				timeUntilSync = syncFrequency + timeUntilSync;
				if(tnObject)
					tnObject.Send(TNetRFC_Sync, Target.OthersSaved, pathT, pathDirection, pathIndex);
			}
		}
	}
	
	void OnCollisionEnter (Collision collisionInfo) {
		if(TNManager.isHosting) {
			// Only the host handles collisions. An arrow hit kills locally and then tells the
			// others.
			if(collisionInfo.gameObject.layer == LayerMask.NameToLayer ("Arrow")) {
				Die ();
				if(tnObject)
					tnObject.Send(TNetRFC_Die, Target.OthersSaved);
			}
			else if(collisionInfo.gameObject.layer == LayerMask.NameToLayer ("KillZone")) {
				TNManager.Destroy (gameObject);
			}
		}
	}
	
	[RFC(TNetRFC_Die)]
	public void Die () {
		// This guard lets Die be reached both locally and through the RFC without running twice.
		if(dead)
			return;

		dead = true;

		if(TNManager.isHosting && destroyAfterDeath) {
			DestroyAfterTime destroyAfterTime = gameObject.AddComponent<DestroyAfterTime>();
			destroyAfterTime.secondsUntilDestroy = lifetimeAfterDeath;
		}

		// Frees the listed parts from their joints and from this object so they fall on their own.
		for (int i = 0; i < detachOnDeath.Length; i++) {
			FixedJoint joint = detachOnDeath[i].GetComponent<FixedJoint>();
			if(joint) Destroy (joint);
			detachOnDeath[i].parent = null;
		}

		if(rustleSound)
			Destroy (rustleSound);

		if(screamSound)
			Destroy (screamSound);

		MessageManager.SendMessage ("ChargingGuyDied");

		ragdoll.EnableRagdoll();

		enabled = false;
		animation.Stop ();
		animation.enabled = false;
	}

	private void OnDetonatorForceHit (Vector3 explosionPosition) {
		if(TNManager.isHosting) {
			Die ();
			if(tnObject)
				tnObject.Send(TNetRFC_Die, Target.OthersSaved);
		}
	}

	[RFC(TNetRFC_Sync)]
	private void Sync (float pathT, float direction, byte pathIndex) {
		// This cast expects the current setup to be the siege setup.
		MultiplayerSiegeSetup siegeSetup = (MultiplayerSiegeSetup)MultiplayerSetup.CurrentMultiplayerSetup;

		pathDirection = direction;

		this.pathIndex = pathIndex;

		if(direction == 1.0f)
			pathToFollow = siegeSetup.side1Path[pathIndex];
		else
			pathToFollow = siegeSetup.side2Path[pathIndex];

		pathLength = pathToFollow.Length;
		pathRelativeSpeed = speed / pathLength;
		// Adds one frame of movement to the received pathT.
		this.pathT = pathT + Time.deltaTime * pathRelativeSpeed * pathDirection;
	}

	[RFC (TNetRFC_SetSpeed)]
	private void SetSpeed (bool sprint, bool run, bool walk) {
		if(sprint)
			Sprint ();
		else if(run)
			Run ();
		else
			Walk ();
	}

	[RFC(TNetRFC_Destroy)]
	private void DeleteObject () {
		if(TNManager.isHosting) {
			TNManager.Destroy(gameObject);
		}
	}
}
