// Plain stand-in for the headset SDK's camera rig controller: no headset is attached here, so it
// only keeps an orientation that can be reset.
using UnityEngine;

public class OVRCameraController : MonoBehaviour
{
	/// <summary>The headset's orientation relative to the rig.</summary>
	public Quaternion orientation = Quaternion.identity;

	public void ResetOrientation ()
	{
		orientation = Quaternion.identity;
	}
}
