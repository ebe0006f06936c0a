/*
 * Wraps TNet hosting, joining and disconnecting, and draws the menu's server browser. Hosting
 * starts a local server and registers it through ServerListManager. The menu lists LAN servers
 * from the lobby client and servers fetched through ServerListManager, and clicking one starts a
 * connection. A successful connect joins channel 0, and leaving the channel loads the Menu scene.
 */
using UnityEngine;
using TNet;

public class NetworkManager : MonoBehaviour
{
	public static int serverTcpPort = 5127;
	private static TNUdpLobbyClient lanLobbyClient;
	private static NetworkManager networkManager;
	
	public ServerInfo[] serverList = new ServerInfo[0];
	private bool attemptingConnection; 
	
	void Awake ()
	{
		
	}
	
	void OnEnable ()
	{
		// The static fields let static HostServer and Disconnect reach this instance and the lobby
		// client found among its children.
		networkManager = this;
		lanLobbyClient = GetComponentInChildren<TNUdpLobbyClient>();
	}
	
	void OnDisable ()
	{
		Disconnect();
	}
	
	void OnApplicationQuit ()
	{
		Disconnect();
	}
	
	public void ConnectToMasterServer ()
	{
	}
	
	public static void Disconnect ()
	{
		// The hosted server is stopped before the connection is dropped. Each step is skipped when
		// not hosting or not connected, so this can run from both OnDisable and OnApplicationQuit.
		if (TNManager.isHosting)
		{
			// If we're the host, we need to shutdown the server
			TNServerInstance.Stop();
		}
		if (TNManager.isConnected)
		{
			// Disconnect from the server
			TNManager.Disconnect();
		}
	}
	
	public static void HostServer (string serverName, string gameMode, string mapName)
	{
		// NOTE: We need to pick a port number greater than 9999, otherwise the server will allocate its own port 
		// randomly between 49152 to 65535. There is a bad bug with this.
		int udpPort = Random.Range(10000, 40000);
		// Integer Random.Range excludes its maximum, so the UDP port falls between 10000 and
		// 39999. The LAN port is 0 when no lobby client was found.
		int lanPort = (lanLobbyClient != null) ? lanLobbyClient.remotePort : 0;
		// Start the server
		TNServerInstance.Start(serverTcpPort, udpPort, string.Empty, lanPort);
		ServerListManager.thisServer = new ServerInfo(serverName, false, mapName, gameMode, 2, 1);
		ServerListManager.AddServerToDatabase();
	}
	
	public static List<ServerList.Entry> GetLanServerList ()
	{
		return TNLobbyClient.knownServers.list;
	}
	
	void OnNetworkLeaveChannel ()
	{
		Application.LoadLevel("Menu");
	}
	
	void OnNetworkConnect (bool success, string message)
	{
		// Cleared on either outcome so the menu's server buttons show again.
		attemptingConnection = false;
		if (success)
		{
			Debug.Log("Connected to server");
			// Every client joins the same channel 0 and passes the level name to load.
			TNManager.JoinChannel(0, "Multiplayer-MOBA", false, 2, null);
		}
		else
		{
			Debug.LogWarning("Failed to connect to server");
		}
	}

	void OnNetworkPlayerJoin (TNet.Player player)
	{
		Debug.Log("OnNetworkPlayerJoin " + player.name + " : " + player.id);
	}
	
	public void GotServerList (bool success, ServerInfo[] servers)
	{
		if (!success)
		{
			Debug.LogWarning("Failed to retrieve server list");
			return;
		}
		serverList = servers;
	}
	
	void OnGUI ()
	{
		// Buttons are drawn only in the Menu scene and are hidden while a connection attempt is
		// pending, which prevents overlapping connects.
		if (Application.loadedLevelName == "Menu" && !attemptingConnection)
		{
			List<ServerList.Entry> lanServers = GetLanServerList();
			for (int i = 0; i < lanServers.size; i ++)
			{
				ServerList.Entry entry = lanServers[i];
				// Pressing V connects to the first listed LAN server.
				if (GUILayout.Button( entry.externalAddress.ToString() ) || Input.GetKeyUp(KeyCode.V))
				{
					attemptingConnection = true;
					TNManager.Connect( entry.externalAddress, entry.internalAddress );
					// Ends the loop once a single connection has been started.
					break;
				}
			}
			
			if (ServerListManager.IsDownloadingList)
			{
				GUILayout.Label("Refreshing server list");
			}
			else
			{
				if (GUILayout.Button("Refresh Server List"))
				{
					// GotServerList replaces serverList only on success, so a failed refresh keeps
					// the previous entries.
					ServerListManager.GetServerList(GotServerList);
				}
				for (int i = 0; i < serverList.Length; i ++)
				{
					if (GUILayout.Button(serverList[i].serverName + 
						" : " + serverList[i].serverIP + 
						" : " + serverList[i].gameMode + 
						" : " + serverList[i].mapName + 
						" : " + serverList[i].numPlayers + "/" + serverList[i].maxPlayers))
					{
						attemptingConnection = true;
						Debug.Log("Try to connect to net server: " + serverList[i].serverIP);
						// Uses the same fixed serverTcpPort that HostServer listens on.
						TNManager.Connect(serverList[i].serverIP, serverTcpPort);
					}
				}
			}			
		}
	}
}
