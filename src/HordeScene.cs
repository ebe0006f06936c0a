/*
 * Tracks a horde level from broadcast messages: any ChargingGuyExploded loses it, and it is won
 * once ChargingGuyDied has arrived numGuys (22) times with no loss first. Each outcome sends
 * LostLevel or WonLevel and enables the matching Sequence. The public helpers apply one action to
 * every arm swapper, archer or balloon exploder.
 */
using UnityEngine;

public class HordeScene : MonoBehaviour {
	public Sequence wonSequence;
	public Sequence lostSequence;
	
	int numGuys = 22;
	public int numDead;
	
	bool lost;
	
	public SwapArmSkinned[] swapArms;
	public BalloonExploder[] balloonExploders;
	public PathFollower pathFollower;
	
	void OnEnable () {
		MessageManager.RegisterReceiver ("ChargingGuyExploded", ChargingGuyExploded);
		MessageManager.RegisterReceiver ("ChargingGuyDied", ChargingGuyDied);		
	}
	void OnDisable () {
		MessageManager.UnregisterReceiver ("ChargingGuyExploded", ChargingGuyExploded);
		MessageManager.UnregisterReceiver ("ChargingGuyDied", ChargingGuyDied);
	}
	
	public void SetArmsSkinned () {
		for (int i = 0; i < swapArms.Length; i++) {
			swapArms[i].ShowSkinnedArms ();
		}
	}
	
	public void SetArmsStatic () {
		for (int i = 0; i < swapArms.Length; i++) {
			swapArms[i].ShowStaticArms ();
		}
	}
	
	public void AllowControl () {
		Archer[] allArchers = FindObjectsOfType (typeof (Archer)) as Archer[];
		for (int i = 0; i < allArchers.Length; i++) {
			allArchers[i].AllowControl ();
		}
	}
	
	public void DoExploding () {
		for (int i = 0; i < balloonExploders.Length; i++) {
			balloonExploders[i].Explode ();
		}
	}
	
	void ChargingGuyExploded () {
		// We lost the level
		
		MessageManager.SendMessage ("LostLevel");
		lost = true;
		lostSequence.enabled = true;
	}
	
	void ChargingGuyDied () {
		if (lost == true)
			return;
		
		numDead++;
		// Checking for equality fires the win only once, on exactly the 22nd death.
		if (numDead == numGuys) {
			// We won the level
			MessageManager.SendMessage ("WonLevel");
			wonSequence.enabled = true;
		}
	}
	
	public void StopPathFollower () {
		pathFollower.StopPath ();
	}
}
