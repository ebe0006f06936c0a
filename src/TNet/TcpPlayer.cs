/*
 * Builds, for a player who has just entered a channel, one buffer of chained packets that replays
 * the channel's state, then sends it with a single TCP send. Each packet starts at the end index
 * returned by the one before, so the order is fixed: player list, host, optional data, level,
 * created objects, destroyed ids, stored RFC calls, and finally the join-complete flag. The
 * channel field must be set before FinishJoiningChannel runs.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

namespace TNet
{
	/// <summary>
	/// Logic that keeps track of a single player within the Technology 'Naive' Network (TNet) system.
	/// You would need to override this script to add custom server-side sanity checks, such as player authentication,
	/// preventing un-authorized RemoteApl calls, etc.
	/// </summary>

	public class TcpPlayer : TcpProtocol
	{
		public Channel channel;
		public IPEndPoint udpEndPoint;

		public TcpPlayer ()
		{
		}

		/// <summary>
		/// Send a batch packet letting the player know of all the events leading to this moment
		/// and finally letting him know that he has successfully joined the channel.
		/// </summary>

		public void FinishJoiningChannel ()
		{
			// Send the batch of join-channel packets -- all other packets inside
			Buffer buffer = Buffer.Create();
			BinaryWriter writer = buffer.BeginPacket(Packet.ResponseJoiningChannel);
			writer.Write(channel.id);

			// List all the joined players
			writer.Write((short)channel.players.size);

			for (int i = 0; i < channel.players.size; ++i)
			{
				TcpPlayer player = channel.players[i];
				writer.Write(player.id);
				writer.Write(string.IsNullOrEmpty(player.name) ? "Guest" : player.name);
			}

			int index = buffer.EndPacket();

			// A channel with no host yet gets this player as host, so the host packet below always
			// has an id to write.
			if (channel.host == null) channel.host = this;

			// Let every client know who the game host is
			buffer.BeginPacket(Packet.ResponseSetHost, index);
			writer.Write(channel.host.id);
			index = buffer.EndTcpPacketStartingAt(index);

			// Sent the channel data string if it's set
			if (!string.IsNullOrEmpty(channel.data))
			{
				buffer.BeginPacket(Packet.ResponseSetChannelData, index);
				writer.Write(channel.data);
				index = buffer.EndTcpPacketStartingAt(index);
			}

			// Let the player know of the level change
			buffer.BeginPacket(Packet.ResponseLoadLevel, index);
			// Null is turned into an empty string because BinaryWriter.Write(string) throws on
			// null.
			writer.Write(string.IsNullOrEmpty(channel.level) ? string.Empty : channel.level);
			index = buffer.EndTcpPacketStartingAt(index);

			// Send all serialized objects
			for (int i = 0; i < channel.created.size; ++i)
			{
				Channel.CreatedObject createdObject = channel.created.buffer[i];

				buffer.BeginPacket(Packet.ResponseCreate, index);
				writer.Write(createdObject.playerID);
				writer.Write(createdObject.objectID);
				writer.Write(createdObject.uniqueID);
				// The object's saved bytes are copied from its current position for size bytes.
				writer.Write(createdObject.buffer.buffer, createdObject.buffer.position, createdObject.buffer.size);
				index = buffer.EndTcpPacketStartingAt(index);
			}

			// Send all destroyed objects
			if (channel.destroyed.size != 0)
			{
				buffer.BeginPacket(Packet.ResponseDestroy, index);
				writer.Write((ushort)channel.destroyed.size);
				
				for (int i = 0; i < channel.destroyed.size; ++i)
					writer.Write(channel.destroyed.buffer[i]);

				index = buffer.EndTcpPacketStartingAt(index);
			}

			// Send all recent RFC calls
			for (int i = 0; i < channel.rfcs.size; ++i)
			{
				// Stored RFC buffers are copied byte for byte through BeginWriting rather than
				// wrapped with BeginPacket.
				Buffer rfcBuffer = channel.rfcs[i].buffer;
				rfcBuffer.BeginReading();
				buffer.BeginWriting(index);
				writer.Write(rfcBuffer.buffer, rfcBuffer.position, rfcBuffer.size);
				index = buffer.EndWriting();
			}

			// The process of joining the channel has now completed
			buffer.BeginPacket(Packet.ResponseJoinChannel, index);
			writer.Write(true);
			index = buffer.EndTcpPacketStartingAt(index);

			// The buffer is recycled right after the send and must not be used afterwards.
			SendTcpPacket(buffer);
			buffer.Recycle();
		}
	}
}
