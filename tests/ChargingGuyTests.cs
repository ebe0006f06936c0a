// Job 13: the charging guy through ChargingGuy, SceneChargingGuy, Ragdoll, Explosion, ObjectManager,
// DestroyAfterTime, ChargingGuyHandCorrection, KillZone and WaypointPath as their scene joins them.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The charging-guy levels' objects, made as their scenes hold them.</summary>
static class Guys
{
	public static void Fresh()
	{
		Play.Fresh();
		MultiplayerSetup.CurrentMultiplayerSetup = null;
		MultiplayerSetup.InMultiplayer = false;
		SceneSetup.paused = SceneSetup.levelFinished = SceneSetup.gameplayStarted = false;
	}

	public static Func<int> Counter(string message)
	{
		int n = 0;
		MessageManager.RegisterReceiver(message, () => n++);
		return () => n;
	}

	public static Sequence Sequence(string name)
	{
		Sequence s = new GameObject(name).AddComponent<Sequence>();
		s.enabled = false;
		return s;
	}

	public static Transform Child(string name, Transform parent)
	{
		Transform t = new GameObject(name).transform;
		t.parent = parent;
		return t;
	}

	public static WaypointPath Path(params Vector3[] points)
	{
		WaypointPath path = new GameObject("Path").AddComponent<WaypointPath>();
		path.waypoints = points.Select(p => { Transform t = Child("Waypoint", path.transform); t.position = p; return t; }).ToArray();
		return path;
	}

	/// <summary>A guy as his prefab holds him: gait clips, a ragdoll, an axe on a fixed joint, his sounds, a corrected hand.</summary>
	public static ChargingGuy Guy(WaypointPath path)
	{
		GameObject go = new GameObject("ChargingGuy");
		Animation animation = go.AddComponent<Animation>();
		foreach (string clip in new[] { "walk", "run", "sprint" }) animation.AddClip(new AnimationClip(clip, 1f, WrapMode.Loop), clip);
		Transform hand = Child("Hand", Child("Arm", go.transform));
		hand.gameObject.AddComponent<ChargingGuyHandCorrection>();
		Transform axe = Child("Axe", hand);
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

	public static void Explosions()
	{
		GameObject prefab = Host.Prefab("Explosion", typeof(ParticleSystem), typeof(Explosion));
		Explosion explosion = prefab.GetComponent<Explosion>();
		explosion.particleSystem = prefab.GetComponent<ParticleSystem>();
		explosion.emissionTime = 1f;
		explosion.destroyTime = 2f;
		new GameObject("ObjectManager").AddComponent<ObjectManager>().explosion = new[] { prefab };
	}

	public static void Hit(ChargingGuy guy, string layer)
	{
		GameObject other = new GameObject(layer);
		other.layer = LayerMask.NameToLayer(layer);
		guy.gameObject.SendMessage("OnCollisionEnter", new Collision(other, Vector3.zero));
	}
}

public class ChargingGuyTests
{
	SceneChargingGuy level;
	ChargingGuy guy;

	void Build(WaypointPath path = null)
	{
		Host.Build(() =>
		{
			Guys.Explosions();
			level = new GameObject("SceneChargingGuy").AddComponent<SceneChargingGuy>();
			level.endGameSequence = Guys.Sequence("Lost");
			level.wonGameSequence = Guys.Sequence("Won");
			guy = Guys.Guy(path ?? Guys.Path(new Vector3(0f, 0f, 40f), Vector3.zero));
		});
	}

	[Fact]
	public void HeWalksHisPathAndAnArrowKillsHimAndWinsTheLevel()
	{
		Guys.Fresh();
		Func<int> won = Guys.Counter("WonLevel");
		Build();
		guy.Walk();
		Host.Frames(60);
		Assert.Equal(39f, guy.transform.position.z, 2);
		Assert.Equal(-1f, guy.transform.forward.z, 3);
		Assert.True(guy.animation.IsPlaying("walk"));
		guy.playFootStep = true;
		Transform hand = guy.transform.FindChild("Arm").FindChild("Hand");
		Quaternion turned = hand.localRotation;
		Host.Frame();
		Assert.Contains(UnityEngine.Object.FindObjectsOfType(typeof(GameObject)), o => o.name == "Footstep(Clone)");
		Assert.Equal(347f, (Quaternion.Inverse(turned) * hand.localRotation).eulerAngles.y, 2);

		Guys.Hit(guy, "Arrow");
		Host.Frame();
		Assert.Equal(1, won());
		Assert.True(level.wonGameSequence.enabled);
		Assert.False(guy.GetComponentInChildren<Rigidbody>().isKinematic);
		Transform axe = guy.detachOnDeath[0];
		Assert.Null(axe.parent);
		Assert.Null(axe.GetComponent<FixedJoint>());
		Assert.Null(guy.transform.FindChild("Audio-Scream"));
		Assert.Null(guy.transform.FindChild("Audio-Rustling"));
		Assert.False(guy.animation.enabled || guy.animation.isPlaying);
		Vector3 body = guy.transform.position;
		turned = hand.localRotation;
		Host.Frames(10);
		Assert.Equal(body, guy.transform.position);
		Assert.Equal(turned, hand.localRotation);
	}

	[Theory]
	[InlineData("Walk", 1.5f)]
	[InlineData("Run", 4f)]
	[InlineData("Sprint", 8f)]
	public void EachGaitGoesItsSpeedAsAFractionOfThePathPerSecondOrStraightAheadWithout(string gait, float speed)
	{
		Guys.Fresh();
		ChargingGuy free = null;
		Host.Build(() =>
		{
			guy = Guys.Guy(Guys.Path(Vector3.zero, new Vector3(0f, 0f, 40f)));
			free = Guys.Guy(null);
		});
		foreach (ChargingGuy g in new[] { guy, free })
		{
			g.walkSpeed = 1.5f;
			g.runSpeed = 4f;
			g.sprintSpeed = 8f;
			typeof(ChargingGuy).GetMethod(gait).Invoke(g, null);
		}
		Host.Frames(60);
		Assert.Equal(speed / 40f, guy.pathT, 4);
		Assert.Equal(speed, guy.transform.position.z, 2);
		Assert.Equal(speed, free.transform.position.z, 2);
		Assert.True(guy.animation.IsPlaying(gait.ToLower()));
	}

	[Theory]
	[InlineData(0.01f, 1f, 0f, 1f)]
	[InlineData(0.995f, 1f, 1f, 0f)]
	[InlineData(0.005f, -1f, 0f, -1f)]
	[InlineData(0.99f, -1f, -1f, 0f)]
	public void NearBothEndsHeFacesTheWayHeWalksThePath(float t, float direction, float x, float z)
	{
		Guys.Fresh();
		Build(Guys.Path(Vector3.zero, new Vector3(0f, 0f, 20f), new Vector3(20f, 0f, 20f)));
		guy.pathT = t;
		guy.pathDirection = direction;
		Host.Frame();
		Assert.Equal(x, guy.transform.forward.x, 3);
		Assert.Equal(z, guy.transform.forward.z, 3);
	}

	[Theory]
	[InlineData("Default", 0, false)]
	[InlineData("Arrow", 1, false)]
	[InlineData("KillZone", 0, true)]
	[InlineData("Detonator", 1, false)]
	public void OnlyAnArrowOrAnExplosionKillsHimOnceAndTheKillZoneRemovesHim(string hitBy, int deaths, bool removed)
	{
		Guys.Fresh();
		Func<int> died = Guys.Counter("ChargingGuyDied");
		Build();
		for (int i = 0; i < 2; i++)
		{
			if (hitBy == "Detonator") guy.SendMessage("OnDetonatorForceHit", Vector3.zero);
			else Guys.Hit(guy, hitBy);
		}
		Host.Frame();
		Assert.Equal(deaths, died());
		Assert.Equal(removed, !guy);
	}

	[Fact]
	public void PastTheZLimitHeExplodesAndTheLevelIsLost()
	{
		Guys.Fresh();
		Func<int> lost = Guys.Counter("LostLevel"), won = Guys.Counter("WonLevel");
		Build(Guys.Path(new Vector3(0f, 0f, 10f), new Vector3(0f, 0f, -10f)));
		guy.explodeWhenLessThanZ = 0f;
		Assert.True(Host.RunUntil(() => lost() > 0));
		Assert.True(guy.transform.position.z < 0f && guy.transform.position.z > -0.1f);
		Assert.Equal((1, 0), (lost(), won()));
		Assert.True(level.endGameSequence.enabled && !level.wonGameSequence.enabled && !guy.enabled);
		Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(Explosion)));
		Host.Frames(31);
		Explosion explosion = (Explosion)UnityEngine.Object.FindObjectOfType(typeof(Explosion));
		Assert.Equal(guy.transform.position, explosion.transform.position);
		Assert.True(explosion.particleSystem.enableEmission);
		Host.Frames(61);
		Assert.False(explosion.particleSystem.enableEmission);
		Host.Frames(60);
		Assert.False(explosion);
	}

	[Fact]
	public void ASiegeWarriorsBodyIsRemoved30SecondsAfterHisDeath()
	{
		Guys.Fresh();
		MultiplayerSiegeSetup siege = Host.Prefab("Siege", typeof(MultiplayerSiegeSetup)).GetComponent<MultiplayerSiegeSetup>();
		siege.side1Path = new[] { Guys.Path(Vector3.zero, new Vector3(0f, 0f, 40f)) };
		siege.lastWarriorWasSide1 = true;
		MultiplayerSetup.CurrentMultiplayerSetup = siege;
		Build();
		Assert.True(guy.animation.IsPlaying("run"));
		Guys.Hit(guy, "Arrow");
		Host.Frames(59, 0.5f);
		Assert.True(guy);
		Host.Frames(2, 0.5f);
		Assert.False(guy);
	}
}
