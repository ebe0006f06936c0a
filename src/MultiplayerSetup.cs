/*
 * Holds static multiplayer state and routes player setup to the setup component that woke most
 * recently. Awake marks a match as active and resets the spawn state. OnDisable clears the flag,
 * so the static calls do nothing outside a match, where subclasses override the virtual hooks.
 */
using UnityEngine;

public class MultiplayerSetup : MonoBehaviour
{
	public static bool PlayerSpawned;
	public static int PlayerSide = 0;
	public static bool InMultiplayer;
	public static int SpawnPoint;
	public static MultiplayerSetup CurrentMultiplayerSetup;
	
	private void Awake()
	{
		InMultiplayer = true;
		PlayerSpawned = false;
		PlayerSide = 0;
		CurrentMultiplayerSetup = this;
	}
	
	private void OnDisable()
	{
		InMultiplayer = false;
	}
	
	public static bool SetupPlayer()
	{
		// Returns true only when a match received the call, so callers can fall back to
		// single-player setup.
		if (InMultiplayer)
		{
			CurrentMultiplayerSetup.SetPlayer();
			return true;
		}
		return false;
	}
	
	public virtual void SetPlayer()
	{
	}
	
	public static void SetupOtherPlayer(Archer archer, int side, int spawnPoint)
	{
		if (InMultiplayer)
		{
			CurrentMultiplayerSetup.SetOtherPlayer(archer, side, spawnPoint);
		}
	}
	
	public virtual void SetOtherPlayer(Archer archer, int side, int spawnPoint)
	{
	}
}
