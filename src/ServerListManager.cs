/*
 * Keeps a dictionary of game servers, keyed by ID and downloaded from a web list, and pings each
 * one in turn. Static methods only raise flags, and Update turns those flags into coroutines on
 * this component, so requests can come from anywhere while the work runs here. A list download
 * stops the ping pass, merges new entries into servers, drops stale ones, hands an array to the
 * callback and then starts pinging again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class ServerListManager : MonoBehaviour
{
	public const string BaseURL = "http://www.game-servers.example/probablyarchery/servers/";
	public const string AddServerPage = "addserver.php";
	public const string UpdateServerPage = "updateserver.php";
	public const string RemoveServerPage = "removeserver.php";
	public const string GetServerListPage = "getserverlist.php";

	private const int ServerOutOfDateSeconds = 60 * 60; // 1 hr
	private const float PingTimeoutSeconds = 3f;

	public static ServerInfo thisServer = null;
	
	public Dictionary<uint, ServerInfo> servers = new Dictionary<uint, ServerInfo>();
	public Dictionary<uint, ServerInfo>.Enumerator serversEnumerator;

	private static ServerListCallback CurrentCallback = null;
	private static bool DownloadRequested = false;
	private static bool DownloadingList = false;
	private static bool AddServerRequested = false;
	private static bool UpdateServerRequested = false;

	public delegate void ServerListCallback(bool success, ServerInfo[] servers);

	// Properties

	public static bool IsDownloadingList { get { return DownloadingList || DownloadRequested; } }

	// Static methods

	public static void GetServerList(ServerListCallback callback)
	{
		// A call made while a download is running is ignored; a second call before Update starts
		// the download replaces the callback, so only the last caller is notified.
		if(DownloadingList)
			return;

		DownloadRequested = true;
		CurrentCallback = callback;
	}

	// Member functions

	void Update()
	{
		if(DownloadRequested && !DownloadingList)
		{
			DownloadRequested = false;
			DownloadingList = true;
			// PingServers walks servers, which the download rewrites, so it is stopped first;
			// stopping by name works because it is started by name.
			StopCoroutine("PingServers");
			StartCoroutine(DownloadServerList(CurrentCallback));
		}

		if(AddServerRequested)
		{
			AddServerRequested = false;
			StartCoroutine(AddServerCoroutine());
		}

		if(UpdateServerRequested)
		{
			UpdateServerRequested = false;
			StartCoroutine(UpdateServerCoroutine());
		}
	}

	public IEnumerator DownloadServerList(ServerListCallback callback)
	{
		WWW listDownload = new WWW(BaseURL + GetServerListPage);

		yield return listDownload;

		// The first piece must be the server's current time as an integer; each later non-empty
		// piece is one server record for ServerInfo.SetData.
		string[] lines = Regex.Split(listDownload.text, "<br>");
		bool failedRead = false;

		if(listDownload.error != null)
		{
			failedRead = true;
			Debug.LogError("Failed to download server list");
		}

		if(lines.Length == 0)
		{
			failedRead = true;
			Debug.LogError("No data retrieved from server when getting server list");
		}

		int serverTime;
		if(!int.TryParse(lines[0].Trim(), out serverTime))
		{
			failedRead = true;
			Debug.LogError("Incorrect server list data from server");
		}
		
		// Stays null on a failed read, and that null is what the callback then receives.
		ServerInfo[] currentServers = null;
		if(!failedRead)
		{
			// We'll write over any old ones with new data
			for(int x = 1; x < lines.Length; ++x)
			{
				if(string.IsNullOrEmpty(lines[x]))
					continue;

				ServerInfo sInfo = new ServerInfo();
				
				if(sInfo.SetData(lines[x]))
				{
					// A record whose ID is already present replaces the old entry.
					servers[sInfo.serverID] = sInfo;
				}
			}

			RemoveOutOfDateServers(serverTime);

			currentServers = new ServerInfo[servers.Count];
			servers.Values.CopyTo(currentServers, 0);
		}

		// Notify our callback
		callback(!failedRead, currentServers);

		DownloadingList = false;

		StartCoroutine("PingServers");
	}

	public IEnumerator PingServers()
	{
		Dictionary<uint, ServerInfo>.Enumerator serversEnumeratorPing = servers.GetEnumerator();

		while(serversEnumeratorPing.MoveNext())
		{
			// Stop pinging when we get a request to download the lisgt
			if(DownloadRequested || DownloadingList)
				break;

			// Each server gets up to PingTimeoutSeconds of Time.time, so with the 3 s limit a pass
			// over 10 unreachable servers takes at least about 30 s.
			float startTime = Time.time;

			ServerInfo server = serversEnumeratorPing.Current.Value;
			if(server == null)
				continue;
			
			Ping ping = new Ping(server.serverIP);
			while(true)
			{
				if(ping.isDone)
				{
					if(server!= null)
						server.ping = ping.time;

					break;
				}

				// On timeout ping is set to -1; otherwise it holds Ping.time.
				if(Time.time > startTime + PingTimeoutSeconds)
				{
					if(server != null)
						server.ping = -1;

					break;
				}

				yield return 0;
			}
		}

	}

	public void RemoveOutOfDateServers(int currentTime)
	{
		// Remove all servers that haven't been updated in an hour
		serversEnumerator = servers.GetEnumerator();

		// Keys are gathered first and removed afterwards, because removing from a Dictionary while
		// enumerating it makes the enumerator throw.
		List<uint> outOfDateServers = new List<uint>();

		while(serversEnumerator.MoveNext())
		{
			ServerInfo server = serversEnumerator.Current.Value;

			// For example, with currentTime 10000 the cutoff is 6400: a server updated at 6399 is
			// dropped, one at 6400 is kept.
			if(server.timeUpdated < currentTime - ServerOutOfDateSeconds)
			{
				outOfDateServers.Add(serversEnumerator.Current.Key);
			}
		}

		for(int x = 0; x < outOfDateServers.Count; ++x)
		{
			servers.Remove(outOfDateServers[x]);
		}
	}

	public static void AddServerToDatabase()
	{
		AddServerRequested = true;
	}

	public static void UpdateServerOnDatabase()
	{
		UpdateServerRequested = true;
	}

	private IEnumerator AddServerCoroutine()
	{
		if(thisServer == null)
			yield break;

		// The URL is the add page plus ServerInfo's query string; the response is not read.
		WWW addServerWWW = new WWW(BaseURL + AddServerPage + thisServer.URLStringForAdd);

		yield return addServerWWW;
	}

	private IEnumerator UpdateServerCoroutine()
	{
		if(thisServer == null)
			yield break;

		WWW updateServerWWW = new WWW(BaseURL + UpdateServerPage + thisServer.URLStringForUpdate);

		yield return updateServerWWW;
	}

}
