// The William Tell level through WtellScene, AppleChildCollider and AppleChunksExplode as its scene joins them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class WtellTests
{
	WtellScene scene;
	AppleChildCollider apple;
	TargetHit target;
	GameObject guy;
	MonoBehaviour[] effects;
	/// <summary>
	/// xUnit builds a new instance for each test case, so this list starts empty in every test. It
	/// records the registered messages in the order they arrive.
	/// </summary>
	readonly List<string> sent = new List<string>();

	// The camera and its effects, and the guy with the apple on his head.
	void Build(float velocityRequirement = 10f)
	{
		Play.Fresh();
		MultiplayerSetup.CurrentMultiplayerSetup = null;
		// The foreach variable is fresh on each pass, so each lambda adds its own message name
		// rather than the last one.
		foreach (string message in new[] { "TargetAppleHit", "WonLevel", "LostLevel" }) MessageManager.RegisterReceiver(message, () => sent.Add(message));
		GameObject chunks = Host.Prefab("AppleChunks", typeof(AppleChunksExplode));
		// The two chunks sit at local x of -0.5 and 0.5. That gives each one a nonzero offset from
		// the chunks' centre, which the outward-velocity check relies on.
		for (int i = 0; i < 2; i++)
		{
			Transform chunk = Host.Prefab("Chunk", typeof(Rigidbody)).transform;
			(chunk.parent, chunk.localPosition) = (chunks.transform, new Vector3(i - 0.5f, 0f, 0f));
		}
		Host.Build(() =>
		{
			GameObject cam = new GameObject("Main Camera", typeof(Camera), typeof(SepiaToneEffect), typeof(ColorCorrectionCurves), typeof(Vignetting), typeof(NoiseEffect));
			effects = cam.GetComponentsInChildren<MonoBehaviour>();
			scene = new GameObject("WTell").AddComponent<WtellScene>();
			scene.wonSequence = new GameObject("WonSequence").AddComponent<Sequence>();
			scene.lostSequence = new GameObject("LostSequence").AddComponent<Sequence>();
			// Both sequences start disabled, so the tests can read enabled as the sign that the
			// scene started the won or lost sequence.
			scene.wonSequence.enabled = scene.lostSequence.enabled = false;
			guy = new GameObject("Guy", typeof(Animation), typeof(Ragdoll));
			guy.GetComponent<Ragdoll>().ragdollRigidbodies = new Rigidbody[0];
			ChargingGuy standing = guy.AddComponent<ChargingGuy>();
			standing.speed = 0f;
			standing.detachOnDeath = new Transform[0];
			target = new GameObject("Target", typeof(MeshRenderer), typeof(Rigidbody), typeof(TargetHit)).GetComponent<TargetHit>();
			// A new material, so the later check compares this exact reference against the
			// target's sharedMaterial.
			target.hitMaterial = new Material((Shader)null);
			GameObject appleObject = new GameObject("Apple", typeof(MeshRenderer), typeof(CapsuleCollider));
			appleObject.transform.parent = guy.transform;
			appleObject.transform.localPosition = new Vector3(0f, 1.9f, 0f);
			apple = appleObject.AddComponent<AppleChildCollider>();
			apple.appleChunks = chunks;
			apple.createOnBreak = new[] { Host.Prefab("Splash", typeof(ParticleSystem)) };
			apple.parentObject = target.gameObject;
			apple.sendMessageOnBreak = "TargetAppleHit";
			// With the default of 10, the theory cases run as follows: speed 5 gives no break,
			// speed 15 gives one, and requirement 0 lets speed 1 break it.
			apple.velocityRequirement = velocityRequirement;
		});
		Host.Frame();
	}

	/// <summary>
	/// The fake collision carries a velocity of forward times speed, so Hit(x, 30f) reports a speed
	/// of 30. The arrow is on the Arrow layer.
	/// </summary>
	static void Hit(GameObject target, float speed)
	{
		GameObject arrow = new GameObject("Arrow");
		arrow.layer = LayerMask.NameToLayer("Arrow");
		target.SendMessage("OnCollisionEnter", new Collision(arrow, Vector3.forward * speed));
	}

	[Fact]
	public void AFastArrowBreaksTheAppleAndWinsHalfASecondLater()
	{
		Build();
		Hit(apple.gameObject, 30f);
		Host.Frame();
		Assert.False(apple.renderer.enabled || apple.collider.enabled);
		AppleChunksExplode chunks = (AppleChunksExplode)Object.FindObjectOfType(typeof(AppleChunksExplode));
		Assert.Equal(apple.transform.position, chunks.transform.position);
		// The precision of 2 allows rounding error in the angle between the chunks' rotation and
		// 90 degrees about X.
		Assert.Equal(0f, Quaternion.Angle(Quaternion.Euler(90f, 0f, 0f), chunks.transform.rotation), 2);
		// A positive dot product means each chunk moves away from the chunks' centre.
		Assert.All(chunks.GetComponentsInChildren<Rigidbody>(), r => Assert.True(Vector3.Dot(r.velocity, r.position - chunks.transform.position) > 0f));
		Assert.Single(Object.FindObjectsOfType(typeof(ParticleSystem)));
		Assert.Equal(target.hitMaterial, target.renderer.sharedMaterial);
		// Counting from the hit, 26 frames have now passed, and only the apple message should be
		// present. After 36 frames the win must have fired.
		Host.Frames(25);
		Assert.Equal(new[] { "TargetAppleHit" }, sent);
		Host.Frames(10);
		Assert.True(sent.Last() == "WonLevel" && scene.wonSequence.enabled);
	}

	[Theory, InlineData(10f, 5f, 0), InlineData(10f, 15f, 1), InlineData(0f, 1f, 1)]
	public void TheAppleBreaksOnceWhenFastEnough(float requirement, float speed, int breaks)
	{
		Build(requirement);
		Hit(apple.gameObject, speed);
		// A second hit at the same speed checks that a broken apple can't break again or resend
		// its message.
		Hit(apple.gameObject, speed);
		Host.Frame();
		Assert.Equal(breaks, Object.FindObjectsOfType(typeof(AppleChunksExplode)).Length);
		Assert.Equal(breaks, sent.Count(m => m == "TargetAppleHit"));
		Assert.Equal(breaks == 0, apple.renderer.enabled);
	}

	[Theory, InlineData(15, false), InlineData(45, true)]
	public void ADeathWithinHalfASecondOfTheAppleHitCancelsTheWin(int framesToDeath, bool won)
	{
		Build();
		// The guy dies 15 frames after the hit, which is before the 26 to 36 frame win window, so
		// the win is cancelled. At 45 frames the win has already happened. The level is lost in
		// both cases.
		Hit(apple.gameObject, 30f);
		Host.Frames(framesToDeath);
		Hit(guy, 30f);
		Host.Frames(60);
		Assert.Equal(won, sent.Contains("WonLevel") && scene.wonSequence.enabled);
		Assert.True(sent.Contains("LostLevel") && scene.lostSequence.enabled);
	}

	[Fact]
	public void EffectsGoOnAtPauseWinAndLossAndOffAtUnpauseInPlay()
	{
		Build();
		// Unpaused before GameplayStart leaves the effects on. Once play has started, Unpaused
		// turns them off, and Paused, WonLevel and LostLevel each turn them back on.
		foreach ((string message, bool on) in new[] { ("Unpaused", true), ("GameplayStart", true), ("Unpaused", false), ("Paused", true),
			("Unpaused", false), ("WonLevel", true), ("Unpaused", false), ("LostLevel", true) })
		{
			MessageManager.SendMessage(message);
			Assert.All(effects, e => Assert.Equal(on, e.enabled));
		}
	}
}
