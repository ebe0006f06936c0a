// The scenes the start loads, made with the game's own components as the engine's scene files would
// hold them (no scene files exist here): the start scene, the Twitch scene and the menu.
using TNet;
using UnityEngine;

public static class Scenes
{
	public static void Register()
	{
		Host.RegisterScene("StartScene", StartScene);
		Host.RegisterScene("Menu", MenuScene);
		Host.RegisterScene("Twitch", TwitchScene);
	}

	/// <summary>
	/// Creates a named object under parent when one is given; a null parent leaves it at the
	/// scene's top level.
	/// </summary>
	static GameObject Make(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		return go;
	}

	/// <summary>
	/// Creates a child object named name under parent and returns the T component added to it, so a
	/// widget and its object come from one call.
	/// </summary>
	static T Widget<T>(string name, Transform parent) where T : Component
	{
		return Make(name, parent).AddComponent<T>();
	}

	/// <summary>
	/// Wires a click: UIButtonMessage sends method by name to target, so the name must match a
	/// method on a component of target.
	/// </summary>
	static void Send(GameObject button, GameObject target, string method)
	{
		UIButtonMessage message = button.AddComponent<UIButtonMessage>();
		message.target = target;
		message.functionName = method;
	}

	/// <summary>
	/// Sets where a value widget's change message goes; UIValueWidget.Notify sends nothing while
	/// the receiver is missing or the name is empty.
	/// </summary>
	static void Receive(UIValueWidget widget, GameObject receiver, string method)
	{
		widget.eventReceiver = receiver;
		widget.functionName = method;
	}

	/// <summary>
	/// Puts the game's long-lived managers on one object kept by DontDestroyObject, with the LAN
	/// lobby client on a child of it, then adds a separate Bootstrap object.
	/// </summary>
	public static void StartScene()
	{
		GameObject game = Make("Game");
		game.AddComponent<DontDestroyObject>();
		game.AddComponent<GameManager>();
		// The music manager's source is the AudioSource added to the same object.
		game.AddComponent<MusicManager>().musicSource = game.AddComponent<AudioSource>();
		game.AddComponent<Music>();
		game.AddComponent<NetConnection>();
		game.AddComponent<ControlManager>();
		game.AddComponent<NetworkManager>();
		Make("LAN Lobby", game.transform).AddComponent<TNUdpLobbyClient>();
		game.AddComponent<ServerListManager>();
		game.AddComponent<ObjectManager>();
		game.AddComponent<GoogleAnalyticsHelper>();
		Make("Bootstrap").AddComponent<BootstrapLoader>();
	}

	/// <summary>
	/// One kept object carrying the broadcast controller.
	/// </summary>
	public static void TwitchScene()
	{
		GameObject twitch = Make("Twitch");
		twitch.AddComponent<DontDestroyObject>();
		twitch.AddComponent<Twitch.Broadcast.UnityBroadcastController>();
	}

	public static void MenuScene()
	{
		// Both camera rigs hang under one base, which SceneSetup receives as cameraBase; only the
		// standard camera is tagged MainCamera.
		GameObject cameraBase = Make("CameraBase");
		GameObject standard = Make("StandardCamera", cameraBase.transform);
		standard.tag = "MainCamera";
		standard.AddComponent<Camera>();
		GameObject rift = Make("OVRCameraController", cameraBase.transform);
		rift.AddComponent<OVRCameraController>();
		SceneSetup setup = Make("SceneSetup").AddComponent<SceneSetup>();
		setup.cameraBase = cameraBase.transform;
		setup.standardCameraObject = new[] { standard };
		setup.oculusCameraObject = new[] { rift };
		setup.inMenu = true;
		setup.startsImmediately = true;
		setup.pausePosition = Make("PausePosition").transform;
		// The show and hide lists each share one empty array, so the won, lost and paused states
		// switch no objects in this scene.
		setup.showWhenWon = setup.showWhenLost = setup.showWhenPaused = new GameObject[0];
		setup.hideWhenWon = setup.hideWhenLost = setup.hideWhenPaused = new GameObject[0];

		Transform ui = Make("UI Root").transform;
		Menu menu = Make("Menu", ui).AddComponent<Menu>();
		// GetRandomDumbLevel indexes this array at random, so it must not be empty when that is
		// called; its names match the level button names below.
		ProbablyArcheryDefinitions.DumbLevels = new[] { "Targets", "ChargingGuy", "Hangman", "Horde", "Space", "Rambo", "Moon", "WTell" };
		menu.isMainMenu = true;
		menu.windowCheckbox = Widget<UICheckbox>("Windowed", ui);
		menu.ssaoCheckbox = Widget<UICheckbox>("SSAO", ui);
		menu.lightShaftCheckbox = Widget<UICheckbox>("LightShafts", ui);
		menu.aaCheckbox = Widget<UICheckbox>("AA", ui);
		menu.controlsHelpCheckbox = Widget<UICheckbox>("ControlsHelp", ui);
		// One slider fills both music fields of the menu.
		menu.musicVolumeSlider = menu.musicSlider = Widget<UISlider>("Music", ui);
		UIPopupList popup = Widget<UIPopupList>("Resolution", ui);
		popup.textLabel = Widget<UILabel>("Resolution Label", popup.transform);
		menu.resolutionPopup = popup;
		// This ResolutionPopup object becomes the popup's receiver further down, where it is
		// looked up by the name given here, so the two names must match.
		Make("ResolutionPopup", ui).AddComponent<ResolutionPopup>().popuplist = popup;
		menu.popupBackSprite = Make("PopupBack", ui);
		menu.optionsHorizontal = new[] { popup.gameObject, menu.windowCheckbox.gameObject, menu.ssaoCheckbox.gameObject,
			menu.lightShaftCheckbox.gameObject, menu.controlsHelpCheckbox.gameObject, menu.musicVolumeSlider.gameObject };
		menu.netTextLabel = Widget<UILabel>("NetText", ui);
		menu.targetsButton = Make("Targets", ui);
		menu.wtellButton = Make("WTell", ui);
		menu.BerserkerButton = Make("ChargingGuy", ui);
		menu.ramboButton = Make("Rambo", ui);
		menu.hordeButton = Make("Horde", ui);
		menu.moonButton = Make("Moon", ui);
		menu.hangmanButton = Make("Hangman", ui);
		menu.spaceButton = Make("Space", ui);
		menu.optionsButton = Make("Options", ui);
		menu.optionsBackButton = Make("Back", ui);
		menu.quitButton = Make("Exit", ui);
		menu.steamButton = Make("Greenlight", ui);
		menu.aButton = Make("A Prompt", menu.targetsButton.transform);
		menu.riftButton = Make("DisableRift", ui);
		// Each of these buttons sends its own object name as the method name, so these names
		// double as Menu method names; Multiplayer and DumbStart exist only as buttons with no
		// Menu field.
		foreach (GameObject button in new[] { menu.targetsButton, menu.wtellButton, menu.BerserkerButton, menu.ramboButton, menu.hordeButton,
			menu.moonButton, menu.hangmanButton, menu.spaceButton, menu.quitButton, menu.steamButton, menu.riftButton, Make("Multiplayer", ui), Make("DumbStart", ui) })
			Send(button, menu.gameObject, button.name);
		Send(menu.optionsButton, menu.gameObject, "OptionButton");
		Send(menu.optionsBackButton, menu.gameObject, "OptionBackButton");
		// The news label is clickable as well, through a UIButtonMessage added to its object.
		Send(menu.netTextLabel.gameObject, menu.gameObject, "NetTextButton");
		Receive(menu.windowCheckbox, menu.gameObject, "OnWindowedChange");
		Receive(menu.ssaoCheckbox, menu.gameObject, "OnSSAOChange");
		Receive(menu.lightShaftCheckbox, menu.gameObject, "OnLightShaftsChange");
		Receive(menu.aaCheckbox, menu.gameObject, "OnAAChange");
		Receive(menu.controlsHelpCheckbox, menu.gameObject, "OnControlsHelpChange");
		Receive(menu.musicVolumeSlider, menu.gameObject, "OnMusicVolumeChange");
		// FindChild finds the ResolutionPopup object under ui by name; if that object were
		// renamed, the lookup would give null and reading gameObject would throw.
		Receive(popup, ui.FindChild("ResolutionPopup").gameObject, "OnResolutionSelectionChange");

		ControlSpecificWidgets hud = Make("HUD", ui).AddComponent<ControlSpecificWidgets>();
		// All five PC lists share one array holding one widget, and the gamepad lists likewise
		// share one, so every screen state shows the same hint widget.
		hud.introScreenPCWidgets = hud.gamePCWidgets = hud.pauseScreenPCWidgets = hud.levelFinishedPcWidgets = hud.pcControlWidgets = new[] { Widget<UIWidget>("PC Hints", ui) };
		hud.introScreenGamepadWidgets = hud.gameGamepadWidgets = hud.pauseScreenGamepadWidgets = hud.levelFinishedGamepadWidgets = hud.gamepadControlWidgets = new[] { Widget<UIWidget>("Gamepad Hints", ui) };
	}
}
