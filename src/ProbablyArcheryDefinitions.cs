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
		return null;
	}

	public static Material[] GetRandomArmMaterial ()
	{
		return null;
	}

	public static Material[] GetNextArmMaterial (Material current)
	{
		return null;
	}

	public static string GetRandomDumbLevel ()
	{
		return string.Empty;
	}
}
