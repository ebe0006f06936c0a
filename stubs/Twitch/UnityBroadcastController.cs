// Plain stand-in for the broadcasting SDK's controller: nothing is streamed here; the host starts
// and stops a broadcast, which raises the controller's events.
using UnityEngine;

namespace Twitch.Broadcast
{
	public delegate void BroadcastStateChangedDelegate ();

	public class UnityBroadcastController : MonoBehaviour
	{
		public event BroadcastStateChangedDelegate BroadcastStarted;
		public event BroadcastStateChangedDelegate BroadcastStopped;

		public bool IsBroadcasting { get; private set; }

		/// <summary>The texture whose frames the broadcast sends.</summary>
		public RenderTexture SceneRenderTexture { get; set; }

		public void StartBroadcasting ()
		{
			IsBroadcasting = true;
			if (BroadcastStarted != null) BroadcastStarted ();
		}

		public void StopBroadcasting ()
		{
			IsBroadcasting = false;
			if (BroadcastStopped != null) BroadcastStopped ();
		}
	}
}
