using UnityEngine;

[RequireComponent(typeof(CopyScreenToTwitchRT))]
public class BroadcastSetup : MonoBehaviour
{
    public Twitch.Broadcast.UnityBroadcastController twitchBroadcastController;

    CopyScreenToTwitchRT copyScreen;

    void OnEnable()
    {
        copyScreen = GetComponent<CopyScreenToTwitchRT>();

        // Check for the controller
        if (twitchBroadcastController == null)
        {
            // Falls back to any controller in the scene when none is assigned.
            twitchBroadcastController = (Twitch.Broadcast.UnityBroadcastController)FindObjectOfType(typeof(Twitch.Broadcast.UnityBroadcastController));
        }

        // Only add the event listeners if there's a broadcast controller around
        if (twitchBroadcastController != null)
        {
            // Handlers are added on enable and removed on disable.
            twitchBroadcastController.BroadcastStarted += BroadcastStarted;
            twitchBroadcastController.BroadcastStopped += BroadcastStopped;

            copyScreen.Setup();

            // Copying is on only while broadcasting; the start and stop events below turn it
            // on and off.
            copyScreen.enabled = twitchBroadcastController.IsBroadcasting;

            Debug.Log("Setting Twitch scene RT");

            // Setup must run first so the render texture exists at the camera's current size.
            twitchBroadcastController.SceneRenderTexture = copyScreen.screenRT;
        }
        else // Otherwise, disable this component
        {
            copyScreen.enabled = false;
            enabled = false;
        }
    }

    void OnDisable()
    {
        if (twitchBroadcastController != null)
        {
            twitchBroadcastController.BroadcastStarted -= BroadcastStarted;
            twitchBroadcastController.BroadcastStopped -= BroadcastStopped;
        }
    }

    void BroadcastStarted()
    {
        copyScreen.enabled = true;
    }

    void BroadcastStopped()
    {
        copyScreen.enabled = false;
    }
}
