/*
 * Freezes the attached InteractiveCloth while the game is paused, disabling it on the "Paused"
 * message and re-enabling it on "Unpaused", and listens only while this component is enabled.
 */
using UnityEngine;

[RequireComponent(typeof(InteractiveCloth))]
public class ClothTimescale : MonoBehaviour
{

	private InteractiveCloth cloth;

	void OnEnable () 
	{
		cloth = GetComponent<InteractiveCloth>();
		
		MessageManager.RegisterReceiver("Paused", new MessageManager.ReceiveMessage(Pause));
		MessageManager.RegisterReceiver("Unpaused", new MessageManager.ReceiveMessage(UnPause));
	}

	void OnDisable () 
	{
		MessageManager.UnregisterReceiver("Paused", new MessageManager.ReceiveMessage(Pause));
		MessageManager.UnregisterReceiver("Unpaused", new MessageManager.ReceiveMessage(UnPause));
	}

	void Pause()
	{
		cloth.enabled = false;
	}
	
	void UnPause()
	{
		cloth.enabled = true;
	}
}
