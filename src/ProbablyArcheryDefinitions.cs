using UnityEngine;

/// <summary>
/// Shared definitions the scene hands over: the archer prefab, the arm material sets and the levels
/// a random start picks from.
/// </summary>
public static class ProbablyArcheryDefinitions
{
	public static GameObject ArcherPrefab;
	public static Material[][] ArmMaterials = new Material[0][];
	public static string[] DumbLevels = new string[0];

	public static Material[] GetArmMaterial (int index)
	{
		if (index < 0 || index >= ArmMaterials.Length)
			return null;
		return ArmMaterials[index];
	}

	public static Material[] GetRandomArmMaterial ()
	{
		return GetArmMaterial (Random.Range (0, ArmMaterials.Length));
	}

	public static Material[] GetNextArmMaterial (Material current)
	{
		for (int i = 0; i < ArmMaterials.Length; i++) {
			if (ArmMaterials[i][0] == current)
				return ArmMaterials[(i + 1) % ArmMaterials.Length];
		}
		return GetArmMaterial (0);
	}

	public static string GetRandomDumbLevel ()
	{
		return DumbLevels[Random.Range (0, DumbLevels.Length)];
	}
}
