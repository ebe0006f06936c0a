/*
 * Fires a gun at a fixed rate while shooting is on. Each shot spawns the shot-audio object and
 * shows the muzzle flare, turned and scaled at random, for 0.05 seconds.
 */
using UnityEngine;

public class GunFire : MonoBehaviour {
	public GameObject flareObject;
	public GameObject shotAudio;
	public float shootRate = 0.25f;
	
	Transform flareTransform;
	float timeUntilShoot;
	
	public bool shooting;
	
	void OnEnable () {
		flareTransform = flareObject.transform;
	}
	
	void Update () {
		if (timeUntilShoot > 0f) {
			timeUntilShoot -= Time.deltaTime;
		}
		
		if (shooting && timeUntilShoot <= 0f) {
			// Carrying the overshoot keeps the rate even, e.g. -0.01 left over gives 0.24 until
			// the next shot; at most one shot happens per frame.
			timeUntilShoot = shootRate + timeUntilShoot;
			Shoot ();
		}
	}

	public void HideFlare () {
		flareObject.SetActive (false);
	}

	public void Shoot () {
		Instantiate (shotAudio, flareTransform.position, Quaternion.identity);
		// Rotate Flare
		flareTransform.Rotate (0f, Random.Range (0f, 360f), 0f);
		// Scale
		float scale = Random.Range (0.8f, 1.2f);
		flareTransform.localScale = new Vector3 (scale, scale, scale);
		flareObject.SetActive (true);
		Invoke ("HideFlare", 0.05f);
	}
	
	public void StartShooting () {
		shooting = true;
		timeUntilShoot = 0f;
	}
	public void StopShooting () {
		shooting = false;
	}
}
