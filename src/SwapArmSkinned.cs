/*
 * Switches a character between skinned and static arm and bow objects, hiding one set before
 * showing the other; HordeScene calls these on every instance.
 */
using UnityEngine;

public class SwapArmSkinned : MonoBehaviour {
	public GameObject skinnedArms;
	public GameObject staticArms;
	public GameObject skinnedBows;
	public GameObject staticBow;

	public void ShowSkinnedArms () {
		staticArms.SetActive (false);
		skinnedArms.SetActive (true);
		
		staticBow.SetActive (false);
		skinnedBows.SetActive (true);
	}
	
	public void ShowStaticArms () {
		skinnedArms.SetActive (false);
		staticArms.SetActive (true);
		
		skinnedBows.SetActive (false);
		staticBow.SetActive (true);
	}
}
