// Hosting and joining from the menu, battle and siege matches, archer network
// sync and the channel join replay, through the game's classes on the TNet stand-in.
using System.IO;
using System.Linq;
using TNet;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class MultiplayerTests
{
	// The start's menu with the match scene registered, after Multiplayer is pressed.
	static void HostFromMenu()
	{
		Play.Start();
		// Play.Start does not stop at the menu, so frames run until the menu level has loaded.
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "Menu"));
		Host.RegisterScene("Multiplayer-MOBA", () => { });
		((Menu)Object.FindObjectOfType(typeof(Menu))).transform.parent.FindChild("Multiplayer").gameObject.SendMessage("OnClick");
		Host.Frame();
	}

	[Fact]
	public void MultiplayerHostsAndPickingTheListedLanServerConnectsJoinsAndLoadsTheMatch()
	{
		HostFromMenu();
		// The LAN list holds the server hosted on this machine at port 5127, and clicking it
		// connects, joins and loads the match.
		Host.Click("127.0.0.1:5127");
		Host.Frame();
		Assert.Equal(("Multiplayer-MOBA", true, true), (Application.loadedLevelName, TNManager.isConnected, TNManager.isHosting));
		Assert.Contains("Connected to server", Host.Logs);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void LeavingTheChannelReturnsToTheMenuAndDisconnectStopsTheHostedServer(bool disconnect)
	{
		HostFromMenu();
		// V must not leave the match level.
		Play.Press(KeyCode.V);
		Assert.Equal("Multiplayer-MOBA", Application.loadedLevelName);
		if (disconnect) NetworkManager.Disconnect();
		else TNManager.Disconnect();
		Host.Frame();
		// Either way leads back to the menu and disconnected. NetworkManager.Disconnect also stops
		// the hosted server and empties the known servers, while TNManager.Disconnect leaves both.
		Assert.Equal(("Menu", false, !disconnect, disconnect ? 0 : 1),
			(Application.loadedLevelName, TNManager.isConnected, TNServerInstance.isActive, TNLobbyClient.knownServers.list.size));
	}

	[Theory]
	[InlineData(false, "127.0.0.1")]
	[InlineData(true, "192.0.2.1")]
	public void AConnectionToNoServerOnThisMachineWarns(bool hosting, string ip)
	{
		Play.Fresh();
		NetworkManager manager = null;
		Host.RegisterScene("Menu", () => manager = new GameObject("Game").AddComponent<NetworkManager>());
		Host.Start();
		// In the hosting row the listed address is elsewhere. In the other row nothing is hosted.
		// Either way the connection must fail.
		if (hosting) NetworkManager.HostServer("Test Server", "Siege", "Map1");
		manager.GotServerList(true, new[] { new ServerInfo { serverName = "Far", serverIP = ip } });
		// The entry's label is the server name and address followed by empty fields and a 0/0
		// count. The same text must also be drawn.
		Host.Click("Far : " + ip + " :  :  : 0/0");
		Host.Frames(2);
		Assert.Equal(("Menu", false), (Application.loadedLevelName, TNManager.isConnected));
		Assert.Contains("Warning: Failed to connect to server", Host.Logs);
		Assert.Contains("Far : " + ip + " :  :  : 0/0", Host.Draws.Select(d => d.args[0]));
	}

	[Theory]
	[InlineData(false, 0f, 1f)]
	[InlineData(true, 6f, -1f)]
	public void InABattleTheHostsArcherStandsAtTheOriginAndAClientsSixAlongZFacingBack(bool client, float z, float facing)
	{
		Guys.Fresh();
		ProbablyArcheryDefinitions.ArcherPrefab = ArcherTests.MakeArcherPrefab();
		if (client)
		{
			// The client row starts a server and joins a "Host" player first, so this archer is
			// not the first player there.
			TNServerInstance.Start(5127, 10000, "", 0);
			TNServerInstance.Join("Host");
			TNManager.Connect("127.0.0.1", 5127);
		}
		Host.Build(() => new GameObject("Battle").AddComponent<MultiplayerBattleSetup>());
		Host.Frame();
		Transform archer = GameManager.PlayerArcher.transform;
		// The distance from the expected position and the gap between the facings are added
		// together, so both must be zero for the sum to be zero.
		Assert.Equal(0f, (archer.position - new Vector3(0f, 0f, z)).magnitude + (archer.forward - new Vector3(0f, 0f, facing)).magnitude, 4);
	}

	static MultiplayerSiegeSetup siege;
	static HealthHUD[] bars;
	static Transform platform;

	/// <summary>
	/// Each path runs from −z to +z at a fixed x, so z = 20 gives 40 units.
	/// </summary>
	static WaypointPath Path(float x, float z) { return Guys.Path(new Vector3(x, 0f, -z), new Vector3(x, 0f, z)); }

	/// <summary>
	/// Two spawn points at x −2 and 2, created at the given z.
	/// </summary>
	static Transform[] Points(float z) { return new[] { -2f, 2f }.Select(x => { Transform t = Guys.Child("Spawn", null); t.position = new Vector3(x, 0f, z); return t; }).ToArray(); }

	// A siege scene: two spawn points and two 40 m paths a side, a warrior with its TNObject, a powerup area,
	// both sides' health bars, a floating platform and an auto-created crate.
	static void Siege()
	{
		Guys.Fresh();
		ProbablyArcheryDefinitions.ArcherPrefab = ArcherTests.MakeArcherPrefab();
		GameObject warrior = Host.Prefab("Warrior", typeof(TNObject), typeof(Animation), typeof(ChargingGuy));
		warrior.animation.AddClip(new AnimationClip("run", 1f, WrapMode.Loop), "run");
		Host.Build(() =>
		{
			new GameObject("Camera", typeof(Camera)).tag = "MainCamera";
			siege = new GameObject("Siege").AddComponent<MultiplayerSiegeSetup>();
			siege.side1SpawnPoints = Points(-20f);
			siege.side2SpawnPoints = Points(20f);
			siege.side1Path = new[] { Path(-5f, 20f), Path(5f, 20f) };
			siege.side2Path = new[] { Path(-6f, 20f), Path(6f, 20f) };
			// Both sides spawn the same warrior prefab.
			siege.side1Warriors = siege.side2Warriors = new[] { warrior };
			siege.powerUpArea = new GameObject("Area").AddComponent<PowerupSpawnArea>();
			siege.powerUpArea.minPoint = new Vector3(-10f, 1f, -10f);
			siege.powerUpArea.maxPoint = new Vector3(10f, 2f, 10f);
			siege.powerups = new[] { Host.Prefab("Powerup", typeof(Powerup)) };
			// The first bar follows side 1 and the second follows side 2.
			bars = new[] { true, false }.Select(side1 =>
			{
				HealthHUD bar = new GameObject("Health").AddComponent<HealthHUD>();
				bar.quad = new GameObject("Quad").transform;
				bar.connectToSide1 = side1;
				return bar;
			}).ToArray();
			platform = new GameObject("Platform", typeof(TNObject), typeof(FloatingPlatform)).transform;
			platform.position = new Vector3(0f, 50f, 0f);
			new GameObject("AutoCreate").AddComponent<TNAutoCreate>().prefab = Host.Prefab("Crate");
		});
	}

	static ChargingGuy[] Warriors() { return (ChargingGuy[])Object.FindObjectsOfType(typeof(ChargingGuy)); }

	[Fact]
	public void PickingASideSpawnsTheArcherThereAndTheHostSendsWarriorsPowerupsAndBobbingPlatforms()
	{
		Siege();
		Host.Click("Side 2");
		// Eight quarter-second frames are 2 seconds, long enough for the first warriors and the
		// crate.
		Host.Frames(8, 0.25f);
		Archer archer = GameManager.PlayerArcher;
		Assert.Contains(archer.transform.parent, siege.side2SpawnPoints);
		Assert.Equal((Vector3.zero, 2, false), (archer.transform.localPosition, archer.multiplayerSide, GameManager.InMenu));
		// Exactly one crate clone exists and the AutoCreate object is gone, so the intersection
		// holds only the crate's name.
		Assert.Equal(("Crate(Clone)", 1), (Object.FindObjectsOfType(typeof(GameObject)).Select(o => o.name).Intersect(new[] { "Crate(Clone)", "AutoCreate" }).Single(), Guys.Count("Crate(Clone)")));
		// Sorted so the side 1 warrior, which has direction 1, comes first. It starts at 0 on
		// side1Path[1], while side 2's warrior starts at 1 on side2Path[1] and runs backwards.
		ChargingGuy[] warriors = Warriors().OrderBy(w => -w.pathDirection).ToArray();
		Assert.Equal((siege.side1Path[1], 0f, siege.side2Path[1], 1f), (warriors[0].pathToFollow, warriors[0].pathT, warriors[1].pathToFollow, warriors[1].pathT));
		Assert.Equal(new Vector3(5f, 0f, -20f), warriors[0].transform.position);
		// 160 quarter-second frames sample 40 seconds of the platform's height.
		float[] heights = Enumerable.Range(0, 160).Select(i => { Host.Frame(0.25f); return platform.position.y; }).ToArray();
		// The height stays between 50 and 53.06. It must also change direction at least once,
		// where two consecutive differences differ in sign.
		Assert.True(heights.Min() > 50f && heights.Max() < 53.06f && heights.Skip(2).Where((y, i) => (y - heights[i + 1]) * (heights[i + 1] - heights[i]) < 0f).Any());
		Vector3 powerup = ((Powerup)Object.FindObjectOfType(typeof(Powerup))).transform.position;
		// x and z must fall inside the area's box and y must be at least its minimum of 1.
		Assert.True(Mathf.Abs(powerup.x) <= 10f && Mathf.Abs(powerup.z) <= 10f && powerup.y >= 1f);
	}

	[Theory]
	[InlineData(0, 10)]
	[InlineData(25, 6)]
	[InlineData(50, 2)]
	public void TheSpawnGapShrinksFromTenToTwoSecondsAsTheWeakerSideFalls(int hits, int gap)
	{
		Siege();
		Host.Frame(0.25f);
		// At 0.02 a hit, as the bar test shows, 25 hits leave 0.5 health and 50 leave 0. The rows
		// are consistent with a gap of 2 + 8 × health, so 25 hits give 2 + 4 = 6.
		for (int i = 0; i < hits; i++) MultiplayerSiegeSetup.DamageSide(false);
		// The frames cover 1.5 seconds plus the gap. The second pair must not have spawned yet,
		// and it must appear within the next half second.
		Host.Frames(6 + gap * 4, 0.25f);
		Assert.Equal(2, Warriors().Length);
		Host.Frames(2, 0.25f);
		Assert.Equal(4, Warriors().Length);
	}

	[Fact]
	public void AWarriorAtItsPathsEndDamagesItsSideAndItsBarShrinks()
	{
		Siege();
		Host.Frames(8, 0.25f);
		float width = bars[0].quad.localScale.x;
		ChargingGuy warrior = Warriors().First(w => w.pathDirection == 1f);
		// Setting pathT to 0.99 puts the side 1 warrior at the end of its path within two frames.
		warrior.pathT = 0.99f;
		Host.Frames(2, 0.25f);
		Assert.False(warrior);
		Assert.Equal((0.98f, 1f), (bars[0].health, bars[1].health));
		// The bar's x scale shrinks in proportion to its health.
		Assert.Equal(0.98f * width, bars[0].quad.localScale.x, 5);
		// The bar sits at 90% of the viewport's height, 0.5 in front of the main camera.
		Assert.Equal(Camera.main.ViewportToWorldPoint(new Vector3(0.25f, 0.9f, 0.5f)).y, bars[0].quad.position.y, 4);
	}

	/// <summary>
	/// Creates a prefab copy under the given owner id and uid. Reusing the owner's uid makes it the
	/// remote twin of the same network object.
	/// </summary>
	static Archer Copy(int owner, uint uid) { return TNManager.CreateAs(owner, uid, ProbablyArcheryDefinitions.ArcherPrefab, Vector3.zero, Quaternion.identity).GetComponent<Archer>(); }

	/// <summary>
	/// Flattens each joint's x and y rotation into one array, so two archers can be compared value
	/// by value.
	/// </summary>
	static float[] Joints(Archer archer) { return archer.GetComponentsInChildren<BodyJoint>().SelectMany(j => new[] { j.currentRotationX, j.currentRotationY }).ToArray(); }

	[Fact]
	public void AnOwnedArchersJointsDrawShotAndPlacementReachItsRemoteCopyAndTheTestSyncArcher()
	{
		Siege();
		// Both axes are set to sync on the prefab before any archer spawns from it.
		foreach (BodyJoint joint in ProbablyArcheryDefinitions.ArcherPrefab.GetComponentsInChildren<BodyJoint>()) joint.syncRotationAxisX = joint.syncRotationAxisY = true;
		SceneSetup.gameplayStarted = true;
		Host.Click("Side 1");
		Host.Frames(3);
		Archer owner = GameManager.PlayerArcher, copy = Copy(2, owner.tnObject.uid), mirror = owner.testSyncArcher = Copy(2, 0);
		Assert.Equal((owner.transform.parent, false), (copy.transform.parent, copy.owned));
		Input.SetAxis("Mouse X", 0.1f);
		Host.Frames(10);
		Input.SetAxis("Mouse X", 0f);
		// Seven frames with no mouse input let the last values reach both copies before they are
		// compared.
		Host.Frames(7);
		Assert.True(Joints(owner).Any(a => a != 0f) && Joints(owner).SequenceEqual(Joints(copy)) && Joints(owner).SequenceEqual(Joints(mirror)));
		Input.SetAxis("Fire1", 1f);
		// Frames run until the owner holds an arrow in the Normal state.
		Assert.True(Host.RunUntil(() => owner.hasArrow && owner.activityState == Archer.ActivityState.Normal));
		Input.SetAxis("Fire2", 1f);
		Input.SetAxis("Mouse Y", -0.15f);
		Host.Frames(2);
		Assert.True(copy.hasArrow && mirror.hasArrow && owner.currentWeapon.drawStrength > 0f);
		// Both copies must show exactly the owner's draw strength.
		Assert.Equal((owner.currentWeapon.drawStrength, owner.currentWeapon.drawStrength), (copy.currentWeapon.drawStrength, mirror.currentWeapon.drawStrength));
		Input.SetAxis("Fire1", 0f);
		Host.Frame();
		Vector3 shot = owner.currentArrow.rigidbody.velocity;
		// Releasing Fire1 shoots, and each copy's arrow gets the owner's exact velocity and
		// position.
		Assert.True(shot.magnitude > 1f && copy.currentArrow.rigidbody.velocity == shot && mirror.currentArrow.rigidbody.velocity == shot);
		Assert.Equal(owner.currentArrow.transform.position, copy.currentArrow.transform.position);
	}

	[Fact]
	public void AnArcherNotOwnedIgnoresInputAndTakesOnlyWhatItReceives()
	{
		Siege();
		SceneSetup.gameplayStarted = true;
		Archer other = Copy(2, 0);
		Input.SetAxis("Fire1", 1f);
		Input.SetAxis("Mouse X", 0.5f);
		Host.Frames(60);
		// Input has no effect on an archer it does not own: no arrow, joints at zero, not the
		// player's archer, and its arms on layer 0.
		Assert.True(!other.hasArrow && Joints(other).All(a => a == 0f) && GameManager.PlayerArcher != other && other.armsRenderer.gameObject.layer == 0);
		// The side and index pick side2SpawnPoints[1] as the archer's parent.
		other.SyncMultiplayerSetup(2, 1);
		Assert.Equal(siege.side2SpawnPoints[1], other.transform.parent);
		other.SyncTransform(Vector3.one, Quaternion.identity);
		Assert.Equal(Vector3.one, other.transform.position);
	}

	// One framed packet: its Packet id, then the payload.
	static Buffer Packed(Packet id, string payload)
	{
		Buffer buffer = Buffer.Create();
		// EndPacket frames the packet, and the reader below reads this as a 32-bit length followed
		// by that many bytes.
		buffer.BeginPacket(id).Write(payload);
		buffer.EndPacket();
		return buffer;
	}

	[Theory]
	[InlineData(null, 0, "JoiningChannel SetHost2 LoadLevel Create Create ForwardToOthersSaved JoinChannel")]
	[InlineData("rules", 2, "JoiningChannel SetHost1 SetChannelData LoadLevel Create Create Destroy ForwardToOthersSaved JoinChannel")]
	public void TheJoinReplaySendsOneBufferOfTheChannelsStateInOrder(string data, int destroyed, string packets)
	{
		Play.Fresh();
		MemoryStream sent = new MemoryStream();
		TcpPlayer first = new TcpPlayer { id = 1 }, joining = new TcpPlayer { id = 2, stream = sent };
		// With no data, the channel has no host and the joining player 2 becomes host. With data,
		// player 1 stays host and a SetChannelData packet is added.
		Channel channel = joining.channel = new Channel { level = "Multiplayer-MOBA", data = data, host = data == null ? null : first };
		channel.players.Add(first);
		channel.players.Add(joining);
		// Each stored object goes out as its own Create response, even though its buffer was
		// packed with the Empty id.
		for (uint i = 1; i <= 2; i++) channel.created.Add(new Channel.CreatedObject { playerID = 1, uniqueID = i, buffer = Packed(Packet.Empty, "crate") });
		// All destroyed ids go out in one Destroy packet, and with none there is no Destroy
		// packet.
		for (uint i = 0; i < destroyed; i++) channel.destroyed.Add(i);
		channel.rfcs.Add(new Channel.RFC { buffer = Packed(Packet.ForwardToOthersSaved, "setup") });
		joining.FinishJoiningChannel();

		BinaryReader reader = new BinaryReader(new MemoryStream(sent.ToArray()));
		string got = "";
		while (reader.BaseStream.Position < reader.BaseStream.Length)
		{
			// Each packet is read as an int length, then that many bytes read as the body.
			BinaryReader body = new BinaryReader(new MemoryStream(reader.ReadBytes(reader.ReadInt32())));
			Packet id = (Packet)body.ReadByte();
			// "Response" is stripped from the name, and SetHost gets the host's player id
			// appended, such as SetHost2.
			got += " " + id.ToString().Replace("Response", "") + (id == Packet.ResponseSetHost ? body.ReadInt32().ToString() : "");
			// The saved forward must carry "setup", and the join response must report True.
			if (id == Packet.ForwardToOthersSaved || id == Packet.ResponseJoinChannel) Assert.Equal(id == Packet.ResponseJoinChannel ? "True" : "setup", id == Packet.ResponseJoinChannel ? body.ReadBoolean().ToString() : body.ReadString());
		}
		Assert.Equal(packets, got.Trim());
	}
}
