// The hangman level through HangmanScene, HangmanHead, HangmanRope, RopeSplitPiece, RopeMesh and HangmanHUD as its scene joins them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class HangmanTests
{
	HangmanScene scene;
	HangmanHUD hud;
	RopeMesh rope;
	Transform[] points;
	GameObject head;
	/// <summary>
	/// Collects WonLevel and LostLevel in arrival order, so the tests can check both which was sent
	/// and that nothing else followed.
	/// </summary>
	readonly List<string> sent = new List<string>();

	// Rope pieces hang 0.5 apart; gameplay started.
	void Build(int pieces = 4, bool flipTris = false)
	{
		Play.Fresh();
		foreach (string message in new[] { "WonLevel", "LostLevel" }) MessageManager.RegisterReceiver(message, () => sent.Add(message));
		Host.Build(() =>
		{
			new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
			scene = new GameObject("Hangman").AddComponent<HangmanScene>();
			scene.balloon = new GameObject("Balloon").transform;
			scene.balloonParticlesGO = new GameObject("Particles");
			scene.balloonParticlesGO.SetActive(false);
			scene.balloonPop = scene.gameObject.AddComponent<AudioSource>();
			scene.healthPanel = new GameObject("Health").AddComponent<UISlider>();
			hud = new GameObject("HUD").AddComponent<HangmanHUD>();
			hud.quad = new GameObject("Quad").transform;
			GameObject ropeObject = new GameObject("Rope", typeof(HangmanRope));
			ropeObject.transform.position = new Vector3(0f, 3f, 0f);
			rope = ropeObject.AddComponent<RopeMesh>();
			rope.flipTris = flipTris;
			points = new Transform[pieces];
			for (int i = 0; i < pieces; i++)
			{
				GameObject piece = new GameObject("RopePiece" + i, typeof(CapsuleCollider), typeof(SpringJoint));
				piece.transform.parent = ropeObject.transform;
				// Pieces hang 0.5 apart below the rope object at height 3, in the same order as
				// ropePoints.
				piece.transform.localPosition = new Vector3(0f, -0.5f * i, 0f);
				RopeSplitPiece split = piece.AddComponent<RopeSplitPiece>();
				(split.ropeMesh, split.hangmanScene) = (rope, scene);
				points[i] = piece.transform;
			}
			rope.ropePoints = points;
			head = new GameObject("Head", typeof(CapsuleCollider));
			// The head ignores the rope pieces' colliders, so only a real hit on the head counts.
			head.AddComponent<HangmanHead>().ignore = points.Select(p => p.collider).ToArray();
		});
		Host.Frame();
		// Gameplay starts after one built frame, so the timer and the balloon begin at this point.
		scene.StartGameplay();
	}

	static void Hit(GameObject target) { target.SendMessage("OnCollisionEnter", new Collision(new GameObject("Arrow"), Vector3.forward * 30f)); }

	static Mesh MeshOf(RopeMesh r) { return r.GetComponent<MeshFilter>().sharedMesh; }

	[Fact]
	public void AnArrowInTheRopeSplitsItIntoTwoMeshesAndWins()
	{
		Build();
		Host.Frames(60);
		Hit(points[2].gameObject);
		Host.Frames(660);
		Assert.Equal(new[] { "WonLevel" }, sent);
		// Splitting four points at piece 2 leaves two ropes of two points each, at 9 vertices per
		// point, which gives 18 each. The split piece also loses its SpringJoint.
		Assert.Equal((18, 18), (MeshOf(rope).vertexCount, MeshOf(points[2].GetComponent<RopeMesh>()).vertexCount));
		Assert.Null(points[2].GetComponent<SpringJoint>());
		Assert.True(scene.balloon.localScale == Vector3.one * scene.minScale && scene.balloon.gameObject.activeSelf);
	}

	[Fact]
	public void TheBalloonGrowsAndTheHealthBarDrainsOverTime()
	{
		Build();
		float fullWidth = hud.quad.localScale.x;
		foreach (float progress in new[] { 0.25f, 0.75f })
		{
			// The balloon's scale runs from 0.5 to 1.5 as time passes, while health and the bar
			// width fall from full. At a quarter of the limit, scale is 1.25 and health is 0.75.
			Host.RunUntil(() => Time.time >= progress * scene.timeLimit);
			Assert.Equal(Mathf.Lerp(0.5f, 1.5f, progress), scene.balloon.localScale.x, 2);
			Assert.Equal(1f - progress, scene.healthPanel.sliderValue, 2);
			Assert.Equal(fullWidth * (1f - progress), hud.quad.localScale.x, 2);
		}
	}

	[Theory, InlineData("time out"), InlineData("head"), InlineData("head, then rope")]
	public void TimeOutOrAHeadHitLosesAndALaterRopeHitDoesNotWin(string hits)
	{
		Build();
		if (hits.StartsWith("head")) Hit(head);
		else
		{
			// Runs to just short of the time limit, to show that no message is sent before time
			// runs out.
			Host.RunUntil(() => Time.time >= scene.timeLimit - 0.05f);
			Assert.Empty(sent);
		}
		Host.Frames(5);
		if (hits.EndsWith("rope")) Hit(points[2].gameObject);
		Host.Frames(5);
		Assert.Equal(new[] { "LostLevel" }, sent);
		Assert.True(scene.balloonPop.isPlaying && scene.balloonParticlesGO.activeSelf && !scene.balloon.gameObject.activeSelf);
		Assert.Equal(0f, hud.quad.localScale.x);
		// The empty bar stays at its area's left edge, halfway down.
		Assert.Equal(0f, (hud.quad.position - Camera.main.ViewportToWorldPoint(new Vector3(0.05f, 0.9f, 0.5f))).magnitude, 4);
		// A rope hit after losing still splits the rope, leaving 2 points, but it must not add
		// WonLevel.
		Assert.Equal(hits.EndsWith("rope") ? 2 : 4, rope.ropePoints.Length);
	}

	// -1: a collider not in the rope.
	[Theory, InlineData(0), InlineData(1), InlineData(2), InlineData(3), InlineData(4), InlineData(-1)]
	public void SplittingGivesThePointAndTheRestToANewRope(int at)
	{
		Build(5);
		// At index k the old rope keeps points 0 to k-1 and a new rope gets k onward. A collider
		// outside the rope splits nothing.
		rope.SpitRope(at < 0 ? head.collider : points[at].collider);
		RopeMesh[] ropes = (RopeMesh[])Object.FindObjectsOfType(typeof(RopeMesh));
		Assert.Equal(at < 0 ? 1 : 2, ropes.Length);
		Assert.Equal(at < 0 ? points : points.Take(at), rope.ropePoints);
		if (at >= 0) Assert.Equal(points.Skip(at), points[at].GetComponent<RopeMesh>().ropePoints);
		foreach (RopeMesh r in ropes.Where(r => r.ropePoints.Length >= 2)) Assert.Equal(r.ropePoints.Length * 9, MeshOf(r).vertexCount);
		// A rope left too short stops drawing its old mesh.
		foreach (RopeMesh r in ropes) Assert.Equal(r.ropePoints.Length >= 2, r.renderer.enabled);
		// An error is logged only when a side is left with fewer than two points: at 0 the old
		// rope is empty, and at 1 or 4 one side has a single point.
		Assert.Equal(at == 0 || at == 1 || at == 4, Host.Logs.Contains("Error: Rope requires 2 or more points"));
	}

	[Theory, InlineData(false), InlineData(true)]
	public void TheRopeIsATubeOfRingsThatFlipTrisTurnsOutward(bool flipTris)
	{
		Build(3, flipTris);
		Mesh mesh = MeshOf(rope);
		// Three rings of nine vertices give 27, and the last UV is the far corner (1, 1).
		Assert.Equal((27, 27), (mesh.vertexCount, mesh.uv.Length));
		Assert.Equal(new Vector2(1f, 1f), mesh.uv[26]);
		int[][] triangles = mesh.triangles.Chunk(3).Where(t => t.Distinct().Count() == 3).ToArray();
		// Triangles with repeated indices are dropped. What remains is 2 segments between the
		// rings, times 8 quads around, times 2 triangles per quad, which is 32.
		Assert.Equal(2 * 8 * 2, triangles.Length);
		foreach (int[] t in triangles)
		{
			Vector3 a = mesh.vertices[t[0]], b = mesh.vertices[t[1]], c = mesh.vertices[t[2]];
			// The outward direction is taken in the xz-plane, because the rope hangs along y.
			Vector3 outward = Vector3.Scale(a + b + c, new Vector3(1f, 0f, 1f));
			// The engine's front faces wind clockwise, so their normal is (b - a) x (c - a).
			Assert.Equal(flipTris, Vector3.Dot(Vector3.Cross(b - a, c - a), outward) > 0f);
		}
	}
}
