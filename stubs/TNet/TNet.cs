// Plain one-process stand-in for the TNet networking library and its game server. Not connected, the
// game is its own host and owner. TNServerInstance is a server in this process that lists itself for
// the LAN lobby; connecting to it, joining a channel and leaving send the library's messages to every
// active behaviour. RFCs reach the other live copies of an object (same uid) in this process: a copy
// owned by another player id is how one process shows a remote peer. Buffer, TcpProtocol and Channel
// are what the server's TcpPlayer builds and sends its join replay with.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;

namespace TNet
{
	public class List<T>
	{
		public T[] buffer = new T[8];
		public int size;

		public T this[int i] { get { return buffer[i]; } }

		public void Add (T item)
		{
			if (size == buffer.Length) Array.Resize(ref buffer, size * 2);
			buffer[size++] = item;
		}

		public T[] ToArray ()
		{
			T[] a = new T[size];
			Array.Copy(buffer, a, size);
			return a;
		}
	}

	public class Player
	{
		public int id;
		public string name = "Guest";
	}

	public enum Target { All, AllSaved, Others, OthersSaved }

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RFC : Attribute
	{
		public int id;
		public RFC (int rid) { id = rid; }
	}

	public class ServerList
	{
		public class Entry
		{
			public IPEndPoint internalAddress;
			public IPEndPoint externalAddress;
		}

		public List<Entry> list = new List<Entry>();
	}

	public class TNLobbyClient : MonoBehaviour
	{
		public int remotePort = 5129;
		public static ServerList knownServers = new ServerList();
	}

	public class TNUdpLobbyClient : TNLobbyClient { }

	/// <summary>The game server, in this process: players connect to its port on this machine.</summary>
	public static class TNServerInstance
	{
		internal static int port;
		/// <summary>Connected players in the order they came; the first one still here hosts.</summary>
		internal static readonly System.Collections.Generic.List<Player> players = new System.Collections.Generic.List<Player>();
		static int lastPlayerID;

		static TNServerInstance () { Host.Resetting += () => { isActive = false; lastPlayerID = 0; players.Clear(); TNLobbyClient.knownServers = new ServerList(); }; }

		public static bool isActive { get; private set; }

		/// <summary>Starts listening on the port; with a LAN broadcast port the LAN lobby lists the server.</summary>
		public static bool Start (int tcpPort, int udpPort, string fileName, int lanBroadcastPort)
		{
			if (isActive) return false;
			isActive = true;
			port = tcpPort;
			IPEndPoint address = new IPEndPoint(IPAddress.Loopback, tcpPort);
			if (lanBroadcastPort != 0) TNLobbyClient.knownServers.list.Add(new ServerList.Entry { externalAddress = address, internalAddress = address });
			return true;
		}

		/// <summary>Stops the server: it leaves the LAN list and its players are disconnected.</summary>
		public static void Stop ()
		{
			if (!isActive) return;
			isActive = false;
			TNLobbyClient.knownServers = new ServerList();
			TNManager.Disconnect();
			players.Clear();
		}

		internal static void Add (Player p)
		{
			p.id = ++lastPlayerID;
			players.Add(p);
		}

		/// <summary>Host side: a player on another machine connects and joins the game's channel.</summary>
		public static Player Join (string name)
		{
			Player p = new Player { name = name };
			Add(p);
			if (TNManager.channelID >= 0) TNManager.Broadcast("OnNetworkPlayerJoin", p);
			return p;
		}
	}

	/// <summary>Packet ids, this stand-in's own numbering.</summary>
	public enum Packet : byte
	{
		Empty, ForwardToOthersSaved,
		ResponseJoiningChannel, ResponseSetHost, ResponseSetChannelData, ResponseLoadLevel,
		ResponseCreate, ResponseDestroy, ResponseJoinChannel,
	}

	/// <summary>Bytes of packets, each a 4-byte size (of what follows it), a 1-byte Packet id and the payload.
	/// One writer stays bound to the buffer; the readable bytes are size bytes from position.</summary>
	public class Buffer
	{
		readonly MemoryStream stream = new MemoryStream();
		readonly BinaryWriter writer;
		int start;

		Buffer () { writer = new BinaryWriter(stream); }

		public byte[] buffer { get { return stream.GetBuffer(); } }
		public int position { get { return 0; } }
		public int size { get { return (int)stream.Length; } }

		public static Buffer Create () { return new Buffer(); }

		public BinaryWriter BeginPacket (Packet packet) { return BeginPacket(packet, size); }

		public BinaryWriter BeginPacket (Packet packet, int startOffset)
		{
			BeginWriting(startOffset);
			writer.Write(0);
			writer.Write((byte)packet);
			return writer;
		}

		public int EndPacket () { return EndTcpPacketStartingAt(start); }

		/// <summary>Writes the size of the packet that starts at the offset; gives the end offset.</summary>
		public int EndTcpPacketStartingAt (int startOffset)
		{
			int end = (int)stream.Position;
			stream.Position = startOffset;
			writer.Write(end - startOffset - 4);
			stream.Position = end;
			return end;
		}

		public BinaryWriter BeginWriting (int startOffset)
		{
			stream.Position = start = startOffset;
			return writer;
		}

		public int EndWriting () { return (int)stream.Position; }

		public BinaryReader BeginReading () { return new BinaryReader(new MemoryStream(buffer, position, size)); }

		public void Recycle () { stream.SetLength(0); }
	}

	/// <summary>One player's connection: packets go out through its socket, or its stream when it has no socket.</summary>
	public class TcpProtocol
	{
		public int id;
		public string name;
		public Socket socket;
		public Stream stream;

		public void SendTcpPacket (Buffer buffer)
		{
			if (socket != null) socket.Send(buffer.buffer, buffer.position, buffer.size, SocketFlags.None);
			else stream.Write(buffer.buffer, buffer.position, buffer.size);
		}
	}

	public class Channel
	{
		public class CreatedObject
		{
			public int playerID;
			public ushort objectID;
			public uint uniqueID;
			public Buffer buffer;
		}

		public class RFC
		{
			public Buffer buffer;
		}

		public int id;
		public string level;
		public string data;
		public TcpPlayer host;
		public List<TcpPlayer> players = new List<TcpPlayer>();
		public List<CreatedObject> created = new List<CreatedObject>();
		public List<uint> destroyed = new List<uint>();
		public List<RFC> rfcs = new List<RFC>();
	}
}

/// <summary>An object with an id shared by all its copies; RFCs sent through it reach the other copies.</summary>
public class TNObject : MonoBehaviour
{
	public uint uid;

	void Awake ()
	{
		// A scene object gets its own id.
		if (uid == 0) uid = TNManager.NewUid();
	}

	/// <summary>Calls the [RFC(rfcID)] method on the other live copies (and this one for All targets);
	/// saved targets keep the call for copies made later.</summary>
	public void Send (byte rfcID, TNet.Target target, params object[] objs)
	{
		bool all = target == TNet.Target.All || target == TNet.Target.AllSaved;
		if (target == TNet.Target.AllSaved || target == TNet.Target.OthersSaved) TNManager.saved[(uid, rfcID)] = objs;
		foreach (TNObject tno in (TNObject[])FindObjectsOfType(typeof(TNObject)))
			if (tno && tno.uid == uid && (all || tno != this)) tno.Receive(rfcID, objs);
	}

	public void SendQuickly (byte rfcID, TNet.Target target, params object[] objs) { Send(rfcID, target, objs); }

	void Receive (byte rfcID, object[] objs)
	{
		foreach (Component c in gameObject.components.ToArray())
			for (Type t = c.GetType(); c is MonoBehaviour && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.GetCustomAttributes(typeof(TNet.RFC), false).Any(a => ((TNet.RFC)a).id == rfcID)) Host.Invoke(c, m, objs, objs.Length > 0);
	}

	internal void Replay ()
	{
		foreach (var call in TNManager.saved.ToArray())
			if (call.Key.Item1 == uid) Receive(call.Key.Item2, call.Value);
	}
}

/// <summary>This player's connection, channel and objects.</summary>
public class TNManager : MonoBehaviour
{
	static TNet.Player player = new TNet.Player();
	static int? creatingOwner;
	static uint lastUid;
	internal static int channelID = -1;
	internal static readonly System.Collections.Generic.Dictionary<(uint, byte), object[]> saved = new System.Collections.Generic.Dictionary<(uint, byte), object[]>();

	static TNManager () { Host.Resetting += () => { isConnected = false; player = new TNet.Player(); channelID = -1; lastUid = 0; saved.Clear(); }; }

	public static bool isConnected { get; private set; }
	public static bool isHosting { get { return !isConnected || TNet.TNServerInstance.players[0] == player; } }
	public static int playerID { get { return player.id; } }
	/// <summary>While an object is being created: its owner's id; otherwise this player's.</summary>
	public static int objectOwnerID { get { return creatingOwner ?? player.id; } }

	public static TNet.Player GetPlayer (int id)
	{
		return id == player.id ? player : TNet.TNServerInstance.players.Find(p => p.id == id);
	}

	public static void Connect (string address, int port)
	{
		IPAddress ip;
		Connect(IPAddress.TryParse(address, out ip) ? new IPEndPoint(ip, port) : null, null);
	}

	/// <summary>Connects to the server in this process, on its port on this machine; the first player to connect hosts.</summary>
	public static void Connect (IPEndPoint externalIP, IPEndPoint internalIP)
	{
		isConnected = TNet.TNServerInstance.isActive && (Local(externalIP) || Local(internalIP));
		if (isConnected) TNet.TNServerInstance.Add(player);
		Broadcast("OnNetworkConnect", isConnected, isConnected ? "" : "Unable to connect to " + externalIP);
	}

	static bool Local (IPEndPoint e) { return e != null && e.Port == TNet.TNServerInstance.port && IPAddress.IsLoopback(e.Address); }

	/// <summary>Leaves the channel and the server.</summary>
	public static void Disconnect ()
	{
		if (!isConnected) return;
		isConnected = false;
		TNet.TNServerInstance.players.Remove(player);
		player = new TNet.Player();
		bool inChannel = channelID >= 0;
		channelID = -1;
		if (inChannel) Broadcast("OnNetworkLeaveChannel");
		Broadcast("OnNetworkDisconnect");
	}

	public static void JoinChannel (int channelID, string levelName, bool persistent, int playerLimit, string password)
	{
		if (!isConnected) return;
		TNManager.channelID = channelID;
		if (!string.IsNullOrEmpty(levelName)) Application.LoadLevel(levelName);
	}

	public static void Create (GameObject go, Vector3 pos, Quaternion rot) { CreateAs(playerID, NewUid(), go, pos, rot); }
	public static void Create (GameObject go, Vector3 pos, Quaternion rot, bool persistent) { CreateAs(playerID, NewUid(), go, pos, rot); }
	public static void Destroy (GameObject go) { UnityEngine.Object.Destroy(go); }

	internal static uint NewUid () { return ++lastUid; }

	/// <summary>A copy of the prefab as object uid (0: a new one) of player owner, who is objectOwnerID while it
	/// wakes; it gets the object's saved RFCs. Host side, a copy owned by another player shows a remote peer.</summary>
	public static GameObject CreateAs (int owner, uint uid, GameObject prefab, Vector3 pos, Quaternion rot)
	{
		TNObject tno = prefab.GetComponent<TNObject>();
		uint prefabUid = tno ? tno.uid : 0;
		int? outer = creatingOwner;
		GameObject go;
		try
		{
			if (tno) tno.uid = uid;
			creatingOwner = owner;
			go = (GameObject)Instantiate(prefab, pos, rot);
		}
		finally
		{
			creatingOwner = outer;
			if (tno) tno.uid = prefabUid;
		}
		if (tno) go.GetComponent<TNObject>().Replay();
		return go;
	}

	/// <summary>Calls the named message, private ones too, on every active behaviour.</summary>
	internal static void Broadcast (string message, params object[] args)
	{
		foreach (MonoBehaviour mb in (MonoBehaviour[])FindObjectsOfType(typeof(MonoBehaviour)))
		{
			MethodInfo m = Host.Find(mb.GetType(), message);
			if (mb && mb.enabled && m != null) Host.Invoke(mb, m, args, args.Length > 0);
		}
	}
}
