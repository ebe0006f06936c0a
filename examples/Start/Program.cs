// The start: plays the engine's part for the game's scripts on the stand-in engine. It registers the
// scenes, loads the start scene, runs frames in real time until the game quits or the frame count
// given after --frames (default 600) is reached, and prints where the game ended up (the camera objects
// on and off, and the menu's news line).
using System;
using System.Linq;
using System.Threading;
using UnityEngine;

static class Program
{
	static void Main(string[] args)
	{
		int frames = 600;
		int at = Array.IndexOf(args, "--frames");
		if (at >= 0 && at + 1 < args.Length) frames = int.Parse(args[at + 1]);

		Scenes.Register();
		Host.Start();
		for (int i = 0; i < frames && !Host.QuitRequested; i++)
		{
			Host.Frame(1f / 60f);
			Thread.Sleep(16);
		}
		Host.Quit();

		Console.WriteLine("Loaded level: " + Application.loadedLevelName);
		Console.WriteLine("Screen: " + Screen.width + "x" + Screen.height + (Screen.fullScreen ? " full screen" : " windowed"));
		Console.WriteLine("Camera mode: " + CameraManager.CurrentCameraMode);
		foreach (GameObject camera in CameraManager.StandardCamera.Concat(CameraManager.OculusCamera))
			if (camera) Console.WriteLine("Camera object " + camera.name + (camera.activeSelf ? ": on" : ": off"));
		Menu menu = (Menu)UnityEngine.Object.FindObjectOfType(typeof(Menu));
		if (menu) Console.WriteLine("News line: " + menu.netTextLabel.text.Replace("\n", "\\n"));
	}
}
