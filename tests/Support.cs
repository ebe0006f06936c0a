// Test helpers: a fresh stand-in player and game statics for each test (tests share one process).
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	/// <summary>A fresh player: no objects, scenes, prefs or input, and the game's statics at their start values.</summary>
	public static void Fresh()
	{
		Host.Reset();
		Host.ThrowExceptions = true;
		// Without the web services replacement (WebTests) the game's fixed hosts are not called:
		// its requests go to a closed port on this machine.
		if (string.IsNullOrEmpty(System.Environment.GetEnvironmentVariable("http_proxy")))
			System.Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:9");
		MessageManager.callbacks.Clear();
		ControlManager.controlMode = ControlManager.ControlMode.PC;
		CameraManager.CurrentCameraMode = CameraManager.CameraMode.Standard;
	}

	/// <summary>Presses a key for one frame and lets go of it for the next, where its KeyUp holds.</summary>
	public static void Press(KeyCode key)
	{
		Input.SetKey(key, true);
		Host.Frame();
		Input.SetKey(key, false);
		Host.Frame();
	}

	/// <summary>Starts the start example's scenes the way the start does.</summary>
	public static void Start(int frames = 2)
	{
		Fresh();
		Scenes.Register();
		Host.Start();
		Host.Frames(frames);
	}
}
