/*
 * Runs a two-sided siege match. The local player picks a side in the on-screen menu, which spawns
 * their archer, and the hosting peer then spawns warriors on each side's waypoint paths and
 * powerups on timers. Side health is static, so DamageSide can be called from anywhere and reaches
 * the active setup through CurrentMultiplayerSetup to fire that side's callback. The lower of the
 * two health values shortens both the warrior and the powerup intervals.
 */
using UnityEngine;

public class MultiplayerSiegeSetup : MultiplayerSetup {
	
	public delegate void Side1HealthChanged(float health);
	public delegate void Side2HealthChanged(float health);
	
	public Transform[] side1SpawnPoints;
	public Transform[] side2SpawnPoints;
	
	public GameObject[] side1Warriors;
	public GameObject[] side2Warriors;
	
	public WaypointPath[] side1Path;
	[System.NonSerialized]
	public int path1Index;
	public WaypointPath[] side2Path;
	[System.NonSerialized]
	public int path2Index;
	
	private float timeBetweenSide1Spawn = 10;
	private float timeBetweenSide1SpawnEnd = 2;
	private float timeUntilSide1Spawn = 2;
	private float timeBetweenSide2Spawn = 10;
	private float timeBetweenSide2SpawnEnd = 2;
	private float timeUntilSide2Spawn = 2;
	public bool warriorCreated = true;
	
	public bool lastWarriorWasSide1 = false;
	
	public PowerupSpawnArea powerUpArea;
	public GameObject[] powerups;
	public float[] powerupFrequencyStart = new float[] {20, 40};
	public float[] powerupFrequencyEnd = new float[] {5, 15};
	private float timeUntilPowerup;
	
	public Side1HealthChanged side1HealthChangedCallback;
	public Side2HealthChanged side2HealthChangedCallback;
	
	/// <summary>
	/// Static values outlive scene loads, which is why Start resets them. A value of 1 is full
	/// health, and each DamageSide call removes 0.02, so 50 hits take a side from 1 to 0.
	/// </summary>
	private static float Side1Health = 1;
	private static float Side2Health = 1;
		
	private void Start ()
	{
		Side1Health = 1f;
		Side2Health = 1f;
		GameManager.InMenu = true;
		float len = side1Path[0].Length;
		len = side1Path[1].Length;
		len = side2Path[0].Length;
		len = side2Path[1].Length;
		
		timeUntilPowerup = Random.Range(powerupFrequencyStart[0], powerupFrequencyStart[1]);
	}
	
	private void Update ()
	{
		// PlayerSide is set by OnGUI, and PlayerSpawned stops the archer from being created a
		// second time.
		if (!PlayerSpawned && PlayerSide != 0)
		{
			PlayerSpawned = true;
			GameManager.InMenu = false;
			TNManager.Create(ProbablyArcheryDefinitions.ArcherPrefab, Vector3.zero, Quaternion.identity);
		}
		
		// Only the hosting peer runs the warrior and powerup timers.
		if (TNManager.isHosting)
		{
			timeUntilSide1Spawn -= Time.deltaTime;
			if (warriorCreated && timeUntilSide1Spawn <= 0)
			{
				// Lerps from 2 s at zero health to 10 s at full health, using the weaker side's
				// health, so 0.5 gives 6 s. Mathf.Lerp clamps, so health below 0 still gives 2 s.
				// Any overshoot left in the timer carries into the next interval.
				timeUntilSide1Spawn = Mathf.Lerp(timeBetweenSide1SpawnEnd, timeBetweenSide1Spawn, Mathf.Min(Side1Health, Side2Health)) + timeUntilSide1Spawn;	//if this is negative, we dont want to lose time?
				lastWarriorWasSide1 = true;
				// This blocks spawns for both sides until warriorCreated is set true again;
				// lastWarriorWasSide1 records which side the pending warrior belongs to.
				warriorCreated = false;
				path1Index ++;
				// The index is incremented before use, so spawns alternate between path 1 and path
				// 0, starting with path 1.
				path1Index = path1Index % 2;
				TNManager.Create(side1Warriors[0], side1Path[path1Index].GetPositionFast(0), side1Path[path1Index].GetRotationAtPoint(0));
			}
			
			timeUntilSide2Spawn -= Time.deltaTime;
			if (warriorCreated && timeUntilSide2Spawn <= 0)
			{
				timeUntilSide2Spawn = Mathf.Lerp(timeBetweenSide2SpawnEnd, timeBetweenSide2Spawn, Mathf.Min(Side1Health, Side2Health)) + timeUntilSide2Spawn;	//if this is negative, we dont want to lose time?
				lastWarriorWasSide1 = false;
				warriorCreated = false;
				path2Index ++;
				path2Index = path2Index % 2;
				TNManager.Create(side2Warriors[0], side2Path[path2Index].GetPositionFast(1), side2Path[path2Index].GetRotationAtPoint(1));
			}
			
			timeUntilPowerup -= Time.deltaTime;
			if (timeUntilPowerup <= 0)
			{
				// Both ends of the random range shrink with the weaker side's health: 20–40 s at
				// full, 12.5–27.5 s at 0.5 and 5–15 s at zero.
				timeUntilPowerup = Random.Range(Mathf.Lerp(powerupFrequencyEnd[0], powerupFrequencyStart[0], Mathf.Min(Side1Health, Side2Health)), Mathf.Lerp(powerupFrequencyEnd[1], powerupFrequencyStart[1], Mathf.Min(Side1Health, Side2Health))) + timeUntilPowerup;	//if this is negative, we dont want to lose time?
				TNManager.Create(powerups[Random.Range(0, powerups.Length)], powerUpArea.GetPowerupPoint(), Quaternion.Euler(0, Random.Range(0f, 360f), 0));
			}
		}
	}
	
	private void OnGUI ()
	{
		// Buttons or keys 1 and 2 are shown only until a side is chosen; Update then spawns the
		// archer.
		if (PlayerSide == 0)
		{
			GUILayout.Label("Pick a side");
			if (GUILayout.Button("Side 1") || Input.GetKeyUp(KeyCode.Alpha1))
			{
				PlayerSide = 1;
			}
			else if (GUILayout.Button("Side 2") || Input.GetKeyUp(KeyCode.Alpha2))
			{
				PlayerSide = 2;
			}
		}
	}
	
	public override void SetPlayer ()
	{
		Transform spawnArea;
		int index = Random.Range(0, side1SpawnPoints.Length);
		if (PlayerSide == 1)
		{
			spawnArea = side1SpawnPoints[index];
		}
		else
		{
			spawnArea = side2SpawnPoints[index];
		}
		// Parenting and zeroing the local pose puts the archer exactly on the spawn point and
		// makes it follow that point.
		GameManager.PlayerArcherObject.transform.parent = spawnArea;
		GameManager.PlayerArcherObject.transform.localRotation = Quaternion.identity;
		GameManager.PlayerArcherObject.transform.localPosition = Vector3.zero;
		GameManager.PlayerArcher.canDodge = true;
		GameManager.PlayerArcher.multiplayerSide = PlayerSide;
		GameManager.PlayerArcher.spawnPoint = index;
		CameraManager.ResetRiftOrientation(0);
	}
	
	public override void SetOtherPlayer(Archer archer, int side, int spawnPoint)
	{
		Transform spawnArea;
		if (side == 1)
		{
			spawnArea = side1SpawnPoints[spawnPoint];
		}
		else
		{
			spawnArea = side2SpawnPoints[spawnPoint];
		}
		archer.thisTransform.parent = spawnArea;
		archer.thisTransform.localRotation = Quaternion.identity;
		archer.thisTransform.localPosition = Vector3.zero;
	}
	
	public static void DamageSide (bool side1)
	{
		if (side1)
		{
			// The cast requires the current setup to be a siege setup with this callback assigned.
			Side1Health -= 0.02f;
			((MultiplayerSiegeSetup)CurrentMultiplayerSetup).side1HealthChangedCallback(Side1Health);
		}
		else
		{
			Side2Health -= 0.02f;
			((MultiplayerSiegeSetup)CurrentMultiplayerSetup).side2HealthChangedCallback(Side2Health);
		}
	}
}
