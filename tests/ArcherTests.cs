// Archer aiming and shooting, arrow flight and impact, and the targets level.
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Archer.ActivityState;
using static Archer.ControlState;
using Object = UnityEngine.Object;

public class ArcherTests
{
	/// <summary>
	/// Creates a prefab object carrying the given components, parents it and sets its local
	/// position to (0, y, z), so every offset in the rig adds along the parent chain rather than in
	/// world space.
	/// </summary>
	static Transform Part(string name, Transform parent, float y, float z, params Type[] types)
	{
		Transform t = Host.Prefab(name, types).transform;
		t.parent = parent;
		t.localPosition = new Vector3(0f, y, z);
		return t;
	}

	/// <summary>
	/// Sets up each BodyJoint the same way: it may move only while the archer is Normal or
	/// ArrowNocked, and it turns at 60 on both axes. A joint with getsArrow swings to Y 60 while an
	/// arrow is fetched, which the fetch test reads on RightShoulder. updateIndex runs 0, 1, 2 from
	/// shoulder to wrist.
	/// </summary>
	static Transform Joint(string name, Transform parent, float z, Archer archer, Archer.ControlState states, int index, bool getsArrow)
	{
		BodyJoint j = Part(name, parent, 0f, z, typeof(BodyJoint)).GetComponent<BodyJoint>();
		j.parentArcher = archer;
		j.requiredControlStates = states;
		j.updateIndex = index;
		j.allowedActivityStates = new[] { Normal, ArrowNocked };
		j.rotationXMoveSpeed = j.rotationYMoveSpeed = 60f;
		j.movesToGetArrow = getsArrow;
		j.rotationYForGettingArrow = 60f;
		j.rotationYAutoMoveSpeed = 300f;
		return j.transform;
	}

	/// <summary>The archer prefab, facing +z: shoulder, elbow and wrist joints, the bow in the left hand (string
	/// 0.15 behind the arrow guide), the arrow prefab taken by the right hand, and the joint labels.</summary>
	public static GameObject MakeArcherPrefab()
	{
		Archer archer = Host.Prefab("Archer", typeof(TNObject), typeof(Archer)).GetComponent<Archer>();
		Transform root = archer.transform;
		archer.eyeCameraTransform = Part("Eye", root, 1.6f, 0f);
		Transform arms = Part("Arms", root, 0f, 0f, typeof(MeshRenderer), typeof(Animator));
		archer.armsRenderer = arms.GetComponent<MeshRenderer>();
		archer.armsRenderer.sharedMaterial = M("Arms");
		archer.armsAnimator = arms.GetComponent<Animator>();

		// The left chain starts at height 1.4 and z 0.1, with the elbow and wrist each 0.25
		// further ahead. That puts the wrist at z 0.6 and the bow's arrow guide at 0.7, so the
		// string centre sits at 0.55.
		Transform left = Joint("LeftShoulder", Part("LeftArmBase", root, 1.4f, 0.1f), 0f, archer, LeftArm | ShoulderMove, 0, false);
		left = Joint("LeftWrist", Joint("LeftElbow", left, 0.25f, archer, LeftArm | ElbowBend, 1, false), 0.25f, archer, LeftArm | Wrist, 2, false);
		Bow bow = Part("Bow", left, 0f, 0.1f, typeof(Bow), typeof(Animator), typeof(MeshRenderer), typeof(AudioSource)).GetComponent<Bow>();
		bow.arrowGuide = Part("ArrowGuide", bow.transform, 0f, 0f);
		bow.stringCenter = Part("StringCenter", bow.transform, 0f, -0.15f);
		bow.stringRopeAttachment = Part("StringRope", bow.transform, 0f, -0.15f);
		bow.bowDrawAnimator = bow.GetComponent<Animator>();
		bow.bowDrawAnimationName = "Draw";
		bow.drawSound = bow.GetComponent<AudioSource>();
		bow.shootSound = bow.gameObject.AddComponent<AudioSource>();
		archer.currentWeapon = bow;
		archer.closeRenderers = new Renderer[] { bow.GetComponent<MeshRenderer>() };

		// The right chain (0.1 + 0.2 + 0.2, then 0.05 to the attach point) ends at z 0.55, the
		// same as the bow's string centre. An arrow held without any offset therefore starts on
		// the string, which is why the no-offset case of the nocking test nocks.
		archer.rightArmBase = Part("RightArmBase", root, 1.4f, 0.1f);
		Transform right = Joint("RightShoulder", archer.rightArmBase, 0f, archer, RightArm | ShoulderMove, 0, true);
		right = Joint("RightWrist", Joint("RightElbow", right, 0.2f, archer, RightArm | ElbowBend | ArmTwist, 1, true), 0.2f, archer, RightArm | Wrist, 2, false);
		archer.arrowAttachPoint = Part("ArrowAttach", right, 0f, 0.05f);

		// Each side gets an anchor holding one GamepadLabel per joint; the bumper test looks for
		// its label under "Anchor-Right".
		foreach (string side in new[] { "Left", "Right" })
		{
			Transform anchor = Part("Anchor-" + side, root, 0f, 0f);
			foreach (string joint in new[] { "Wrist", "Elbow", "Shoulder" }) Part("Label-" + joint, anchor, 0f, 0f, typeof(GamepadLabel));
		}

		Arrow arrow = Host.Prefab("Arrow", typeof(Rigidbody), typeof(AudioSource), typeof(Arrow)).GetComponent<Arrow>();
		arrow.flyAudio = arrow.GetComponent<AudioSource>();
		arrow.rendererObject = Part("ArrowMesh", arrow.transform, 0f, 0f, typeof(MeshRenderer), typeof(CapsuleCollider)).gameObject;
		Part("Trail", arrow.transform, 0f, 0f, typeof(TrailRenderer));
		arrow.impactAudioObject = Host.Prefab("ArrowImpact", typeof(AudioSource));
		archer.arrowPrefab = arrow.gameObject;
		return archer.gameObject;
	}

	static Archer archer;
	static RoundTarget[] targets;
	static SceneSetup setup;
	static Sequence won;
	/// <summary>
	/// Three arm skins; the second has two materials, so the fetch test can check slot 1 of the
	/// renderer.
	/// </summary>
	static readonly Material[][] skins = { new[] { M("Skin0") }, new[] { M("Skin1"), M("Sleeve1") }, new[] { M("Skin2") } };

	static Material M(string name) { return new Material((Shader)null) { name = name }; }

	/// <summary>The targets level with the definitions its scene hands over: round targets 10 m ahead (the first
	/// 0.15 above the archer's aim) and an archer from the prefab.</summary>
	static void Scene(int numTargets = 1)
	{
		Play.Fresh();
		ProbablyArcheryDefinitions.ArmMaterials = skins;
		ProbablyArcheryDefinitions.ArcherPrefab = MakeArcherPrefab();
		GameObject hitText = Host.Prefab("HitText", typeof(TextMeshText));
		Part("Text", hitText.transform, 0f, 0f, typeof(TextMesh));
		// Camera base yaw 20 keeps the hit text's expected facing distinct from world +z, so the
		// facing assertion can only pass by following the camera.
		Host.Build(() =>
		{
			ObjectManager objects = new GameObject("Game", typeof(ControlManager)).AddComponent<ObjectManager>();
			objects.targetHitText = hitText;
			objects.explosion = new[] { Host.Prefab("Explosion") };
			setup = new GameObject("SceneSetup").AddComponent<SceneSetup>();
			setup.cameraBase = new GameObject("CameraBase").transform;
			setup.cameraBase.rotation = Quaternion.Euler(0f, 20f, 0f);
			setup.standardCameraObject = new[] { new GameObject("Camera", typeof(Camera)) };
			setup.oculusCameraObject = new[] { new GameObject("OVRCameraController") };
			setup.startsImmediately = true;
			// Gravity starts off on every target, so a hit target's useGravity turning true shows
			// that setGravityOnHitTargets took effect.
			setup.setGravityOnHitTargets = true;
			setup.showWhenWon = setup.hideWhenWon = new GameObject[0];
			SceneTargets level = new GameObject("Level").AddComponent<SceneTargets>();
			level.numTargets = numTargets;
			level.wonGameSequence = won = new GameObject("Won").AddComponent<Sequence>();
			// Kept disabled so that its enabled flag turning true marks the won sequence as
			// started.
			won.enabled = false;
			targets = new RoundTarget[3];
			// Targets stand 2 apart along x at 10 m: x 0, 2 and 4. The sticking test relies on
			// that spacing when it places its contacts.
			for (int i = 0; i < 3; i++)
			{
				targets[i] = new GameObject("Target", typeof(Collider), typeof(MeshRenderer), typeof(Rigidbody), typeof(TargetHit)).AddComponent<RoundTarget>();
				targets[i].transform.position = new Vector3(i * 2f, 1.55f, 10f);
				// Five ring radii of 0.1 to 0.5. A hit at 0.15 from the centre lies between 0.1
				// and 0.2 and reads "Ring 1"; beyond 0.5 it gets no text.
				targets[i].radii = new[] { 0.1f, 0.2f, 0.3f, 0.4f, 0.5f };
				targets[i].rigidbody.useGravity = false;
				targets[i].GetComponent<TargetHit>().hitMaterial = M("Hit");
			}
			archer = ((GameObject)Object.Instantiate(ProbablyArcheryDefinitions.ArcherPrefab)).GetComponent<Archer>();
		});
	}

	static BodyJoint JointOf(string name) { return archer.GetComponentsInChildren<BodyJoint>().First(j => j.name == name); }

	/// <summary>
	/// Rounds to three places so that small float drift from frame stepping cannot break exact
	/// equality checks.
	/// </summary>
	static float X(string joint, bool y = false) { return (float)Math.Round(y ? JointOf(joint).currentRotationY : JointOf(joint).currentRotationX, 3); }

	static TextMesh HitText() { return (TextMesh)Object.FindObjectOfType(typeof(TextMesh)); }

	static void Grab()
	{
		Input.SetAxis("Fire1", 1f);
		// Holding Fire1 fetches an arrow. The wait goes on until the fetch has also finished and
		// the archer is back in Normal, because drawing is allowed only from there.
		Assert.True(Host.RunUntil(() => archer.hasArrow && archer.activityState == Normal));
	}

	/// <summary>
	/// Captures the held arrow before the release, then draws with Fire2 and the mouse pulled down
	/// for drawFrames frames. Letting go of Fire1 plus one frame looses the shot, and only after
	/// that is Fire2 released.
	/// </summary>
	static Arrow Shoot(int drawFrames)
	{
		Grab();
		Arrow arrow = archer.currentArrow;
		Input.SetAxis("Fire2", 1f);
		Input.SetAxis("Mouse Y", -0.15f);
		Host.Frames(drawFrames);
		Input.SetAxis("Fire1", 0f);
		Input.SetAxis("Mouse Y", 0f);
		Host.Frame();
		Input.SetAxis("Fire2", 0f);
		return arrow;
	}

	/// <summary>The host's physics: both bodies get the collision, with a contact on each object hit.</summary>
	static void Collide(Arrow arrow, params (GameObject, Vector3)[] hits)
	{
		Vector3 v = arrow.rigidbody.velocity;
		ContactPoint[] contacts = hits.Select(h => new ContactPoint(h.Item2, -v.normalized, arrow.GetComponentInChildren<Collider>(), h.Item1.collider)).ToArray();
		arrow.gameObject.SendMessage("OnCollisionEnter", new Collision(hits[0].Item1, v, contacts));
		if (hits[0].Item1.GetComponent<TargetHit>()) hits[0].Item1.SendMessage("OnCollisionEnter", new Collision(arrow.gameObject, -v, contacts));
	}

	static void Fly(Arrow arrow, GameObject other, Vector3 point)
	{
		// Steps the arrow back a sixtieth of a second's travel from the point, runs one frame so
		// it flies there, then reports the collision.
		arrow.transform.position = point - arrow.rigidbody.velocity / 60f;
		Host.Frame();
		Collide(arrow, (other, point));
	}

	[Fact]
	public void MouseAndSticksTurnTheChosenJointsAndBumpersShowTheirLabel()
	{
		Scene();
		// With no key held, the mouse turns the right wrist; the expected numbers are the rounded
		// X rotations after one frame.
		Input.SetAxis("Mouse X", 0.1f);
		Host.Frame();
		Assert.Equal((10f, 0f), (X("RightWrist"), X("LeftWrist")));
		Input.SetAxis("Mouse X", 0f);
		Input.SetAxis("Joy-Horizontal1", -1f);
		Input.SetAxis("Joy-Horizontal2", 1f);
		// The sticks drive each arm separately, and the right bumper moves the right stick onto
		// the elbow and shows that elbow's label.
		Input.SetAxis("RightBumper", 1f);
		Host.Frame();
		Assert.Equal((-10f, 10f), (X("LeftWrist"), X("RightElbow")));
		Assert.True(Menu.RightElbowLabel.activeSelf && Menu.RightElbowLabel.transform.parent.name == "Anchor-Right");
	}

	[Theory]
	[InlineData(KeyCode.None, 0f, RightArm | Wrist, RightArm | Wrist)]
	[InlineData(KeyCode.LeftShift, 0f, LeftArm | Wrist, LeftArm | Wrist)]
	[InlineData(KeyCode.Q, 0f, RightArm | ShoulderMove, RightArm | ShoulderMove)]
	[InlineData(KeyCode.E, 0f, RightArm | ElbowBend | ArmTwist, RightArm | ElbowBend | ArmTwist)]
	[InlineData(KeyCode.None, 0.5f, LeftArm | Wrist, RightArm | Wrist)]
	public void ControlFlagsFollowTheKeysAndSticks(KeyCode key, float stick, Archer.ControlState left, Archer.ControlState right)
	{
		Scene();
		Input.SetKey(key, true);
		Input.SetAxis("Joy-Vertical1", stick);
		Host.Frame();
		Assert.Equal((left, right), (archer.controlStatesLeft, archer.controlStatesRight));
	}

	[Theory]
	[InlineData(RightArm | Wrist, Normal, 45f)]
	[InlineData(RightArm | ShoulderMove, Normal, 0f)]
	[InlineData(RightArm | Wrist, GettingArrow, 0f)]
	[InlineData(RightArm | Wrist, Normal, 45f, 180f)]
	public void AJointMovesOnlyWithItsFlagsAndActivityAndStopsAtItsLimit(Archer.ControlState states, Archer.ActivityState activity, float angle, float facing = 0f)
	{
		Scene();
		// Screen-relative, the joint turns the same way on screen whichever way the archer faces.
		JointOf("RightWrist").moveScreenRelative = true;
		archer.transform.rotation = Quaternion.Euler(0f, facing, 0f);
		SceneSetup.gameplayStarted = false;
		archer.gameObject.AddComponent<BodyJointsUpdater>();
		archer.controlStatesRight = states;
		archer.activityState = activity;
		Input.SetAxis("Mouse Y", -1f);
		// Mouse Y of -1 for three frames is meant to overshoot the limit, so the reading shows the
		// clamp rather than the travel.
		Host.Frames(3);
		Assert.Equal(angle, X("RightWrist", true));
		// Turned off and on again, the joint keeps its rest pose and so its pose at the limit.
		Quaternion pose = JointOf("RightWrist").transform.localRotation;
		JointOf("RightWrist").enabled = false;
		JointOf("RightWrist").enabled = true;
		Host.Frame();
		Assert.True(Quaternion.Angle(pose, JointOf("RightWrist").transform.localRotation) < 0.01f);
	}

	[Fact]
	public void Fire1FetchesAnArrowFire2DrawsItAndLettingGoOfTheDrawUnwindsIt()
	{
		Scene();
		Host.Frame();
		Assert.Equal((skins[1][1], 8), (archer.armsRenderer.sharedMaterials[1], archer.armsRenderer.gameObject.layer));
		Play.Press(KeyCode.I);
		Assert.Equal(skins[2], archer.armsRenderer.sharedMaterials);
		Input.SetAxis("Fire1", 1f);
		Assert.True(Host.RunUntil(() => archer.hasArrow));
		// Right after a fetch, the arrow hangs on the attach point and the shoulder is at its
		// fetching yaw of 60; once the fetch ends, the shoulder is back at 0.
		Assert.Equal((archer.arrowAttachPoint, 60f), (archer.currentArrow.transform.parent, X("RightShoulder", true)));
		Grab();
		Assert.Equal(0f, X("RightShoulder", true));
		Input.SetKey(KeyCode.Space, true);
		Input.SetAxis("Mouse Y", -0.15f);
		// Space with the mouse pulled down nocks and draws; two frames give draw strength 0.5. The
		// arrow then sits at z 0.4, which is 0.15 behind the string's rest z of 0.55.
		Host.Frames(2);
		Assert.Equal((ArrowNocked, 0.5f), (archer.activityState, (float)Math.Round(archer.currentWeapon.drawStrength, 3)));
		Assert.Equal(0f, (archer.currentArrow.transform.position - new Vector3(0f, 1.4f, 0.4f)).magnitude, 3);
		Input.SetKey(KeyCode.Space, false);
		Assert.True(Host.RunUntil(() => archer.activityState == Normal));
		// After the release, the draw unwinds to zero, the arrow is still held and the right arm
		// base is back at its built z of 0.1.
		Assert.Equal((0f, true, 0.1f), (archer.currentWeapon.drawStrength, archer.hasArrow, (float)Math.Round(archer.rightArmBase.position.z, 3)));
	}

	[Theory]
	[InlineData(0, 0.1f)]
	[InlineData(1, 7.8125f)]
	[InlineData(4, 50f)]
	public void TheShotIsShotForceTimesThePowerCurveAndWeakShotsAreRaised(int drawFrames, float speed)
	{
		Scene();
		Vector3 velocity = Shoot(drawFrames).rigidbody.velocity;
		Assert.Equal(speed, velocity.z, 2);
		Assert.Equal(speed, velocity.magnitude, 2);
	}

	[Theory]
	[InlineData(0f, 0f, true)]
	[InlineData(0f, 0.35f, false)]
	[InlineData(0.15f, 0f, false)]
	public void StartDrawRefusesAnArrowFarFromTheStringOrTooShortADraw(float up, float forward, bool nocks)
	{
		Scene();
		Grab();
		archer.currentArrow.transform.position += new Vector3(0f, up, forward);
		Input.SetAxis("Fire2", 1f);
		Host.Frame();
		Assert.Equal(nocks, archer.currentWeapon.nocked);
	}

	static int Count(string name) { return Object.FindObjectsOfType(typeof(Transform)).Count(t => t.name == name); }

	[Fact]
	public void AFiredArrowFliesAlongItsVelocityAndSticksWhereItHits()
	{
		Scene();
		Arrow arrow = Shoot(4);
		// In flight, the arrow is unparented and non-kinematic, with its sound and trail on, and
		// its mesh back on layer 0.
		Assert.Equal((null, false, true, true, 0), (arrow.transform.parent, arrow.rigidbody.isKinematic, arrow.flyAudio.isPlaying,
			arrow.GetComponentInChildren<TrailRenderer>().enabled, arrow.rendererObject.layer));
		arrow.rigidbody.velocity = new Vector3(3f, -4f, 0f);
		Host.Frame();
		// A velocity of (3, -4, 0) has length 5, so after one frame the arrow must point along
		// (0.6, -0.8, 0).
		Assert.Equal(0f, (arrow.transform.forward - new Vector3(0.6f, -0.8f, 0f)).magnitude, 3);
		GameObject wall = new GameObject("Wall", typeof(Collider));
		arrow.createOnFirstHit = Host.Prefab("Dust");
		arrow.explode = true;
		Fly(arrow, wall, new Vector3(5f, 0f, 3f));
		// The arrow hits the same wall twice. The expected counts come out as two impact sounds
		// and two explosions, but only one dust, since createOnFirstHit is made on the first hit
		// only.
		Fly(arrow, wall, new Vector3(5f, 0f, 3f));
		// The stuck arrow's distance from the contact is bounded by a 0.3 to 0.55 window, with
		// 0.001 of slack.
		Assert.InRange((new Vector3(5f, 0f, 3f) - arrow.transform.position).magnitude, 0.3f - 0.001f, 0.55f + 0.001f);
		Assert.Equal((wall.transform, true, false), (arrow.transform.parent, arrow.rigidbody.isKinematic, arrow.flyAudio.isPlaying));
		Host.Frame();
		Assert.Equal((2, 1, 2), (Count("ArrowImpact(Clone)"), Count("Dust(Clone)"), Count("Explosion(Clone)")));
		// A hit on an object named Terrain destroys the arrow, which the test checks a frame
		// later.
		Fly(arrow, new GameObject("Terrain", typeof(Collider)), Vector3.zero);
		Host.Frame();
		Assert.False(arrow);
	}

	[Fact]
	public void AnArrowSticksAtTheContactNearestItsEntryPlacedByAMovingTargetsLastMatrix()
	{
		Scene();
		Arrow arrow = Shoot(4);
		// The adjuster records one frame at the target's old place, then the target moves up 0.3.
		// The contact at (2, 1.55, 10) was that target's old centre, so it reads BULLSEYE. The
		// arrow's local position shows that it was placed by the recorded matrix, not by the moved
		// one.
		targets[1].gameObject.AddComponent<ArrowHitAdjuster>();
		Host.Frame();
		targets[1].transform.position += new Vector3(0f, 0.3f, 0f);
		arrow.minArrowPenetration = arrow.maxArrowPenetration = 0.1f;
		// Contacts are listed out of order. The one at z 10 is nearest the arrow's entry from the
		// archer's side, while the other two are at z 10.5.
		Collide(arrow, (targets[2].gameObject, new Vector3(4f, 1.55f, 10.5f)), (targets[1].gameObject, new Vector3(2f, 1.55f, 10f)), (targets[0].gameObject, new Vector3(0f, 1.55f, 10.5f)));
		Assert.Equal(("BULLSEYE!", targets[1].transform), (HitText().text, arrow.transform.parent));
		Assert.Equal(0f, (arrow.transform.localPosition - new Vector3(0f, 0f, -0.5f)).magnitude, 3);
	}

	[Theory]
	[InlineData(0.05f, "BULLSEYE!")]
	[InlineData(0.15f, "Ring 1")]
	[InlineData(0.25f, "Ring 2")]
	[InlineData(0.35f, "Ring 3")]
	[InlineData(0.45f, "Ring 4")]
	[InlineData(0.55f, "")]
	public void RoundTargetsGradeTheHitByTheirRings(float distance, string text)
	{
		Scene();
		// The offset's length is what gets graded: 0.05 falls inside the 0.1 bullseye, 0.45 falls
		// between 0.4 and 0.5, and 0.55 falls outside every ring.
		targets[0].ArrowHit(new Vector3(0f, distance, 0f));
		Assert.Equal(text, HitText().text);
	}

	[Fact]
	public void TheLevelIsWonExactlyWhenNumTargetsAreHit()
	{
		Scene(numTargets: 2);
		int wins = 0;
		MessageManager.RegisterReceiver("WonLevel", () => wins++);
		// Hitting the same target twice counts once. With numTargets 2, the second distinct target
		// wins, and a third hit sends no further win.
		targets[0].ArrowHit(Vector3.zero);
		targets[0].ArrowHit(Vector3.zero);
		Assert.Equal(0, wins);
		targets[1].ArrowHit(Vector3.zero);
		Assert.Equal(1, wins);
		targets[2].ArrowHit(Vector3.zero);
		Assert.Equal(1, wins);
	}

	[Fact]
	public void AShotOnTheLastRoundTargetShowsItsRingFacingTheCameraAndWinsTheLevel()
	{
		Scene();
		Arrow arrow = Shoot(4);
		// The arrow lands at height 1.4 on a target centred at 1.55, which is 0.15 off centre and
		// so reads "Ring 1". The text appears at the hit point, facing along the camera base.
		Fly(arrow, targets[0].gameObject, new Vector3(0f, 1.4f, 10f));
		TextMesh text = HitText();
		Assert.Equal("Ring 1", text.text);
		Assert.Equal(0f, (text.transform.position - new Vector3(0f, 1.4f, 10f)).magnitude + (text.transform.forward - setup.cameraBase.forward).magnitude, 3);
		Assert.Equal(targets[0].transform, arrow.transform.parent);
		Assert.True(SceneSetup.levelFinished && won.enabled);
		Assert.True(targets[0].rigidbody.useGravity && targets[0].renderer.sharedMaterial.name == "Hit");
	}
}
