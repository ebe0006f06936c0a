/*
 * Abstract base for archer weapons: subclasses implement setup, drawing, releasing and firing,
 * while the shared runtime fields hold the draw state.
 */
using UnityEngine;

public abstract class Weapon : MonoBehaviour {
	public float drawSpeed = 1f; // How fast does it draw
	
	/// <summary>
	/// The runtime fields below are NonSerialized, so the inspector neither shows nor saves them
	/// and they start at their defaults.
	/// </summary>
	[System.NonSerialized]
	public Archer parentArcher;
	[System.NonSerialized]
	public Transform rightArm;
	
	[System.NonSerialized]
	public float drawStrength;
	[System.NonSerialized]
	public bool nocked;
	
	[System.NonSerialized]
	public bool playSound = true;
	
	public float shotForce = 50f;
	
	[System.NonSerialized]
	public float previousDrawStrength;
	[System.NonSerialized]
	public float actualDrawStrength;
	
	public abstract void Setup ();
	
	public abstract bool StartDraw ();
	public abstract void ReleaseDraw ();
	public abstract void Fire ();
	
	public abstract bool ApplyDrawChange (float inputAmount);
	public abstract bool SetDraw (float drawAmount, float actualDrawAmount);
}
