using UnityEngine;

/// <summary>
/// One entry of the server list. The list service writes each entry as one line,
/// id|name|ip|mode|map|players|maxplayers|time updated, the texts URL-escaped; the service knows a
/// server by the address its requests come from, so the add and update queries carry no id.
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

	/// <summary>
	/// Reads one line of the list; a malformed line leaves this entry as it was and returns false.
	/// </summary>
	public bool SetData (string line)
	{
		string[] fields = line.Trim().Split('|');
		uint id;
		ushort players, max;
		int time;
		if (fields.Length != 8 || !uint.TryParse(fields[0], out id) || !ushort.TryParse(fields[5], out players) ||
			!ushort.TryParse(fields[6], out max) || !int.TryParse(fields[7], out time))
			return false;

		serverID = id;
		serverName = System.Uri.UnescapeDataString(fields[1]);
		serverIP = fields[2];
		gameMode = System.Uri.UnescapeDataString(fields[3]);
		mapName = System.Uri.UnescapeDataString(fields[4]);
		numPlayers = players;
		maxPlayers = max;
		timeUpdated = time;
		return true;
	}

	public string URLStringForAdd {
		get { return "?name=" + WWW.EscapeURL(serverName) + "&mode=" + WWW.EscapeURL(gameMode) + "&map=" + WWW.EscapeURL(mapName) +
			"&players=" + numPlayers + "&maxplayers=" + maxPlayers; }
	}

	// Only the player counts change while a server runs.
	public string URLStringForUpdate {
		get { return "?players=" + numPlayers + "&maxplayers=" + maxPlayers; }
	}
}
