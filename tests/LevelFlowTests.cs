// Level flow (SceneSetup, SceneVolume, ClothTimescale) and debug drawing (DrawLines, GLRendering, DebugDraw, SegmentIntersection).
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelFlowTests
{
	/// <summary>
	/// The base starts at playPose, and the pause test expects it to move to pausePose while paused
	/// and then return.
	/// </summary>
	static readonly Vector3 playPose = new Vector3(1f, 2f, 3f), pausePose = new Vector3(0f, 10f, 0f);
	/// <summary>
	/// These statics are reassigned each time Level runs. After a restart they point at the rebuilt
	/// scene's objects, and the old SceneSetup compares as destroyed.
	/// </summary>
	static SceneSetup setup;
	static GameObject standard, rift, pauseMenu, won, hud;
	static InteractiveCloth cloth;

	// A level as its scene holds it: the camera base with the standard camera and the headset rig.
	internal static void Level(bool fastForward)
	{
		Transform cameraBase = new GameObject("CameraBase").transform;
		cameraBase.position = playPose;
		(standard = new GameObject("StandardCamera", typeof(Camera))).tag = "MainCamera";
		rift = new GameObject("OVRCameraController", typeof(OVRCameraController));
		// Both camera objects sit under the same base; the level is expected to keep the standard
		// one active and the headset rig inactive.
		standard.transform.parent = rift.transform.parent = cameraBase;
		(pauseMenu = new GameObject("PauseMenu")).SetActive(false);
		(won = new GameObject("Won")).SetActive(false);
		hud = new GameObject("HUD");
		setup = new GameObject("SceneSetup").AddComponent<SceneSetup>();
		setup.cameraBase = cameraBase;
		setup.standardCameraObject = new[] { standard };
		setup.oculusCameraObject = new[] { rift };
		setup.gravity = Vector3.down;
		setup.allowFastForward = fastForward;
		(setup.pausePosition = new GameObject("PausePosition").transform).position = pausePose;
		setup.showWhenPaused = new[] { pauseMenu };
		setup.showWhenWon = new[] { won };
		// One array serves both the won and the lost lists, so the HUD is hidden on either
		// outcome.
		setup.hideWhenWon = setup.hideWhenLost = new[] { hud };
		setup.showWhenLost = setup.hideWhenPaused = new GameObject[0];
		// The level's volume of 0.5 reaches AudioListener.volume, and leaving for the menu is
		// expected to restore it to 1.
		setup.gameObject.AddComponent<SceneVolume>().volume = 0.5f;
		// cloth is only non-null if adding ClothTimescale also brings an InteractiveCloth to the
		// object. The pause test reads it to see cloth stop while paused.
		cloth = new GameObject("Flag").AddComponent<ClothTimescale>().GetComponent<InteractiveCloth>();
	}

	static void StartLevel(bool fastForward = false)
	{
		Play.Fresh();
		// Both flags are set to true beforehand, so the first test can prove that loading the
		// level clears them.
		SceneSetup.paused = SceneSetup.levelFinished = true;
		GameManager.loadedLevelName = "Targets";
		Menu.showingOptions = false;
		Host.RegisterScene("Targets", () => Level(fastForward));
		Host.RegisterScene("Menu", () => { });
		Host.Start();
		// One frame lets the registered level build and its start code run before any assertion.
		Host.Frame();
	}


	[Fact]
	public void LevelStartsFinishesRestartsAndLeavesForTheMenu()
	{
		StartLevel();
		Assert.False(SceneSetup.paused || SceneSetup.levelFinished || SceneSetup.gameplayStarted);
		Assert.True(Physics.gravity == Vector3.down && standard.activeSelf && !rift.activeSelf && AudioListener.volume == 0.5f);
		int started = 0;
		MessageManager.RegisterReceiver("GameplayStart", () => started++);
		setup.GameplayStart();
		Assert.True(SceneSetup.gameplayStarted && started == 1);
		setup.ButtonMenu(); // acts only in menus, pause or finish
		Host.Frame();
		// The menu button press above must not have changed the level.
		Assert.Equal("Targets", Application.loadedLevelName);
		MessageManager.SendMessage("WonLevel");
		Assert.True(SceneSetup.levelFinished && won.activeSelf && !hud.activeSelf);
		SceneSetup first = setup;
		// Backspace after a win restarts the level, which destroys the first SceneSetup, builds a
		// new one and shows the HUD again.
		Play.Press(KeyCode.Backspace);
		Assert.True(!first && setup && hud.activeSelf && !SceneSetup.levelFinished);
		MessageManager.SendMessage("LostLevel");
		setup.ButtonMenu();
		Host.Frame();
		Assert.True(Application.loadedLevelName == "Menu" && AudioListener.volume == 1f);
	}

	[Fact]
	public void PauseStopsScaledTimeAndMovesTheCameraAFrameLaterUntilResumed()
	{
		StartLevel();
		Play.Press(KeyCode.Escape);
		float time = Time.time;
		// Escape sets timeScale to 0, shows the pause menu and disables cloth in the same call.
		// The camera base still sits at the play pose on this frame.
		Assert.True(Time.timeScale == 0f && pauseMenu.activeSelf && !cloth.enabled);
		Assert.Equal(playPose, CameraManager.CameraBase.position);
		Host.Frames(5);
		// Scaled time stays frozen across the frames, and the base is at the pause pose one frame
		// later.
		Assert.True(Time.time == time && CameraManager.CameraBase.position == pausePose);
		Play.Press(KeyCode.Escape);
		// A second Escape unpauses and puts the camera back at the play pose at once.
		Assert.False(SceneSetup.paused || pauseMenu.activeSelf || !cloth.enabled);
		Assert.Equal(playPose, CameraManager.CameraBase.position);
	}

	[Fact]
	public void AFinishedLevelCannotBePausedButEnterGoesToTheMenu()
	{
		StartLevel();
		MessageManager.SendMessage("WonLevel");
		Play.Press(KeyCode.Escape);
		// Once the level is finished, Escape must neither pause nor change the time scale.
		Assert.True(!SceneSetup.paused && Time.timeScale == 1f);
		Play.Press(KeyCode.Return);
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void FastForwardFollowsStickAndKeyButIsOffWhilePaused()
	{
		StartLevel(true);
		Input.SetAxis("Joy-Horizontal1", 0.5f);
		Host.Frames(2);
		// Half stick gives a time scale of 2.5.
		Assert.Equal(2.5f, Time.timeScale);
		Input.SetKey(KeyCode.RightArrow, true);
		Play.Press(KeyCode.Escape);
		Host.Frame();
		// The held key would speed time up, but pausing wins and the scale is 0.
		Assert.Equal(0f, Time.timeScale);
		Play.Press(KeyCode.Escape);
		// On resume, the still-held key gives a time scale of 5.
		Assert.Equal(5f, Time.timeScale);
	}

	[Fact]
	public void QueuedLinesAreDrawnOnceAfterRenderAndACircleIsNumEdgesLines()
	{
		Play.Fresh();
		Host.Build(() => new GameObject("Camera", typeof(Camera)).AddComponent<DrawLines>().lineMaterial = new Material(new Shader("Lines")));
		GLRendering.DrawLine(Vector3.zero, Vector3.up, Color.red);
		DebugDraw.GizmosCircle(Vector3.one, 2f, Vector3.up, Vector3.right, 8, Color.cyan);
		Host.Frame();
		Vector3[] v = Host.Draws.Where(d => d.kind == "GL.Vertex").Select(d => (Vector3)d.args[0]).ToArray();
		// One line is 2 vertices and the 8-edge circle is 2 per edge, so 2 + 16 = 18.
		Assert.Equal(2 + 2 * 8, v.Length);
		// All circle vertices lie at radius 2 from the centre, to four decimals.
		Assert.All(v.Skip(2), p => Assert.Equal(2f, Vector3.Distance(p, Vector3.one), 4));
		// The circle's first vertex equals its last, so the loop closes.
		Assert.Equal(v[2], v[v.Length - 1]);
		Host.Frame();
		// The queue is cleared after drawing, so the next frame draws nothing.
		Assert.DoesNotContain(Host.Draws, d => d.kind == "GL.Vertex");
	}

	[Theory] // the two segments' ends, x y z each
	[InlineData("-1 0 0 1 0 0 0 -1 0 0 1 0", 0f)] // crossing
	[InlineData("0 0 0 2 0 0 1 1 0 3 1 0", 1f)] // parallel, overlapping
	[InlineData("0 0 0 1 0 0 3 1 0 4 1 0", 2.236068f)] // parallel, end to end
	[InlineData("-1 0 0 1 0 0 0 -1 1 0 1 1", 1f)] // skew
	[InlineData("0 0 0 2 0 0 1 1 0 1 1 0", 1f)] // second of zero length
	[InlineData("1 1 0 1 1 0 0 0 0 2 0 0", 1f)] // first of zero length
	public void SegmentDistance(string ends, float distance)
	{
		// float.Parse uses the current culture; every value here is a whole number or negative
		// whole number, so no decimal separator is involved.
		float[] f = ends.Split(' ').Select(float.Parse).ToArray();
		// V(i) takes three numbers from index i. Indices 0 and 3 are the first segment's ends, and
		// 6 and 9 are the second's.
		Vector3 V(int i) { return new Vector3(f[i], f[i + 1], f[i + 2]); }
		Assert.Equal(distance, SegmentIntersection.SegmentSegmentDistance(V(0), V(3), V(6), V(9)), 4);
	}
}
