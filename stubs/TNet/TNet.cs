// Plain one-process stand-in for the TNet networking library: not connected, the game is its own
// host and owner, Create instantiates locally and RFCs reach only this process.
using System;
using System.IO;
using System.Net;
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

	public enum Target { All, AllSaved, Others, OthersSaved, Host }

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
			public string name;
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

	public static class TNServerInstance
	{
		public static bool isActive { get; private set; }
		public static bool Start (int tcpPort, int udpPort, string fileName, int lanBroadcastPort) { isActive = true; return true; }
		public static void Stop () { isActive = false; }
	}

	public enum Packet : byte
	{
		Empty, Error, Disconnect,
		ResponseJoiningChannel, ResponseSetHost, ResponseSetChannelData, ResponseLoadLevel,
		ResponseCreate, ResponseDestroy, ResponseJoinChannel,
	}

	public class Buffer
	{
		public byte[] buffer { get { return new byte[0]; } }
		public int position { get { return 0; } }
		public int size { get { return 0; } }
		public static Buffer Create () { return new Buffer(); }
		public BinaryWriter BeginPacket (Packet packet) { return new BinaryWriter(new MemoryStream()); }
		public BinaryWriter BeginPacket (Packet packet, int startOffset) { return null; }
		public int EndPacket () { return 0; }
		public int EndTcpPacketStartingAt (int startOffset) { return 0; }
		public BinaryWriter BeginWriting (int startOffset) { return null; }
		public int EndWriting () { return 0; }
		public BinaryReader BeginReading () { return null; }
		public void Recycle () { }
	}

	public class TcpProtocol
	{
		public int id;
		public string name;
		public void SendTcpPacket (Buffer buffer) { }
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

public class TNObject : MonoBehaviour
{
	public void Send (byte rfcID, TNet.Target target, params object[] objs) { }
	public void SendQuickly (byte rfcID, TNet.Target target, params object[] objs) { }
}

public class TNManager : MonoBehaviour
{
	public static bool isConnected { get; private set; }
	public static bool isHosting { get { return !isConnected; } }
	public static int playerID { get { return 0; } }
	public static int objectOwnerID { get { return 0; } }

	public static TNet.Player GetPlayer (int id) { return null; }
	public static void Connect (string address, int port) { }
	public static void Connect (IPEndPoint externalIP, IPEndPoint internalIP) { }
	public static void Disconnect () { isConnected = false; }
	public static void JoinChannel (int channelID, string levelName, bool persistent, int playerLimit, string password) { }

	public static void Create (GameObject go, Vector3 pos, Quaternion rot) { Instantiate(go, pos, rot); }
	public static void Create (GameObject go, Vector3 pos, Quaternion rot, bool persistent) { Instantiate(go, pos, rot); }
	public static void Destroy (GameObject go) { UnityEngine.Object.Destroy(go); }
}
