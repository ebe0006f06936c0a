// Scene motion, scene helpers and audio helpers, one test each.
using UnityEngine;
using Xunit;

public class SceneComponentTests
{
	/// <summary>
	/// Creates a GameObject named after the component type, sets its world position to (x, y, z)
	/// and returns the added T, so a test can set fields on it inside its Host.Build callback;
	/// omitted coordinates put it at the origin.
	/// </summary>
	static T Add<T>(float x = 0f, float y = 0f, float z = 0f) where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.transform.position = new Vector3(x, y, z);
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Passes when the two points are less than 0.01 units apart; the tests also use it on unit
	/// forward vectors, where that distance is a small angle.
	/// </summary>
	static bool Near(Vector3 a, Vector3 b) { return Vector3.Distance(a, b) < 0.01f; }

	[Fact]
	public void SceneMotionMovesEachObjectWithinItsRanges()
	{
		Play.Fresh();
		// These locals are assigned inside the Host.Build callback and captured by it, so the
		// assertions can reach the components once the build returns.
		CameraShake shake = null; RotateAround around = null; ObserveCameraMovement observe = null; LookAt look = null;
		Component balloon = null, charger = null, floating = null, spin = null, text = null, powerup = null;
		Host.Build(() =>
		{
			// Tagged MainCamera, the tag Unity's Camera.main looks up.
			new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
			(shake = Add<CameraShake>()).intensity = 1f;
			// Starts at y = 5; every frame of the loop below it must stay within 0.12 of that
			// height and tilt no more than 7.1 degrees.
			balloon = Add<BalloonMovement>(0f, 5f);
			floating = Add<FloatingBallooon>();
			// Starts at (0, 3, -150); after 60 frames it is expected at y exactly 0, with x
			// between -45 and -15 and z between 9 and 49.
			charger = Add<MenuCharger>(0f, 3f, -150f);
			spin = Add<Rotate>();
			around = Add<RotateAround>();
			// Its forward is expected to end at Vector3.down, a quarter turn about this axis from
			// the starting forward.
			around.rotateAroundAxis = Vector3.right;
			around.rotateSpeed = 90f;
			// Starts at y = 4 with moveAmount 2 and is expected to end at y = 3, half the move
			// amount below its start.
			observe = Add<ObserveCameraMovement>(0f, 4f);
			observe.speed = 0.25f;
			observe.moveAmount = 2f;
			// Two keys at (0, 0) and (1, 1), both with tangent 1, make a straight line where the
			// output equals the input.
			observe.curve = new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f));
			// Placed 5 units in front of the camera at the origin; its x scale is expected to come
			// out at 0.035.
			text = Add<Resize3DText>(0f, 0f, 5f);
			(look = Add<LookAt>()).target = new GameObject("Target").transform;
			// The target is 10 units right and 7 up, yet the expected forward is Vector3.right, so
			// only the horizontal direction to the target counts.
			look.target.position = new Vector3(10f, 7f, 0f);
			powerup = Add<Powerup>();
		});
		// Runs 60 frames. With intensity 1, the shaken camera must stay within 0.1 of its start in
		// x and y and never leave z = 0.
		for (int i = 0; i < 60; i++)
		{
			Host.Frame();
			Vector3 p = shake.transform.localPosition;
			Assert.True(Mathf.Abs(p.x) <= 0.1f && Mathf.Abs(p.y) <= 0.1f && p.z == 0f);
			Assert.True(Mathf.Abs(balloon.transform.position.y - 5f) <= 0.12f && Quaternion.Angle(Quaternion.identity, balloon.transform.rotation) <= 7.1f);
		}
		// The shake must have moved the camera off zero, so staying still does not pass the bounds
		// check above.
		Assert.NotEqual(Vector3.zero, shake.transform.localPosition);
		Vector3 c = charger.transform.position;
		Assert.True(c.x >= -45f && c.x <= -15f && c.y == 0f && c.z >= 9f && c.z <= 49f);
		// Both start at the origin; they are expected at heights 2 and 1.
		Assert.True(Near(floating.transform.position, Vector3.up * 2f) && Near(powerup.transform.position, Vector3.up));
		// Rotate is expected to have yawed the object 45 degrees about y.
		Assert.True(Near(spin.transform.forward, Quaternion.Euler(0f, 45f, 0f) * Vector3.forward) && Near(around.transform.forward, Vector3.down));
		Assert.True(Near(observe.transform.position, Vector3.up * 3f) && Near(look.transform.forward, Vector3.right));
		// The precision of 4 compares the scale rounded to four decimal places.
		Assert.Equal(0.035f, text.transform.localScale.x, 4);
	}

	[Fact]
	public void SceneHelpersEachDoTheirOneThing()
	{
		Play.Fresh();
		GameObject sky = null;
		// Three scenes are registered. The first, Level, is expected to be the loaded level after
		// start-up, and Sky's builder records its object so the test can see whether Sky was
		// loaded.
		Host.RegisterScene("Level", () => { });
		Host.RegisterScene("Sky", () => sky = new GameObject("Sky"));
		Host.RegisterScene("Next", () => { });
		Host.Start();
		Material red = new Material(new Shader("Red")), snowy = new Material(new Shader("Snow"));
		Transform keeper = null; SetObjectParent child = null; Renderer matcher = null, snow = null, cam = null;
		Animation anim = null, sway = null; ForceScale ball = null; Rigidbody limb = null, awake = null, hinged = null; Collider a = null, b = null;
		// The device list is a static. The webcam is expected to use the second device, Back, and
		// the list is emptied again once its check is done.
		WebCamTexture.devices = new[] { new WebCamDevice("Front"), new WebCamDevice("Back") };
		Host.Build(() =>
		{
			// The child sits at y = 5 and has resetLocalPosition set, so after reparenting it is
			// expected at the keeper's position (1, 0, 0).
			keeper = Add<DontDestroyObject>(1f).transform;
			(child = Add<SetObjectParent>(0f, 5f)).newParent = keeper;
			child.resetLocalPosition = true;
			SceneLoader loader = Add<SceneLoader>();
			loader.sceneName = "Sky";
			// Additive, asynchronous loading has to bring in Sky while Level stays the loaded
			// level name, and the loader object must be gone afterwards.
			loader.additive = loader.async = true;
			(matcher = Add<MeshRenderer>()).sharedMaterial = snowy;
			(matcher.gameObject.AddComponent<MatchMaterial>().otherRenderer = Add<MeshRenderer>()).sharedMaterial = red;
			(anim = Add<Animation>()).AddClip(new AnimationClip("Float", 2f, WrapMode.Loop), "Float");
			// The ball is parented under this playing animation. After one frame its scale is
			// expected to be one; once the animation is stopped and 30 frames have run, the
			// ForceScale component is expected destroyed and the scale 0.3.
			anim.Play("Float");
			(ball = Add<ForceScale>()).transform.parent = anim.transform;
			ball.checkRenderer = ball.gameObject.AddComponent<MeshRenderer>();
			(sway = Add<RandomiseAnimation>().gameObject.AddComponent<Animation>()).AddClip(new AnimationClip("Sway", 2f), "Sway");
			// Five seconds is past the end of the 2-second clip; after one frame the normalized
			// time must be at most 1.
			sway["Sway"].time = 5f;
			(limb = Add<Rigidbody>()).gameObject.AddComponent<Ragdoll>().ragdollRigidbodies = new[] { limb };
			(hinged = Add<FixedJoint>().gameObject.AddComponent<Rigidbody>()).gameObject.AddComponent<SetFixedJointBreakForce>().force = 3f;
			(awake = Add<Rigidbody>()).sleepVelocity = 0.14f;
			awake.gameObject.AddComponent<PreventRigidbodySleep>();
			Physics.IgnoreCollision(a = Add<Collider>(), b = Add<Collider>());
			a.gameObject.AddComponent<IgnoreCollision>().ignoreColliders = new[] { b };
			(snow = Add<SnowParticles>().renderer).sharedMaterial = snowy;
			// The renderer is expected to end up with a material other than snowy whose _Velocity
			// is (0, 0, 2, 0).
			snow.GetComponent<SnowParticles>().speed = 2f;
			(cam = Add<TestWebcam>().gameObject.AddComponent<MeshRenderer>()).sharedMaterial = red;
		});
		// These checks run straight after the build, before any frame.
		Assert.True(child.transform.parent == keeper && child.transform.position == Vector3.right);
		// The ragdoll limb and the jointed body start kinematic. The limb stays so until
		// EnableRagdoll is called; the jointed body is expected to be non-kinematic, with break
		// force 3, after 30 frames.
		Assert.True(limb.isKinematic && hinged.isKinematic && !Physics.GetIgnoreCollision(a, b));
		Host.Frame();
		Assert.True(ball.transform.localScale == Vector3.one && sway["Sway"].normalizedTime <= 1f);
		anim.Stop();
		Host.Frames(30);
		Assert.True(sky && !Object.FindObjectOfType(typeof(SceneLoader)) && Application.loadedLevelName == "Level");
		Assert.True(matcher.sharedMaterial == red && !ball && ball.transform.localScale == new Vector3(0.3f, 0.3f, 0.3f));
		Assert.True(hinged.GetComponent<FixedJoint>().breakForce == 3f && !hinged.isKinematic);
		limb.GetComponent<Ragdoll>().EnableRagdoll();
		awake.Sleep();
		awake.SendMessage("CheckSleep");
		Assert.True(!limb.isKinematic && awake.sleepVelocity == 0f && !awake.IsSleeping());
		Mesh quad = snow.GetComponent<MeshFilter>().sharedMesh;
		Assert.True(quad.vertices.Length == 4 && quad.triangles.Length == 6 && snow.sharedMaterial != snowy);
		Assert.Equal(new Vector4(0f, 0f, 2f, 0f), snow.sharedMaterial.GetVector("_Velocity"));
		WebCamTexture webcam = (WebCamTexture)cam.material.mainTexture;
		Assert.True(webcam.deviceName == "Back" && webcam.isPlaying);
		WebCamTexture.devices = new WebCamDevice[0];

		// A non-additive load of Next is expected to keep the DontDestroyObject holder and its
		// reparented child while the Sky object goes.
		Add<SceneLoader>().sceneName = "Next";
		Host.Frames(2);
		Assert.True(Application.loadedLevelName == "Next" && keeper && child && !sky);
	}

	[Fact]
	public void AudioHelpersPickAClipAStartPointAndAPriority()
	{
		Play.Fresh();
		AudioClip[] clips = { new AudioClip("a", 1f), new AudioClip("b", 1f), new AudioClip("c", 1f) };
		AudioSource random = null, loop = null, near = null, middle = null, far = null;
		Host.Build(() =>
		{
			LevelFlowTests.Level(false);
			(random = Add<RandomAudio>().audio).GetComponent<RandomAudio>().clips = clips;
			(loop = Add<RandomSoundPosition>().audio).clip = new AudioClip("wind", 10f);
			// Twenty seconds is past the end of the 10-second clip; after a frame the time is
			// expected to be within the clip.
			loop.time = 20f;
			// Three sources at growing distances. The expected priorities rise from 100 to 150,
			// and in Unity a higher number means a lower priority, so the farthest source gets the
			// lowest.
			near = Add<DistanceBasedAudioPriority>(1f, 2f, 4f).audio;
			middle = Add<DistanceBasedAudioPriority>(1f, 2f, 53f).audio;
			far = Add<DistanceBasedAudioPriority>(1f, 202f, 3f).audio;
		});
		Host.Frame();
		Assert.True(random.isPlaying && System.Array.IndexOf(clips, random.clip) >= 0);
		Assert.InRange(loop.time, 0f, 10f);
		Assert.Equal((100, 112, 150), (near.priority, middle.priority, far.priority));
	}
}
