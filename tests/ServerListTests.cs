// The server list against the web services replacement, and the list's rules against a
// listener on this machine that answers the list request with a given text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;

public class ServerListTests : IClassFixture<WebServices>, IDisposable
{
	readonly WebServices web;
	readonly string proxy = Environment.GetEnvironmentVariable("http_proxy");
	TcpListener listener;

	public ServerListTests(WebServices web)
	{
		this.web = web;
		// The list manager's requests are statics that would outlive a test.
		foreach (FieldInfo f in typeof(ServerListManager).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			if (!f.IsLiteral) f.SetValue(null, f.FieldType == typeof(bool) ? false : null);
	}

	public void Dispose()
	{
		listener?.Stop();
		Environment.SetEnvironmentVariable("http_proxy", proxy);
	}

	[Fact]
	public void AHostedServerIsRegisteredAndARefreshShowsItsButton()
	{
		Play.Start();
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "Menu"));
		web.Clear();
		Menu menu = (Menu)UnityEngine.Object.FindObjectOfType(typeof(Menu));
		menu.transform.parent.FindChild("Multiplayer").gameObject.SendMessage("OnClick");
		web.Await("added ");
		ServerListManager.UpdateServerOnDatabase();
		web.Await("updated ");
		Host.Click("Refresh Server List");
		Assert.True(Host.RunUntil(() => Buttons().Contains("Test Server : 127.0.0.1 : Siege : Map1 : 1/2")));
		// A failed refresh keeps the last list.
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:9");
		Host.Click("Refresh Server List");
		Assert.True(Host.RunUntil(() => Host.Logs.Contains("Warning: Failed to retrieve server list")));
		Host.Frame();
		Assert.Contains("Refresh Server List", Buttons());
		Assert.Single(Buttons(), b => b.StartsWith("Test Server"));
	}

	static List<string> Buttons()
	{
		return Host.Draws.Where(d => d.kind == "GUILayout.Button").Select(d => (string)d.args[0]).ToList();
	}

	// A manager whose requests go to the listener.
	ServerListManager Manager()
	{
		Play.Fresh();
		ServerListManager manager = null;
		Host.Build(() => manager = new GameObject("Game").AddComponent<ServerListManager>());
		listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		Environment.SetEnvironmentVariable("http_proxy", "http://" + listener.LocalEndpoint);
		return manager;
	}

	// Answers the request the listener holds with the list text.
	void Answer(string list)
	{
		using (TcpClient client = listener.AcceptTcpClient())
		{
			NetworkStream stream = client.GetStream();
			StreamReader reader = new StreamReader(stream);
			while (reader.ReadLine().Length > 0) { }
			byte[] reply = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nConnection: close\r\nContent-Length: " + list.Length + "\r\n\r\n" + list);
			stream.Write(reply, 0, reply.Length);
		}
	}

	// The known entry 7 "Old" was updated at 9000; the service's time is 10000.
	[Theory]
	[InlineData("10000<br>7|New|127.0.0.1|Siege|Map1|1|2|9000", "New")]
	[InlineData("10000<br>8|A|127.0.0.1|Siege|Map1|one|2|9000<br>9|B|127.0.0.1|Siege|Map1|1|2|9000<br>", "B Old")]
	[InlineData("10000<br>8|A|127.0.0.1|Siege|Map1|1|2|6399<br>9|B|127.0.0.1|Siege|Map1|1|2|6400", "B Old")]
	public void EntriesAreReplacedByIdMalformedLinesSkippedAndOnesOverAnHourOlderPruned(string list, string names)
	{
		ServerListManager manager = Manager();
		manager.servers[7] = new ServerInfo { serverID = 7, serverName = "Old", serverIP = "127.0.0.1", timeUpdated = 9000 };
		ServerInfo[] got = null;
		ServerListManager.GetServerList((ok, servers) => got = servers);
		Host.Frame();
		Answer(list);
		Assert.True(Host.RunUntil(() => got != null));
		Assert.Equal(names, string.Join(" ", got.Select(s => s.serverName).OrderBy(n => n)));
	}

	[Fact]
	public void ARequestDuringADownloadIsDroppedAndAFailedDownloadCallsBackFalse()
	{
		Manager();
		List<string> calls = new List<string>();
		ServerListManager.GetServerList((ok, servers) => calls.Add("first " + ok));
		Host.Frame();
		ServerListManager.GetServerList((ok, servers) => calls.Add("second " + ok));
		listener.Stop();
		Assert.True(Host.RunUntil(() => calls.Count > 0));
		Assert.False(Host.RunUntil(() => calls.Count > 1, 1f));
		Assert.Equal(new[] { "first False" }, calls);
	}

	[Fact]
	public void AnUnansweredPingIsSetToMinusOneAfterThreeSeconds()
	{
		Manager();
		ServerInfo[] got = null;
		// The entry keeps the ping of an earlier round until this round's ping ends.
		ServerListManager.GetServerList((ok, servers) => { got = servers; servers[0].ping = 20; });
		Host.Frame();
		// Nothing answers an echo to 0.0.0.1.
		Answer("10000<br>1|Quiet|0.0.0.1|Siege|Map1|1|2|10000");
		Assert.True(Host.RunUntil(() => got != null, 10f, 0.5f));
		Host.Frames(6, 0.5f);
		Assert.Equal(20, got[0].ping);
		Host.Frame(0.5f);
		Assert.Equal(-1, got[0].ping);
	}
}
