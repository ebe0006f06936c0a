// The camera manager, the headset rig and HUD, render targets and the broadcast copy.
using System.Globalization;
using System.Linq;
using Twitch.Broadcast;
using UnityEngine;
using Xunit;

public class CameraTests
{
	// The start's menu in a camera mode, as GameManager sets it from the command line.
	static void StartIn(CameraManager.CameraMode mode)
	{
		Play.Fresh();
		CameraManager.CurrentCameraMode = mode;
		Scenes.Register();
		Host.Start();
		Host.Frames(2);
	}

	static RiftSetup Hud(Transform rig, GameObject forRift, GameObject forScreen)
	{
		RiftSetup hud = new GameObject("RiftSetup").AddComponent<RiftSetup>();
		hud.guiCamera = new GameObject("GUI Camera", typeof(Camera), typeof(UICamera)).GetComponent<Camera>();
		hud.riftController = rig;
		hud.guiParent = new GameObject("HUD").transform;
		hud.enableForRift = new[] { forRift };
		hud.disableForRift = new[] { forScreen };
		return hud;
	}

	[Fact]
	public void InHeadsetModeTheHudSitsBeforeTheRigFacingItTheArcherCarriesTheCameraAndRResets()
	{
		StartIn(CameraManager.CameraMode.Oculus);
		Transform rig = CameraManager.RiftBase;
		// Turning the rig 90 degrees makes the HUD and bar checks depend on the rig's forward
		// rather than on world +z.
		rig.rotation = Quaternion.Euler(0f, 90f, 0f);
		RiftSetup hud = null;
		Transform bar = null;
		MeshFilter grid = null;
		Host.Build(() =>
		{
			hud = Hud(rig, new GameObject("Rift HUD"), new GameObject("Screen HUD"));
			bar = new GameObject("Bar", typeof(HUDLookAtForRift)).transform;
			bar.position = rig.position + new Vector3(0f, 1f, 2f);
			grid = new GameObject("Distortion", typeof(MeshFilter), typeof(TestRiftDistortionMesh)).GetComponent<MeshFilter>();
		});
		// Ten frames of 0.125 s each let the HUD settle. With a Rift present the GUI camera is
		// off, and the HUD is expected 0.85 in front of the rig.
		Host.Frames(10, 0.125f);
		Assert.False(hud.guiCamera.enabled);
		Assert.True(Vector3.Distance(rig.position + rig.forward * 0.85f, hud.guiParent.position) < 1e-4f);
		// The bar looks along the line from the rig to itself, so its forward faces away from the
		// rig.
		Assert.True(Vector3.Angle(bar.position - rig.position, bar.forward) < 0.01f);
		// The distortion mesh is a 101 by 101 vertex grid.
		Assert.Equal(101 * 101, grid.sharedMesh.vertexCount);

		OVRCameraController headset = rig.GetComponent<OVRCameraController>();
		headset.orientation = Quaternion.Euler(0f, 30f, 0f);
		// R resets the headset's orientation to identity.
		Play.Press(KeyCode.R);
		Assert.True(headset.orientation == Quaternion.identity);

		Transform eye = null;
		Host.Build(() =>
		{
			eye = new GameObject("Eye").transform;
			eye.position = new Vector3(3f, 1.6f, -2f);
			new GameObject("Archer").AddComponent<Archer>().eyeCameraTransform = eye;
		});
		// Once an archer exists, the camera base is parented to his eye transform and placed at
		// it.
		Assert.Same(eye, CameraManager.CameraBase.parent);
		Assert.True(CameraManager.CameraBase.position == eye.position);
	}

	[Theory]
	[InlineData(CameraManager.CameraMode.Standard)]
	[InlineData(CameraManager.CameraMode.Oculus)]
	public void TheStartsMenuTurnsOnOnlyTheCurrentModesCameraObjects(CameraManager.CameraMode mode)
	{
		StartIn(mode);
		bool rift = mode == CameraManager.CameraMode.Oculus;
		Assert.Equal(rift, Object.FindObjectOfType(typeof(OVRCameraController)) != null);
		Assert.Equal(!rift, Camera.main != null);
		((Menu)Object.FindObjectOfType(typeof(Menu))).riftButton.SendMessage("OnClick");
		Assert.True(Camera.main != null && Object.FindObjectOfType(typeof(OVRCameraController)) == null);
	}

	[Theory]
	[InlineData(600f, 450f)]
	[InlineData(0f, 600f)]
	public void TheHeadsetViewPushesAPointOutFromTheLensCentreAndItsInverseGivesItBack(float x, float y)
	{
		Play.Fresh();
		Screen.SetResolution(800, 600, false);
		GameObject cam = null;
		Host.Build(() => cam = new GameObject("Rift Camera", typeof(Camera), typeof(TestRiftCameraCast)));
		Input.mousePosition = new Vector3(x, y, 0f);
		cam.SendMessage("OnDrawGizmos");
		// The gizmo log line holds three "x,y" points separated by " -> ": the mouse in viewport
		// terms, the same point pushed through the lens, and the inverse applied to that.
		Vector2[] p = Host.Logs.Last().Split(" -> ").Select(s => s.Split(','))
			.Select(s => new Vector2(float.Parse(s[0], CultureInfo.InvariantCulture), float.Parse(s[1], CultureInfo.InvariantCulture))).ToArray();
		Vector2 centre = new Vector2(0.5f, 0.5f);
		// For example, (600, 450) on 800 by 600 is (0.75, 0.75). Its warped point must lie over 2%
		// further from (0.5, 0.5), and the inverse must return to within 1e-5.
		Assert.True(Vector2.Distance(p[0], new Vector2(x / 800f, y / 600f)) < 1e-6f);
		Assert.True(Vector2.Distance(p[1], centre) > Vector2.Distance(p[0], centre) * 1.02f);
		Assert.True(Vector2.Distance(p[2], p[0]) < 1e-5f);
	}

	[Fact]
	public void TheHudSwapWaitsThreeFramesEachWay()
	{
		Play.Fresh();
		GameObject forRift = null, forScreen = null;
		RiftSetup hud = null;
		Host.Build(() => hud = Hud(new GameObject("Rig").transform, forRift = new GameObject("Rift HUD"), forScreen = new GameObject("Screen HUD")));
		// Four frames first let the starting state settle before the mode flips.
		Host.Frames(4);
		foreach (bool rift in new[] { true, false })
		{
			CameraManager.CurrentCameraMode = rift ? CameraManager.CameraMode.Oculus : CameraManager.CameraMode.Standard;
			// After a mode change, the old HUD state still holds through three frames and swaps on
			// the fourth, in both directions.
			Host.Frames(3);
			Assert.Equal(rift, hud.guiCamera.enabled);
			Assert.Equal(rift, forScreen.activeSelf);
			Host.Frame();
			Assert.Equal(!rift, hud.guiCamera.enabled);
			Assert.Equal(rift, forRift.activeSelf);
			Assert.Equal(!rift, forScreen.activeSelf);
		}
	}

	[Fact]
	public void TheBroadcastCopiesTheScreenOnlyWhileBroadcastingAndTheScreenShowsAnEyeTextureTwiceItsSize()
	{
		Play.Fresh();
		Screen.SetResolution(800, 600, false);
		UnityBroadcastController twitch = null;
		CopyScreenToTwitchRT copy = null;
		Camera eye = null;
		RenderToRT other = null;
		Shader riftShader = new Shader("RiftSS");
		Host.Build(() =>
		{
			twitch = new GameObject("Twitch").AddComponent<UnityBroadcastController>();
			copy = new GameObject("Main Camera", typeof(Camera), typeof(CopyScreenToTwitchRT), typeof(BroadcastSetup)).GetComponent<CopyScreenToTwitchRT>();
			eye = new GameObject("Left Eye", typeof(Camera), typeof(RenderToRT)).GetComponent<Camera>();
			RenderRTToScreen screen = new GameObject("Screen Camera", typeof(Camera)).AddComponent<RenderRTToScreen>();
			screen.rtFromCamera = screen.rtFromCamera2 = eye;
			screen.riftSSShader = riftShader;
			other = new GameObject("Right Eye", typeof(Camera)).AddComponent<RenderToRT>();
			(other.useOtherCamerasRT, other.otherCamera) = (true, eye);
		});
		// The screen copy's texture is the one handed to the broadcast controller, sized to the
		// 800 by 600 screen. The eye camera's texture is twice that, 1600 by 1200.
		Assert.Same(copy.screenRT, twitch.SceneRenderTexture);
		Assert.Equal((800, 600), (copy.screenRT.width, copy.screenRT.height));
		Assert.Equal((1600, 1200), (eye.targetTexture.width, eye.targetTexture.height));

		bool[] copied = new bool[3];
		// The copy blit must appear only in the frame where broadcasting is on: off in frame 0,
		// started in frame 1, stopped in frame 2.
		for (int i = 0; i < 3; i++)
		{
			if (i == 1) twitch.StartBroadcasting();
			if (i == 2) twitch.StopBroadcasting();
			Host.Frame();
			copied[i] = Host.Draws.Any(d => d.kind == "Graphics.Blit" && ReferenceEquals(d.args[1], copy.screenRT));
		}
		Assert.Equal(new[] { false, true, false }, copied);
		// The only three-argument blit is the screen camera drawing the eye texture through a
		// material that also carries it as _Overlay.
		DrawCall shown = Host.Draws.Single(d => d.kind == "Graphics.Blit" && d.args.Length == 3);
		Assert.Same(eye.targetTexture, shown.args[0]);
		Assert.Same(eye.targetTexture, ((Material)shown.args[2]).GetTexture("_Overlay"));
		// An eye drawing into the other eye's texture leaves it alive when turned off.
		Assert.Same(eye.targetTexture, other.camera.targetTexture);
		other.enabled = false;
		Assert.True(eye.targetTexture);
	}
}
