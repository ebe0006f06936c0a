/*
 * A global event hub keyed by message name. Callbacks registered under one name are combined into
 * a multicast delegate, and SendMessage invokes them in registration order. Sending an
 * unregistered name does nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MessageManager
{
	public delegate void ReceiveMessage();

	public static Dictionary<string, ReceiveMessage> callbacks = new Dictionary<string, ReceiveMessage>();

	public static void RegisterReceiver(string message, ReceiveMessage callback)
	{
		if (!callbacks.ContainsKey(message))
		{
			callbacks[message] = callback;
		}
		else
		{
			callbacks[message] = (ReceiveMessage)Delegate.Combine(callbacks[message], callback);
		}
	}

	public static void UnregisterReceiver(string message, ReceiveMessage callback)
	{
		if (callbacks.ContainsKey(message))
		{
			// Removing the last callback leaves the key mapped to null, which SendMessage skips.
			callbacks[message] = (ReceiveMessage)Delegate.Remove(callbacks[message], callback);
		}
	}

	public static void SendMessage(string message)
	{
		ReceiveMessage receivers;
		if (callbacks.TryGetValue(message, out receivers) && receivers != null)
		{
			receivers();
		}
	}
}
