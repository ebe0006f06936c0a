// The start's menu scene with its NGUI widgets, and the rules they rest on.
using System.Linq;
using UnityEngine;
using Xunit;
using Pad = ControlManager.ControlMode;

public class MenuTests
{
	static Menu StartMenu(Pad mode = Pad.PC)
	{
		// Volume 1 and an unused gamepad are set before the start, so saved state from other tests
		// does not leak into the menu.
		MusicManager.MusicVolume = 1f;
		ControlManager.HasUsedGamepad = false;
		Play.Start();
		// The mode is set after the start, so it replaces whatever the startup chose.
		ControlManager.controlMode = mode;
		return (Menu)Object.FindObjectOfType(typeof(Menu));
	}

	static void Stick(float x, float y, int frames = 1)
	{
		Input.SetAxis("Joy-Horizontal1", x);
		Input.SetAxis("Joy-Vertical1", y);
		Host.Frames(frames);
	}


	static UIPopupList Popup(Menu menu) { return menu.resolutionPopup; }

	[Fact]
	public void MenuShowsSavedSettingsAndEachChangeIsSavedAndApplied()
	{
		Play.Fresh();
		MusicManager.MusicVolume = 1f;
		// SSAO is saved on, and light shafts and control help are saved off. AA and windowed mode
		// have no saved value, so the menu shows their defaults.
		PlayerPrefs.SetInt("SSAO", 1);
		PlayerPrefs.SetInt("LShafts", 0);
		PlayerPrefs.SetInt("ConHelp", 0);
		PlayerPrefs.SetFloat("MVol", 0.25f);
		Scenes.Register();
		Host.Start();
		Host.Frames(3);
		Menu menu = (Menu)Object.FindObjectOfType(typeof(Menu));
		// Windowed off, SSAO on, light shafts off, AA on, control help off, and the slider at the
		// saved 0.25.
		Assert.Equal((false, true, false, true, false, 0.25f), (menu.windowCheckbox.isChecked, menu.ssaoCheckbox.isChecked,
			menu.lightShaftCheckbox.isChecked, menu.aaCheckbox.isChecked, menu.controlsHelpCheckbox.isChecked, menu.musicVolumeSlider.sliderValue));
		AudioSource music = MusicManager.musicManager.musicSource;
		Assert.Equal(0.25f, music.volume);
		Assert.False(SceneSetup.showControls);

		SepiaToneEffect effect = null;
		Host.Build(() =>
		{
			GameObject camera = new GameObject("Effects");
			effect = camera.AddComponent<SepiaToneEffect>();
			// The component ties the effect's enabled state to the saved "SSAO" setting.
			SettingDrivenComponent driven = camera.AddComponent<SettingDrivenComponent>();
			driven.behaviour = effect;
			driven.settingString = "SSAO";
		});
		Assert.True(effect.enabled);
		// Clicking the checkbox saves 0 and turns the driven effect off immediately.
		menu.ssaoCheckbox.SendMessage("OnClick");
		Assert.Equal(0, PlayerPrefs.GetInt("SSAO"));
		Assert.False(effect.enabled);
		// The settings manager saves its values as strings.
		SettingsManager.SetValue(SettingsManager.Setting_SSAO, true);
		// SettingChanged is called after SetValue, and the driven effect must switch back on from
		// it.
		SettingsManager.SettingChanged();
		Assert.True(effect.enabled);
		menu.controlsHelpCheckbox.SendMessage("OnClick");
		Assert.True(SceneSetup.showControls);
		menu.windowCheckbox.SendMessage("OnClick");
		// Unchecking the window box leaves full screen and saves 1 under "Windowed".
		Assert.Equal((false, 1), (Screen.fullScreen, PlayerPrefs.GetInt("Windowed")));
		menu.musicVolumeSlider.sliderValue = 0.5f;
		// The slider's new value reaches the music source and the saved "MVol" after one frame.
		Host.Frame();
		Assert.Equal((0.5f, 0.5f), (music.volume, PlayerPrefs.GetFloat("MVol")));
		MusicManager.MusicOn = false;
		// Turning music off mutes the source rather than changing its volume.
		Assert.True(music.mute);
	}

	[Fact]
	public void MenuButtonsSendTheirMethodsToTheMenu()
	{
		Menu menu = StartMenu();
		Host.RegisterScene("Targets", () => { });
		menu.optionsButton.SendMessage("OnClick");
		Assert.True(Menu.showingOptions);
		menu.optionsBackButton.SendMessage("OnClick");
		Assert.False(Menu.showingOptions);
		// The click is expected to open this exact URL through the host.
		menu.steamButton.SendMessage("OnClick");
		Assert.Contains("http://studio.example/greenlight", Host.OpenedURLs);
		CameraManager.CurrentCameraMode = CameraManager.CameraMode.Oculus;
		// From the headset mode, the button switches the camera mode back to Standard.
		menu.riftButton.SendMessage("OnClick");
		Assert.Equal(CameraManager.CameraMode.Standard, CameraManager.CurrentCameraMode);
		menu.transform.parent.FindChild("Multiplayer").gameObject.SendMessage("OnClick");
		// The Multiplayer child starts a hosted server.
		Assert.True(TNet.TNServerInstance.isActive);
		menu.quitButton.SendMessage("OnClick");
		Assert.True(Host.QuitRequested);
		// Quitting both requests quit and stops the hosted server.
		Assert.False(TNet.TNServerInstance.isActive);
		menu.targetsButton.SendMessage("OnClick");
		Host.Frame();
		Assert.Equal("Targets", Application.loadedLevelName);
		// Every level in DumbLevels is registered, because DumbStart may load any one of them. The
		// test only checks membership.
		foreach (string level in ProbablyArcheryDefinitions.DumbLevels) Host.RegisterScene(level, () => { });
		Application.LoadLevel("Menu");
		Host.Frame();
		((Menu)Object.FindObjectOfType(typeof(Menu))).transform.parent.FindChild("DumbStart").gameObject.SendMessage("OnClick");
		Host.Frame();
		Assert.Contains(Application.loadedLevelName, ProbablyArcheryDefinitions.DumbLevels);
	}

	[Fact]
	public void StickPushWithAReleasedLoadsThatSectorsLevel()
	{
		Menu menu = StartMenu();
		Host.RegisterScene("Rambo", () => { });
		Input.SetKey(KeyCode.Joystick1Button0, true);
		// Holding A while pushing down-right switches the mode to gamepad. It selects the Rambo
		// button and parents the A marker under it.
		Stick(0.7f, -0.7f, 2);
		Assert.Equal(Pad.GamePad, ControlManager.controlMode);
		Assert.Same(menu.ramboButton.transform, menu.aButton.transform.parent);
		Assert.True(menu.aButton.activeSelf);
		Input.SetKey(KeyCode.Joystick1Button0, false);
		// The level loads only when A is released.
		Host.Frame();
		Assert.Equal("Rambo", Application.loadedLevelName);
	}

	[Theory]
	[InlineData(0f, 1f, "Targets")]
	[InlineData(0.7f, 0.7f, "WTell")]
	[InlineData(1f, 0f, "ChargingGuy")]
	[InlineData(0.7f, -0.7f, "Rambo")]
	[InlineData(0f, -1f, "Horde")]
	[InlineData(-0.7f, -0.7f, "Moon")]
	[InlineData(-1f, 0f, "Hangman")]
	[InlineData(-0.7f, 0.7f, "Space")]
	[InlineData(0.25f, 0.25f, null)]
	public void StickSectorsSelectTheLevelButtonsAndTheDeadZoneNone(float x, float y, string selected)
	{
		Menu menu = StartMenu(Pad.GamePad);
		// Pushing up first proves that the dead-zone row clears an earlier selection rather than
		// keeping it.
		Stick(0f, 1f);
		Stick(x, y);
		Assert.Equal(selected, UICamera.selectedObject ? UICamera.selectedObject.name : null);
		Assert.Equal(selected != null, menu.aButton.activeSelf);
		if (selected != null) Assert.Same(UICamera.selectedObject.transform, menu.aButton.transform.parent);
	}

	[Fact]
	public void OptionRowsWrapBothWaysAndRowFiveNudgesTheSlider()
	{
		Menu menu = StartMenu(Pad.GamePad);
		Play.Press(KeyCode.Joystick1Button2);
		Assert.True(Menu.showingOptions);
		// Opening the options with the X button selects the resolution popup first.
		Assert.Same(Popup(menu).gameObject, UICamera.selectedObject);
		// Pushing up from the first row wraps to the last row, the music slider.
		Stick(0f, 1f, 3);
		Assert.Same(menu.musicVolumeSlider.gameObject, UICamera.selectedObject);
		Stick(-1f, 0f, 3);
		// Three frames held left drop the slider from 1 to 0.97, and the music volume follows it.
		Assert.Equal(0.97f, menu.musicVolumeSlider.sliderValue, 3);
		Assert.Equal(0.97f, MusicManager.MusicVolume, 3);
		Stick(0f, 0f);
		// After a release, pushing down from the last row wraps back to the popup.
		Stick(0f, -1f, 3);
		Assert.Same(Popup(menu).gameObject, UICamera.selectedObject);
	}

	[Fact]
	public void GamepadOpensThePopupWithAMovesItWithTheStickAndCommitsWithB()
	{
		Menu menu = StartMenu(Pad.GamePad);
		Play.Press(KeyCode.Joystick1Button2);
		// A opens the popup and shows its back sprite.
		Play.Press(KeyCode.Joystick1Button0);
		Assert.True(Popup(menu).isOpen);
		Assert.True(menu.popupBackSprite.activeSelf);
		Stick(0f, -1f);
		Stick(0f, 0f);
		// Moving the highlight changes nothing on screen until the pick is committed.
		Assert.Equal((1920, 1080), (Screen.width, Screen.height));
		// B closes the popup and applies and saves the highlighted 1024 by 768 mode in full
		// screen.
		Play.Press(KeyCode.Joystick1Button1);
		Assert.False(Popup(menu).isOpen);
		Assert.False(menu.popupBackSprite.activeSelf);
		Assert.Equal((1024, 768, true), (Screen.width, Screen.height, Screen.fullScreen));
		Assert.Equal((1024, 768), (PlayerPrefs.GetInt("ResWidth"), PlayerPrefs.GetInt("ResHeight")));
	}

	[Theory]
	[InlineData(Pad.PC)]
	[InlineData(Pad.GamePad)]
	public void PopupListsTheModesAndAppliesAPickByMouseOrOnResHitByGamepad(Pad mode)
	{
		Menu menu = StartMenu(mode);
		// The popup lists six modes and shows the current 1920x1080.
		Assert.Equal(new[] { "640x480", "800x600", "1024x768", "1280x720", "1280x800", "1920x1080" }, Popup(menu).items);
		Assert.Equal("1920x1080", Popup(menu).textLabel.text);
		Popup(menu).selection = "1280x720";
		// A mouse user's pick applies at once; in gamepad mode it waits for the "ResHit" message.
		Assert.Equal(mode == Pad.PC ? 1280 : 1920, Screen.width);
		MessageManager.SendMessage("ResHit");
		Assert.Equal((1280, 720, true), (Screen.width, Screen.height, Screen.fullScreen));
		Assert.Equal(720, PlayerPrefs.GetInt("ResHeight"));
	}

	[Theory]
	[InlineData("")]
	[InlineData("wide")]
	[InlineData("widexhigh")]
	[InlineData("1280x")]
	public void ResolutionTextWithoutANumberIsIgnored(string text)
	{
		Menu menu = StartMenu();
		// Clearing the prefs first means any key found afterwards was written by this selection.
		PlayerPrefs.DeleteAll();
		// Each text lacks a width, a height or both, so the resolution stays 1920 by 1080 and
		// nothing is saved.
		Popup(menu).selection = text;
		Assert.Equal((1920, 1080), (Screen.width, Screen.height));
		Assert.False(PlayerPrefs.HasKey("ResWidth"));
	}

	[Fact]
	public void ControlModeFollowsTheLastDeviceAndTheHudFollowsTheMode()
	{
		Menu menu = StartMenu();
		UIWidget pcHints = menu.transform.parent.FindChild("PC Hints").GetComponent<UIWidget>();
		UIWidget padHints = menu.transform.parent.FindChild("Gamepad Hints").GetComponent<UIWidget>();
		// The joystick curve maps −1, 0 and 1 to themselves.
		Assert.Equal(new[] { -1f, 0f, 1f }, new[] { -1f, 0f, 1f }.Select(ControlManager.joystickCurve.Evaluate));
		GameObject label = null, marker = null;
		UISprite sprite = null;
		WidgetsForControlType forType = null;
		Host.Build(() =>
		{
			// The label is found by its name under a parent called "Anchor-Left" and starts
			// hidden.
			label = new GameObject("Label-Wrist");
			label.transform.parent = new GameObject("Anchor-Left").transform;
			label.AddComponent<GamepadLabel>();
			sprite = new GameObject("Controls").AddComponent<SetSpriteOnShift>().GetComponent<UISprite>();
			marker = new GameObject("Cursor", typeof(MeshRenderer));
			marker.AddComponent<FollowCursor>().cameraLeft = Camera.main;
			forType = marker.AddComponent<WidgetsForControlType>();
			forType.pcControlWidgets = new[] { marker.AddComponent<UIWidget>() };
			forType.gamepadControlWidgets = new[] { sprite };
		});
		Assert.Same(label, Menu.LeftWristLabel);
		Assert.False(label.activeSelf);
		Input.mousePosition = new Vector3(1000f, 500f, 0f);
		Input.SetKey(KeyCode.LeftShift, true);
		// With the mouse and Shift held, the mode is PC and the sprite takes its "-2" variant.
		Host.Frame();
		Assert.Equal("ControlInfo_Right_PC-2", sprite.spriteName);
		Assert.True(marker.renderer.enabled);
		// The marker is expected at half the mouse's screen x (1000 becomes 500) and the same y,
		// 0.1 beyond the near plane.
		Vector3 expected = Camera.main.ScreenToWorldPoint(new Vector3(500f, 500f, Camera.main.nearClipPlane + 0.1f));
		Assert.True((marker.transform.position - expected).magnitude < 0.001f);
		Assert.Equal((true, false, true, false), (pcHints.enabled, padHints.enabled, forType.pcControlWidgets[0].enabled, sprite.enabled));

		// One stick frame switches to gamepad, swaps every hint set and hides the mouse marker.
		Stick(0f, 1f);
		Assert.Equal(Pad.GamePad, ControlManager.controlMode);
		Assert.True(ControlManager.HasUsedGamepad);
		Assert.Equal((false, true, false, true), (pcHints.enabled, padHints.enabled, forType.pcControlWidgets[0].enabled, sprite.enabled));
		Assert.False(marker.renderer.enabled);
		label.SetActive(true);
		// A shown wrist label stays up for 30 frames and is hidden again by 70.
		Host.Frames(30);
		Assert.True(label.activeSelf);
		Host.Frames(40);
		Assert.False(label.activeSelf);
		Stick(0f, 0f);
		Input.SetKey(KeyCode.LeftShift, false);
		// With the stick and Shift released, mouse movement returns the mode to PC and the plain
		// sprite.
		Input.SetAxis("Mouse X", 0.5f);
		Host.Frame();
		Assert.Equal(Pad.PC, ControlManager.controlMode);
		Assert.Equal("ControlInfo_Right_PC", sprite.spriteName);
		Assert.True(pcHints.enabled);
	}

	[Theory]
	[InlineData(false, false, false, Pad.PC, "introPC")]
	[InlineData(false, false, false, Pad.GamePad, "introPad")]
	[InlineData(true, false, false, Pad.PC, "gamePC controlsPC")]
	[InlineData(true, false, false, Pad.GamePad, "gamePad controlsPad")]
	[InlineData(true, true, false, Pad.PC, "pausePC controlsPC")]
	[InlineData(true, true, false, Pad.GamePad, "pausePad controlsPad")]
	[InlineData(true, false, true, Pad.PC, "finishedPC")]
	[InlineData(true, false, true, Pad.GamePad, "finishedPad")]
	public void HudShowsOnlyTheWidgetsOfTheScreenAndMode(bool started, bool paused, bool finished, Pad mode, string shown)
	{
		Play.Fresh();
		ControlSpecificWidgets hud = null;
		Host.Build(() =>
		{
			hud = new GameObject("HUD").AddComponent<ControlSpecificWidgets>();
			UIWidget[] W(string name) { return new[] { new GameObject(name).AddComponent<UIWidget>() }; }
			hud.introScreenPCWidgets = W("introPC"); hud.introScreenGamepadWidgets = W("introPad");
			hud.gamePCWidgets = W("gamePC"); hud.gameGamepadWidgets = W("gamePad");
			hud.pauseScreenPCWidgets = W("pausePC"); hud.pauseScreenGamepadWidgets = W("pausePad");
			hud.levelFinishedPcWidgets = W("finishedPC"); hud.levelFinishedGamepadWidgets = W("finishedPad");
			hud.pcControlWidgets = W("controlsPC"); hud.gamepadControlWidgets = W("controlsPad");
		});
		(SceneSetup.gameplayStarted, SceneSetup.paused, SceneSetup.levelFinished, SceneSetup.showControls) = (started, paused, finished, true);
		ControlManager.controlMode = mode;
		MessageManager.SendMessage("SetHUD");
		UIWidget[] all = (UIWidget[])Object.FindObjectsOfType(typeof(UIWidget));
		// Names are joined in the order FindObjectsOfType returns them, so each two-name row
		// expects the screen widget before the controls widget.
		Assert.Equal(shown, string.Join(" ", all.Where(w => w.enabled).Select(w => w.name)));
	}
}
