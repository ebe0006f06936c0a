/// <summary>
/// One entry of the server list.
/// </summary>
public class ServerInfo
{
	public uint serverID;
	public string serverName = string.Empty;
	public string serverIP = string.Empty;
	public string gameMode = string.Empty;
	public string mapName = string.Empty;
	public ushort numPlayers;
	public ushort maxPlayers;
	public int ping = -1;
	public int timeUpdated;

	public ServerInfo ()
	{
	}

	public ServerInfo (string name, bool passworded, string map, string mode, ushort maxPlayerCount, ushort playerCount)
	{
		serverName = name;
		mapName = map;
		gameMode = mode;
		maxPlayers = maxPlayerCount;
		numPlayers = playerCount;
	}

	public bool SetData (string line)
	{
		return false;
	}

	public string URLStringForAdd {
		get { return string.Empty; }
	}

	public string URLStringForUpdate {
		get { return string.Empty; }
	}
}
