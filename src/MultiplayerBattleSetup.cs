/*
 * Spawns the local archer over TNet at start: the host at the origin, a client six units along z,
 * turned to face the host.
 */
using UnityEngine;

public class MultiplayerBattleSetup : MultiplayerSetup
{
	private void Start()
	{
		if (TNManager.isHosting)
		{
			TNManager.Create(ProbablyArcheryDefinitions.ArcherPrefab, new Vector3(0f, 0f, 0f), Quaternion.identity);
		}
		else
		{
			TNManager.Create(ProbablyArcheryDefinitions.ArcherPrefab, new Vector3(0f, 0f, 6f), Quaternion.Euler(0f, 180f, 0f));
		}
	}
}
