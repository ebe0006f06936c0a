// The charging guy through ChargingGuy, SceneChargingGuy, Ragdoll, Explosion, ObjectManager,
// ChargingGuyHandCorrection and WaypointPath as their scene joins them.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The charging-guy levels' objects, made as their scenes hold them.
static class Guys
{
	public static void Fresh()
	{
		Play.Fresh();
		// Clears the static multiplayer and scene flags, which otherwise carry over from one test
		// to the next.
		MultiplayerSetup.CurrentMultiplayerSetup = null;
		MultiplayerSetup.InMultiplayer = SceneSetup.paused = SceneSetup.levelFinished = SceneSetup.gameplayStarted = false;
	}

	public static Func<int> Counter(string message)
	{
		int n = 0;
		MessageManager.RegisterReceiver(message, () => n++);
		// The closure keeps n, so the returned function reads how many times the message has
		// arrived so far.
		return () => n;
	}

	/// <summary>
	/// Starts disabled so that enabled turning true shows that the level began the sequence.
	/// </summary>
	public static Sequence Sequence() { Sequence s = new GameObject("Seq").AddComponent<Sequence>(); s.enabled = false; return s; }

	public static Transform Child(string name, Transform parent) { Transform t = new GameObject(name).transform; t.parent = parent; return t; }

	public static int Count(string name) { return GameObject.FindObjectsOfType(typeof(GameObject)).Count(o => o.name == name); }

	public static WaypointPath Path(params Vector3[] points)
	{
		WaypointPath path = new GameObject("Path").AddComponent<WaypointPath>();
		// Each point becomes a Waypoint child at that world position, in order; path direction and
		// pathT run along this order.
		path.waypoints = points.Select(p => { Transform t = Child("Waypoint", path.transform); t.position = p; return t; }).ToArray();
		return path;
	}

	// A guy as his prefab holds him: gait clips, ragdoll, an axe on a fixed joint, sounds, a corrected hand.
	public static ChargingGuy Guy(WaypointPath path)
	{
		GameObject go = new GameObject("ChargingGuy");
		Animation animation = go.AddComponent<Animation>();
		foreach (string clip in new[] { "walk", "run", "sprint" }) animation.AddClip(new AnimationClip(clip, 1f, WrapMode.Loop), clip);
		Transform hand = Child("Hand", Child("Arm", go.transform)), axe = Child("Axe", hand);
		hand.gameObject.AddComponent<ChargingGuyHandCorrection>();
		axe.gameObject.AddComponent<FixedJoint>();
		Child("Audio-Rustling", go.transform);
		Child("Audio-Scream", go.transform);
		go.AddComponent<Ragdoll>().ragdollRigidbodies = new[] { Child("Spine", go.transform).gameObject.AddComponent<Rigidbody>() };
		ChargingGuy guy = go.AddComponent<ChargingGuy>();
		guy.pathToFollow = path;
		guy.detachOnDeath = new[] { axe };
		guy.footstepSounds = new[] { Host.Prefab("Footstep") };
		return guy;
	}

	public static void Hit(ChargingGuy guy, string layer)
	{
		// The collider is a fresh object whose name and layer are both the given layer name, which
		// is how the death rules pick out arrows and kill zones.
		guy.gameObject.SendMessage("OnCollisionEnter", new Collision(new GameObject(layer) { layer = LayerMask.NameToLayer(layer) }, Vector3.zero));
	}
}

public class ChargingGuyTests
{
	SceneChargingGuy level;
	ChargingGuy guy;

	void Build(params Vector3[] path)
	{
		Host.Build(() =>
		{
			GameObject prefab = Host.Prefab("Explosion", typeof(ParticleSystem), typeof(Explosion));
			prefab.GetComponent<Explosion>().particleSystem = prefab.GetComponent<ParticleSystem>();
			new GameObject("ObjectManager").AddComponent<ObjectManager>().explosion = new[] { prefab };
			level = new GameObject("SceneChargingGuy").AddComponent<SceneChargingGuy>();
			level.endGameSequence = Guys.Sequence();
			level.wonGameSequence = Guys.Sequence();
			// The default path runs from z 40 back to the origin, a length of 40.
			guy = Guys.Guy(Guys.Path(path.Length > 0 ? path : new[] { Vector3.forward * 40f, Vector3.zero }));
		});
	}

	[Fact]
	public void WalksHisPathAndAnArrowWins()
	{
		Guys.Fresh();
		Func<int> won = Guys.Counter("WonLevel");
		Build();
		guy.Walk();
		Host.Frames(60);
		// Walking from z 40, sixty frames move him 1 unit, leaving him at z 39.
		Assert.Equal(39f, guy.transform.position.z, 2);
		guy.playFootStep = true;
		Transform hand = guy.transform.FindChild("Arm").FindChild("Hand");
		Quaternion turned = hand.localRotation;
		Host.Frame();
		Assert.Equal(1, Guys.Count("Footstep(Clone)"));
		// With a footstep due, one frame spawns one footstep, and the hand correction turns the
		// hand to a yaw of 347 relative to its previous pose.
		Assert.Equal(347f, (Quaternion.Inverse(turned) * hand.localRotation).eulerAngles.y, 2);

		Guys.Hit(guy, "Arrow");
		Host.Frame();
		Transform axe = guy.detachOnDeath[0];
		// An arrow hit sends WonLevel once and starts the won sequence. The ragdoll goes
		// non-kinematic, the axe is unparented with its joint removed, animation stops and both
		// audio children are removed.
		Assert.True(won() == 1 && level.wonGameSequence.enabled && !guy.GetComponentInChildren<Rigidbody>().isKinematic);
		Assert.True(axe.parent == null && !axe.GetComponent<FixedJoint>() && !guy.animation.enabled && !guy.animation.isPlaying);
		Assert.True(!guy.transform.FindChild("Audio-Scream") && !guy.transform.FindChild("Audio-Rustling"));
	}

	[Theory]
	[InlineData("Walk", 1.5f)]
	[InlineData("Run", 4f)]
	[InlineData("Sprint", 8f)]
	public void GaitSpeedIsPathFractionPerSecond(string gait, float speed)
	{
		Guys.Fresh();
		Build(Vector3.zero, Vector3.forward * 40f);
		guy.walkSpeed = 1.5f;
		guy.runSpeed = 4f;
		guy.sprintSpeed = 8f;
		typeof(ChargingGuy).GetMethod(gait).Invoke(guy, null);
		Host.Frames(60);
		// Gait speed is in units per second along a path 40 long, so pathT grows by speed / 40
		// each second. For Run at 4, sixty frames give pathT 0.1 and z 4.
		Assert.Equal(speed / 40f, guy.pathT, 4);
		Assert.Equal(speed, guy.transform.position.z, 2);
		Assert.True(guy.animation.IsPlaying(gait.ToLower()));
	}

	[Theory]
	[InlineData(0.01f, 1f, 0f, 1f)]
	[InlineData(0.995f, 1f, 1f, 0f)]
	[InlineData(0.005f, -1f, 0f, -1f)]
	[InlineData(0.99f, -1f, -1f, 0f)]
	public void FacesHisWayNearBothEnds(float t, float direction, float x, float z)
	{
		Guys.Fresh();
		// An L-shaped path: 20 along +z, then 20 along +x. Near the start he faces along the first
		// leg, near the end along the second, and a pathDirection of -1 reverses each.
		Build(Vector3.zero, Vector3.forward * 20f, new Vector3(20f, 0f, 20f));
		guy.pathT = t;
		guy.pathDirection = direction;
		Host.Frame();
		Assert.Equal(0f, Vector3.Distance(new Vector3(x, 0f, z), guy.transform.forward), 3);
	}

	[Theory]
	[InlineData("Default", 0, false)]
	[InlineData("Arrow", 1, false)]
	[InlineData("KillZone", 0, true)]
	[InlineData("Detonator", 1, false)]
	public void DiesOnceOnlyByArrowOrExplosion(string hitBy, int deaths, bool removed)
	{
		Guys.Fresh();
		Func<int> died = Guys.Counter("ChargingGuyDied");
		Build();
		for (int i = 0; i < 2; i++)
			if (hitBy == "Detonator") guy.SendMessage("OnDetonatorForceHit", Vector3.zero);
			else Guys.Hit(guy, hitBy);
		Host.Frame();
		Assert.Equal((deaths, removed), (died(), !guy));
	}

	[Fact]
	public void PastTheZLimitHeExplodesAndLoses()
	{
		Guys.Fresh();
		Func<int> lost = Guys.Counter("LostLevel"), won = Guys.Counter("WonLevel");
		Build(Vector3.forward * 10f, Vector3.back * 10f);
		// The path runs from z 10 to -10, and crossing z 0 loses the level within one step,
		// leaving him between -0.1 and 0.
		guy.explodeWhenLessThanZ = 0f;
		Assert.True(Host.RunUntil(() => lost() > 0));
		Assert.InRange(guy.transform.position.z, -0.1f, 0f);
		Assert.True(lost() == 1 && won() == 0 && level.endGameSequence.enabled && !level.wonGameSequence.enabled && !guy.enabled);
		Host.Frames(31);
		Explosion explosion = (Explosion)GameObject.FindObjectOfType(typeof(Explosion));
		// After 31 frames an explosion stands where he stopped and is emitting; emission is off by
		// 6 s later, and the object is gone 5 s after that.
		Assert.True(explosion.transform.position == guy.transform.position && explosion.particleSystem.enableEmission);
		Host.Frames(6, 1f);
		Assert.True(explosion && !explosion.particleSystem.enableEmission);
		Host.Frames(5, 1f);
		Assert.False(explosion);
	}
}
