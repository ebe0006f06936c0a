/*
 * Runs a scripted scene. Public methods throw and swap crossbows, set enemy and hero speeds, pose
 * arm joints and force arrow handling, while message receivers handle gameplay start and the
 * charging enemy's death. The wonLevel and lostLevel flags let whichever ending comes first stand:
 * a kill stops the timed final volley, and a finished volley blocks the win.
 */
using UnityEngine;
using System.Collections;

public class RamboScene : MonoBehaviour {
	public PathFollower enemyFollower;
	public PathFollower ramboFollower;
	public Archer ramboArcher;
	public GameObject bigCrossbow;
	public GameObject smallCrossbow;
	GunFire smallGunFire;
	public VideoPlayer videoPlayer;
	public Sequence endSequence;
	public BodyJoint lClav;
	public BodyJoint lUpperArm;
	public BodyJoint lForearm;
	public BodyJoint lHand;
	public BodyJoint rClav;
	public BodyJoint rUpperArm;
	public BodyJoint rForearm;
	public BodyJoint rHand;
	public GameObject deadArcher;
	public GameObject[] lastEffects;
	public GameObject[] startHelp;
	bool wonLevel;
	bool lostLevel;

	/// <summary>
	/// The receivers are removed in OnDisable, so a disabled scene stops reacting to these
	/// messages.
	/// </summary>
	void  OnEnable (){
		MessageManager.RegisterReceiver("ChargingGuyDied", ChargingGuyDied);
		MessageManager.RegisterReceiver("GameplayStart", GameplayStart);
		smallGunFire = smallCrossbow.GetComponent<GunFire>();
	}

	void  OnDisable (){
		MessageManager.UnregisterReceiver("ChargingGuyDied", ChargingGuyDied);
		MessageManager.UnregisterReceiver("GameplayStart", GameplayStart);
	}

	public void  FirstShoot (){
	}

	public void  ThrowGun (){
		bigCrossbow.transform.parent = null;
		// Detaching the crossbow and making it non-kinematic hands it to physics before the push
		// along the enemy's right axis.
		bigCrossbow.rigidbody.isKinematic = false;
		bigCrossbow.rigidbody.AddForce(enemyFollower.transform.right * 385);
	}

	public void  GrabSmallGun (){
		smallCrossbow.renderer.enabled = true;
	}

	public void  SecondShoot (){
	}

	public void  ThirdShoot (){
	}

	public void  EnemyRun (){
		enemyFollower.maxSpeed = 7;
	}

	public void  RamboLastMove (){
		ramboFollower.maxSpeed = 2;
	}

	/// <summary>
	/// All sixteen values are written first, and SetJointRotations is called once afterwards.
	/// </summary>
	public void  SetJointsForFire (){
		lClav.currentRotationX = 17.87f;
		lClav.currentRotationY = -10.6f;
		lUpperArm.currentRotationX = -14.77f;
		lUpperArm.currentRotationY = 0.0f;
		lForearm.currentRotationX = 0.0f;
		lForearm.currentRotationY = -1.07f;
		lHand.currentRotationX = 16.02f;
		lHand.currentRotationY = 1.3f;
		rClav.currentRotationX = -3.26f;
		rClav.currentRotationY = -1.17f;
		rUpperArm.currentRotationX = -6.9f;
		rUpperArm.currentRotationY = 0.0f;
		rForearm.currentRotationX = 0.0f;
		rForearm.currentRotationY = -46.876f;
		rHand.currentRotationX = -3.56f;
		rHand.currentRotationY = 21.89f;
		ramboArcher.SetJointRotations();
	}

	public void  GrabArrow (){
		ramboArcher.forceArrowGrab = true;
	}

	public void  NockArrow (){
		ramboArcher.forceDraw = true;
	}

	public void  GameplayStart (){
		for (int i = 0; i < startHelp.Length; i++)
		{
			startHelp[i].SetActive(true);
		}
		StartCoroutine(WaitForPlayerToPressKeys());
	}

	/// <summary>
	/// Polls each frame until Fire1 or Fire2 goes above 0.2 or space is held. It then releases the
	/// forced grab and draw and hides the help objects.
	/// </summary>
	IEnumerator WaitForPlayerToPressKeys (){
		while((Input.GetAxis("Fire1") <= 0.2f) && (Input.GetAxis("Fire2") <= 0.2f) && !Input.GetKey(KeyCode.Space))
		{
			yield return 0;
		}
		ramboArcher.forceArrowGrab = false;
		ramboArcher.forceDraw = false;
		for (int i = 0; i < startHelp.Length; i++)
		{
			startHelp[i].SetActive(false);
		}
	}

	public void  ChargingGuyDied (){
		// The enemy stops following its path even if the level is already lost. In that case only
		// the win message and the end sequence are skipped.
		enemyFollower.enabled = false;
		if(lostLevel)
		{
			return;
		}
		wonLevel = true;
		MessageManager.SendMessage("WonLevel");
		endSequence.enabled = true;
	}

	public void  LastShoot (){
		StartCoroutine(LastShootSequence());
	}

	/// <summary>
	/// Fires six shots, the first at 2 s and then every 3 s, the last at 17 s, each turning on the
	/// matching effect, so lastEffects needs six entries. A win during any wait ends the volley.
	/// </summary>
	IEnumerator LastShootSequence (){
		yield return new WaitForSeconds(2.0f);
		if(wonLevel)
		{
			yield break;
		}
		smallGunFire.Shoot();
		lastEffects[0].SetActive(true);
		yield return new WaitForSeconds(3.0f);
		if(wonLevel)
		{
			yield break;
		}
		smallGunFire.Shoot();
		lastEffects[1].SetActive(true);
		yield return new WaitForSeconds(3f);
		if(wonLevel)
		{
			yield break;
		}
		smallGunFire.Shoot();
		lastEffects[2].SetActive(true);
		yield return new WaitForSeconds(3.0f);
		if(wonLevel)
		{
			yield break;
		}
		smallGunFire.Shoot();
		lastEffects[3].SetActive(true);
		yield return new WaitForSeconds(3.0f);
		if(wonLevel)
		{
			yield break;
		}
		smallGunFire.Shoot();
		lastEffects[4].SetActive(true);
		yield return new WaitForSeconds(3.0f);
		if(wonLevel)
		{
			yield break;
		}
		smallGunFire.Shoot();
		lastEffects[5].SetActive(true);
		lostLevel = true;
		MessageManager.SendMessage("LostLevel");
		deadArcher.SetActive(true);
		ramboArcher.gameObject.SetActive(false);
		endSequence.enabled = true;
	}
}
