/*
 * Loops an object through the menu scene: OnEnable randomizes its x around spawnPos, and once
 * something else moves it past z −140, Update moves it to a random point with x in −45..−15 and z
 * in 9..49.
 */
using UnityEngine;

public class MenuCharger : MonoBehaviour {

	Transform thisTransform;
	
	Vector3 spawnPos = new Vector3(-30, 0, 29);
	float xRange = 15;
	float zRange = 20; 
	
	float zLimit = -140;
	
	void OnEnable()
	{
		thisTransform = transform;
		thisTransform.position = new Vector3(spawnPos.x + Random.Range(-xRange, xRange), spawnPos.y, thisTransform.position.z);
	}
	
	void Update()
	{
		if(thisTransform.position.z < zLimit)
		{
			thisTransform.position = new Vector3(spawnPos.x + Random.Range(-xRange, xRange), spawnPos.y, spawnPos.z + Random.Range(-zRange, zRange));
		}
	}
}
