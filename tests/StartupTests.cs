// Start-up through GameManager, SettingsManager, BootstrapLoader and DontDestroyObject as the start joins them.
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

public class StartupTests
{
	[Fact]
	public void NoSavedSizeRunsTheLargestModeFullScreenAndSavesIt()
	{
		// With no saved prefs, start-up is expected to reach Menu, create the broadcast
		// controller, run 1920x1080 full screen and save ResWidth without writing Windowed.
		Play.Start();
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.NotNull(Object.FindObjectOfType(typeof(Twitch.Broadcast.UnityBroadcastController)));
		Assert.Equal((1920, 1080, true), (Screen.width, Screen.height, Screen.fullScreen));
		Assert.Equal(1920, PlayerPrefs.GetInt("ResWidth"));
		Assert.False(PlayerPrefs.HasKey("Windowed"));
	}

	[Fact]
	public void SavedSizeWithWindowedOneRunsInAWindowCutBy20()
	{
		Play.Fresh();
		PlayerPrefs.SetInt("ResWidth", 1920);
		PlayerPrefs.SetInt("ResHeight", 1080);
		PlayerPrefs.SetInt("Windowed", 1);
		Scenes.Register();
		Host.Start();
		// Windowed mode takes 20 off the saved height: 1080 becomes 1060.
		Assert.Equal((1920, 1060, false), (Screen.width, Screen.height, Screen.fullScreen));
	}

	[Fact]
	public void FirstRunWithSavedSizeStoresWindowedAndKeepsTheHeight()
	{
		Play.Fresh();
		PlayerPrefs.SetInt("ResWidth", 1920);
		PlayerPrefs.SetInt("ResHeight", 1080);
		Scenes.Register();
		Host.Start();
		Assert.Equal((1920, 1080, true), (Screen.width, Screen.height, Screen.fullScreen));
		// With a saved size but no Windowed key, the game stays full screen and writes Windowed as
		// 0.
		Assert.Equal(0, PlayerPrefs.GetInt("Windowed"));
	}

	[Fact]
	public void CursorIsFreeInTheMenuAndLockedWithAGamepad()
	{
		Play.Start();
		Assert.False(Screen.lockCursor);
		// Switching to gamepad is expected to lock the cursor by the next frame.
		ControlManager.controlMode = ControlManager.ControlMode.GamePad;
		Host.Frame();
		Assert.True(Screen.lockCursor);
	}

	[Fact]
	public void TheStartWithRiftReportsTheHeadsetModeAt1280x800()
	{
		string start = Path.Combine(Path.GetDirectoryName(typeof(StartupTests).Assembly.Location), "Start.dll");
		// Runs Start.dll in its own dotnet process for 5 frames with the OculusRift argument. All
		// output is read before waiting for exit, so the assertions see the whole log.
		ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + start + "\" --frames 5 OculusRift") { RedirectStandardOutput = true };
		using (Process p = Process.Start(info))
		{
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			Assert.Contains("Loaded level: Menu", output);
			Assert.Contains("Screen: 1280x800 full screen", output);
			Assert.Contains("Camera mode: Oculus", output);
			Assert.Contains("Camera object OVRCameraController: on", output);
			Assert.Contains("Camera object StandardCamera: off", output);
		}
	}
}
