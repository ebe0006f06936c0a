// The horde and Rambo levels through HordeScene, SwapArmSkinned, BalloonExploder,
// RamboScene, GunFire, VideoPlayer, PathFollower and ChargingGuy as their scenes join them.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class HordeRamboTests
{
	/// <summary>
	/// Inactive objects are created first and then switched off, so the skinned arm and bow start
	/// hidden while the static ones start shown; the arms assertions depend on that split.
	/// </summary>
	static GameObject Make(string name, bool active = true) { GameObject g = new GameObject(name); g.SetActive(active); return g; }

	static PathFollower Follower(GameObject go, float speed)
	{
		PathFollower f = go.AddComponent<PathFollower>();
		// The path runs 100 units along +z from the origin, so the z position read back later is
		// the distance travelled along it.
		f.path = Guys.Path(Vector3.zero, Vector3.forward * 100f);
		f.maxSpeed = speed;
		return f;
	}

	static Archer Archer()
	{
		Archer a = Make("Archer").AddComponent<Archer>();
		// Both flags start false, so the AllowControl assertion can only pass if the scene turns
		// control on itself.
		a.setCamera = a.canControl = false;
		a.armsRenderer = a.gameObject.AddComponent<MeshRenderer>();
		a.closeRenderers = new Renderer[0];
		return a;
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void HordeIsWonOnThe22ndDeathUnlessLost(bool exploded)
	{
		Guys.Fresh();
		Func<int> won = Guys.Counter("WonLevel"), lost = Guys.Counter("LostLevel");
		HordeScene horde = null;
		GameObject[] arms = null;
		Archer[] archers = null;
		ChargingGuy[] guys = null;
		Host.Build(() =>
		{
			horde = Make("Horde").AddComponent<HordeScene>();
			horde.wonSequence = Guys.Sequence();
			horde.lostSequence = Guys.Sequence();
			SwapArmSkinned swap = Make("Arms").AddComponent<SwapArmSkinned>();
			// Two objects are named "Skinned" and two "Static", and each starts in the opposite
			// state to the one SetArmsSkinned will want. The assertions then check every object by
			// its name alone.
			arms = new[] { swap.skinnedArms = Make("Skinned", false), swap.skinnedBows = Make("Skinned", false), swap.staticArms = Make("Static"), swap.staticBow = Make("Static") };
			horde.swapArms = new[] { swap };
			BalloonExploder balloon = Make("Exploder").AddComponent<BalloonExploder>();
			balloon.balloon = Make("Balloon");
			balloon.explodeParticles = Host.Prefab("Pop");
			horde.balloonExploders = new[] { balloon };
			// maxSpeed 2 on the rig's follower is what makes the 2 units read back after
			// StopPathFollower.
			horde.pathFollower = Follower(Make("Rig"), 2f);
			archers = new[] { Archer(), Archer() };
			// Twenty-two guys, one for each death the level needs before it is won.
			guys = Enumerable.Range(0, 22).Select(i => Guys.Guy(null)).ToArray();
		});
		// Each swap call must enable exactly the objects of its own kind and disable the other
		// two.
		horde.SetArmsSkinned();
		Assert.All(arms, a => Assert.Equal(a.name == "Skinned", a.activeSelf));
		horde.SetArmsStatic();
		Assert.All(arms, a => Assert.Equal(a.name == "Static", a.activeSelf));
		horde.AllowControl();
		Assert.All(archers, a => Assert.True(a.canControl));
		horde.DoExploding();
		// The follower moves only during these 60 frames. The 130 frames after StopPathFollower
		// must leave it at 2, while the guys keep advancing to z 9.5.
		Host.Frames(60);
		horde.StopPathFollower();
		Host.Frames(130);
		Assert.Equal(2f, horde.pathFollower.transform.position.z, 3);
		Assert.Equal(9.5f, guys[0].transform.position.z, 3);
		// Exploding hides the balloon and spawns exactly one clone of the particle prefab.
		Assert.True(!horde.balloonExploders[0].balloon.activeSelf && Guys.Count("Pop(Clone)") == 1);
		// In the exploded case the explosion message arrives before any kill, which turns the run
		// into a loss.
		if (exploded) MessageManager.SendMessage("ChargingGuyExploded");
		foreach (ChargingGuy guy in guys)
		{
			// The check runs before each hit, so it proves that none of the first 21 hits wins the
			// level.
			Assert.Equal(0, won());
			Guys.Hit(guy, "Arrow");
		}
		MessageManager.SendMessage("ChargingGuyDied");
		// Not exploded means one WonLevel with only the won sequence enabled. Exploded means one
		// LostLevel with only the lost sequence enabled, and no win even after all 22 kills.
		Assert.Equal((exploded ? 0 : 1, !exploded, exploded ? 1 : 0, exploded), (won(), horde.wonSequence.enabled, lost(), horde.lostSequence.enabled));
	}

	static RamboScene Rambo()
	{
		RamboScene r = null;
		Host.Build(() =>
		{
			Make("Camera").AddComponent<Camera>().tag = "MainCamera";
			r = Make("RamboScene").AddComponent<RamboScene>();
			ChargingGuy enemy = Guys.Guy(null);
			enemy.speed = 0f; // the follower moves him
			// Speed 0 keeps both followers still until EnemyRun and RamboLastMove set them going.
			r.enemyFollower = Follower(enemy.gameObject, 0f);
			r.ramboFollower = Follower(Make("RamboRig"), 0f);
			r.ramboArcher = Archer();
			// Each name is looked up as a public field of RamboScene and filled with a BodyJoint
			// on a child of the same name. A name with no matching public field makes GetField
			// return null, and SetValue then throws.
			foreach (string joint in new[] { "lClav", "lUpperArm", "lForearm", "lHand", "rClav", "rUpperArm", "rForearm", "rHand" })
				typeof(RamboScene).GetField(joint).SetValue(r, Guys.Child(joint, r.ramboArcher.transform).gameObject.AddComponent<BodyJoint>());
			(r.bigCrossbow = Guys.Child("BigCrossbow", enemy.transform).gameObject).AddComponent<Rigidbody>().isKinematic = true;
			(r.smallCrossbow = Make("SmallCrossbow")).AddComponent<MeshRenderer>().enabled = false;
			GunFire gun = r.smallCrossbow.AddComponent<GunFire>();
			gun.flareObject = Make("Flare", false);
			gun.shotAudio = Host.Prefab("Shot");
			(r.videoPlayer = Make("Video").AddComponent<VideoPlayer>()).gameObject.AddComponent<AudioSource>();
			// A 1920 by 1080 texture with a 60 second clip named "Movie". The drawn rectangle
			// later keeps this aspect at width 1024: 1024 × 1080 / 1920 = 576.
			r.videoPlayer.movieTexture = new MovieTexture(1920, 1080, new AudioClip("Movie", 60f));
			r.endSequence = Guys.Sequence();
			r.deadArcher = Make("DeadArcher", false);
			// Six hidden effects, one for each shot of the last volley; the cancel test counts how
			// many become active.
			r.lastEffects = Enumerable.Range(0, 6).Select(i => Make("Effect", false)).ToArray();
			r.startHelp = new[] { Make("Help", false) };
		});
		return r;
	}

	[Fact]
	public void RamboScriptPlaysAndTheKillWins()
	{
		Guys.Fresh();
		Func<int> won = Guys.Counter("WonLevel");
		RamboScene r = Rambo();
		Archer archer = r.ramboArcher;
		archer.enabled = false; // its forced grab and draw are the archer's job
		// The grab and nock happen before GameplayStart, and the help screen must still appear
		// once gameplay starts.
		r.GrabArrow();
		r.NockArrow();
		MessageManager.SendMessage("GameplayStart");
		Host.Frames(5);
		Assert.True(r.startHelp[0].activeSelf && archer.forceArrowGrab && archer.forceDraw);
		// Holding Space for one frame must dismiss the help and clear both forced flags together.
		Input.SetKey(KeyCode.Space, true);
		Host.Frame();
		Assert.False(r.startHelp[0].activeSelf || archer.forceArrowGrab || archer.forceDraw);

		r.SetJointsForFire();
		// The left clavicle's local rotation is expected to be 17.87° about z applied after −10.6°
		// about x, compared as the angle between the two rotations, to two decimals.
		Assert.Equal(0f, Quaternion.Angle(Quaternion.AngleAxis(17.87f, Vector3.forward) * Quaternion.AngleAxis(-10.6f, Vector3.right), r.lClav.transform.localRotation), 2);
		r.ThrowGun();
		Assert.Null(r.bigCrossbow.transform.parent);
		// Throwing unparents the big crossbow and gives it an x velocity of 385 scaled by the
		// fixed timestep.
		Assert.Equal(385f * Time.fixedDeltaTime, r.bigCrossbow.rigidbody.velocity.x, 3);
		r.GrabSmallGun();
		Assert.True(r.smallCrossbow.renderer.enabled);
		r.EnemyRun();
		r.RamboLastMove();
		GunFire gun = r.smallCrossbow.GetComponent<GunFire>();
		gun.StartShooting();
		Host.Frames(60);
		// After the 60 frames the enemy is expected at z 7 and Rambo's rig at z 2, both started
		// from zero by the two move calls.
		Assert.Equal(7f, r.enemyFollower.transform.position.z, 3);
		Assert.Equal(2f, r.ramboFollower.transform.position.z, 3);
		// A range rather than an exact count allows for where the first shot falls inside the 60
		// frames.
		Assert.InRange(Guys.Count("Shot(Clone)"), 4, 5);
		Rect video = (Rect)Host.Draws.Single(d => d.kind == "GUI.DrawTexture").args[0];
		Assert.Equal((10f, 10f, 1024f, 576f, "Movie"), (video.x, video.y, video.width, video.height, r.videoPlayer.audio.clip.name));
		// Pausing must stop both the texture and its audio source within one frame.
		r.videoPlayer.Pause();
		Host.Frame();
		Assert.False(r.videoPlayer.movieTexture.isPlaying || r.videoPlayer.audio.isPlaying);
		gun.StopShooting();
		Host.Frames(4);
		// Four frames after shooting stops, the muzzle flare has to be off.
		Assert.False(gun.flareObject.activeSelf);

		// A single arrow hit on the enemy wins: one WonLevel, the end sequence enabled and the
		// enemy's follower disabled.
		Guys.Hit(r.enemyFollower.GetComponent<ChargingGuy>(), "Arrow");
		Assert.True(won() == 1 && r.endSequence.enabled && !r.enemyFollower.enabled);
	}

	[Theory]
	[InlineData(0)][InlineData(1)][InlineData(2)][InlineData(3)][InlineData(4)][InlineData(5)][InlineData(6)]
	public void AKillAtEachLastShotWaitCancels(int shotsBeforeKill)
	{
		Guys.Fresh();
		Func<int> lost = Guys.Counter("LostLevel");
		RamboScene r = Rambo();
		r.LastShoot();
		// Each frame is half a second, so 2 + 6k frames is 1 + 3k seconds. For example, k = 2
		// gives 14 frames, which is 7 seconds. The test expects exactly k effects lit by then.
		Host.Frames(2 + 6 * shotsBeforeKill, 0.5f);
		// Only when all six shots have landed is there no kill, and that is the one case that
		// loses.
		if (shotsBeforeKill < 6) MessageManager.SendMessage("ChargingGuyDied");
		Host.Frames(40, 0.5f);
		bool loss = shotsBeforeKill == 6;
		Assert.Equal(shotsBeforeKill, r.lastEffects.Count(e => e.activeSelf));
		// A loss fires LostLevel once, shows the dead archer and hides Rambo's archer. The end
		// sequence is enabled in every case.
		Assert.Equal((loss ? 1 : 0, loss, !loss, true), (lost(), r.deadArcher.activeSelf, r.ramboArcher.gameObject.activeSelf, r.endSequence.enabled));
	}
}
