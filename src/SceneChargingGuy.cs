/*
 * Ends a single charging-guy level from broadcast messages: an explosion loses it and enables
 * endGameSequence, while a death wins it and enables wonGameSequence unless the explosion came
 * first.
 */
using UnityEngine;

public class SceneChargingGuy : MonoBehaviour {
	public Sequence endGameSequence;
	public Sequence wonGameSequence;
	
	public Transform chargingGuyXform;
	
	bool lostLevel;

	void OnEnable () {
		MessageManager.RegisterReceiver ("ChargingGuyExploded", ChargingGuyExploded);
		MessageManager.RegisterReceiver ("ChargingGuyDied", ChargingGuyDied);
	}
	void OnDisable () {
		MessageManager.UnregisterReceiver ("ChargingGuyExploded", ChargingGuyExploded);
		MessageManager.UnregisterReceiver ("ChargingGuyDied", ChargingGuyDied);
	}
	
	void Update () {
		
	}
	
	public void ChargingGuyExploded () {
		lostLevel = true;
		MessageManager.SendMessage ("LostLevel");
		endGameSequence.enabled = true;
	}
	
	/// <summary>
	/// Each death after a win sends WonLevel again, since only the loss flag is checked.
	/// </summary>
	public void ChargingGuyDied () {
		if (lostLevel)
			return;
		
		MessageManager.SendMessage ("WonLevel");
		wonGameSequence.enabled = true;
	}
}
