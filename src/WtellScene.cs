/*
 * Runs a level's outcome and presentation through MessageManager messages. It keeps a set of
 * camera image effects on or off as a group, turning them on when paused or when the level ends,
 * and off on unpause once gameplay has started. A charging guy's death sends LostLevel, while a
 * target apple hit sends WonLevel after half a second unless the level was lost meanwhile, and the
 * matching Sequence component is enabled. ThrowBottle releases a held rigidbody and launches it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WtellScene : MonoBehaviour
{
	public Sequence wonSequence;
	public Sequence lostSequence;
	
	public Rigidbody throwBottle;

	private bool gameplayStarted = false;

	//Camera effects stuff
	public List<Behaviour> cameraEffects = new List<Behaviour>(10);
	/// <summary>
	/// These inspector-filled lists are switched together with cameraEffects; OnEnable and
	/// SettingsChanged add found effects only to cameraEffects.
	/// </summary>
	public List<SepiaToneEffect> cameraEffectsST = new List<SepiaToneEffect>(10);
	public List<ColorCorrectionCurves> cameraEffectsCCC = new List<ColorCorrectionCurves>(10);
	public List<Vignetting> cameraEffectsV = new List<Vignetting>(10);
	public List<NoiseEffect> cameraEffectsN = new List<NoiseEffect>(10);
	/// <summary>
	/// Remembers the last group state so SettingsChanged can reapply it after rescanning the scene.
	/// </summary>
	private bool effectsEnabled = true;
	
	private bool lostLevel = false;
	
	private void OnEnable()
	{
		cameraEffects.AddRange((Behaviour[])FindObjectsOfType(typeof(SepiaToneEffect)));
		cameraEffects.AddRange((Behaviour[])FindObjectsOfType(typeof(ColorCorrectionCurves)));
		cameraEffects.AddRange((Behaviour[])FindObjectsOfType(typeof(Vignetting)));
		cameraEffects.AddRange((Behaviour[])FindObjectsOfType(typeof(NoiseEffect)));

		MessageManager.RegisterReceiver("ChargingGuyDied", new MessageManager.ReceiveMessage(ChargingGuyDied));
		MessageManager.RegisterReceiver("WonLevel", new MessageManager.ReceiveMessage(WonLevel));
		MessageManager.RegisterReceiver("LostLevel", new MessageManager.ReceiveMessage(LostLevel));
		MessageManager.RegisterReceiver("TargetAppleHit", new MessageManager.ReceiveMessage(TargetAppleHit));
		MessageManager.RegisterReceiver("Paused", new MessageManager.ReceiveMessage(Paused));
		MessageManager.RegisterReceiver("Unpaused", new MessageManager.ReceiveMessage(Unpaused));
		MessageManager.RegisterReceiver("GameplayStart", new MessageManager.ReceiveMessage(GameplayStart));
		MessageManager.RegisterReceiver("SettingChanged", new MessageManager.ReceiveMessage(SettingsChanged));
	}

	private void OnDisable()
	{
		// Mirrors the eight registrations in OnEnable, one for one.
		MessageManager.UnregisterReceiver("ChargingGuyDied", new MessageManager.ReceiveMessage(ChargingGuyDied));
		MessageManager.UnregisterReceiver("WonLevel", new MessageManager.ReceiveMessage(WonLevel));
		MessageManager.UnregisterReceiver("LostLevel", new MessageManager.ReceiveMessage(LostLevel));
		MessageManager.UnregisterReceiver("TargetAppleHit", new MessageManager.ReceiveMessage(TargetAppleHit));
		MessageManager.UnregisterReceiver("Paused", new MessageManager.ReceiveMessage(Paused));
		MessageManager.UnregisterReceiver("Unpaused", new MessageManager.ReceiveMessage(Unpaused));
		MessageManager.UnregisterReceiver("GameplayStart", new MessageManager.ReceiveMessage(GameplayStart));
		MessageManager.UnregisterReceiver("SettingChanged", new MessageManager.ReceiveMessage(SettingsChanged));
	}
	
	public void DisableEffects()
	{
		effectsEnabled = false;
		
		for(int x = 0; x < cameraEffects.Count; ++x)
		{
			cameraEffects[x].enabled = false;
		}
		
		for(int x = 0; x < cameraEffectsST.Count; ++x)
		{
			cameraEffectsST[x].enabled = false;
		}
		
		for(int x = 0; x < cameraEffectsN.Count; ++x)
		{
			cameraEffectsN[x].enabled = false;
		}
		
		for(int x = 0; x < cameraEffectsCCC.Count; ++x)
		{
			cameraEffectsCCC[x].enabled = false;
		}

		for(int x = 0; x < cameraEffectsV.Count; ++x)
		{
			cameraEffectsV[x].enabled = false;
		}
	}
	
	public void EnableEffects()
	{
		effectsEnabled = true;
		
		for(int x = 0; x < cameraEffects.Count; ++x)
		{
			cameraEffects[x].enabled = true;
		}
		
		for(int x = 0; x < cameraEffectsST.Count; ++x)
		{
			cameraEffectsST[x].enabled = true;
		}
		
		for(int x = 0; x < cameraEffectsN.Count; ++x)
		{
			cameraEffectsN[x].enabled = true;
		}
		
		for(int x = 0; x < cameraEffectsCCC.Count; ++x)
		{
			cameraEffectsCCC[x].enabled = true;
		}

		for(int x = 0; x < cameraEffectsV.Count; ++x)
		{
			cameraEffectsV[x].enabled = true;
		}
	}
	
	public void GameplayStart()
	{
		gameplayStarted = true;
	}
	
	private void SettingsChanged()
	{
		// Effect components found now join the list, and the remembered on or off state is then
		// applied to the whole group, whatever state the setting change left them in.
		cameraEffects.AddRange((Behaviour[])FindObjectsOfType(typeof(SepiaToneEffect)));
		cameraEffects.AddRange((Behaviour[])FindObjectsOfType(typeof(ColorCorrectionCurves)));
		cameraEffects.AddRange((Behaviour[])FindObjectsOfType(typeof(Vignetting)));
		cameraEffects.AddRange((Behaviour[])FindObjectsOfType(typeof(NoiseEffect)));

		if(effectsEnabled)
			EnableEffects();
		else
			DisableEffects();
	}

	public void ThrowBottle()
	{
		throwBottle.transform.parent = null;
		throwBottle.isKinematic = false;

		// The velocity is applied one frame later by the coroutine.
		StartCoroutine(ThrowBottlForce());
	}
	
	public IEnumerator ThrowBottlForce()
	{
		yield return 0;

		// (40, 15, 20) × 0.5 gives (20, 7.5, 10).
		throwBottle.velocity = new Vector3(40.0f, 15.0f, 20.0f) * 0.5f;
	}
	
	public void WonLevel()
	{
		EnableEffects();
		// Effects are turned on before the outcome sequence plays.
		wonSequence.enabled = true;
	}

	public void LostLevel()
	{
		EnableEffects();
		lostSequence.enabled = true;
	}
	
	/// <summary>
	/// The charging guy died....
	/// </summary>
	public void ChargingGuyDied()
	{
		// Notify our stuff we lost
		MessageManager.SendMessage("LostLevel");
		
		// set a state so we don't notify for a good hit later
		lostLevel = true;
	}

	public void TargetAppleHit()
	{
		// Once the level is lost, apple hits no longer count.
		if(lostLevel)
			return;

		StartCoroutine(CheckWonLevel());
	}

	private IEnumerator CheckWonLevel()
	{
		// The half-second wait lets a loss in that window take precedence: a hit at 0 s followed
		// by a death at 0.3 s sets lostLevel, so no WonLevel is sent.
		yield return new WaitForSeconds(0.5f);

		// Still won and havent lost since this coroutine started
		if(!lostLevel)
		{
			MessageManager.SendMessage("WonLevel");
		}
	}

	public void Paused()
	{
		EnableEffects();
	}
	
	public void Unpaused()
	{
		// Before GameplayStart has arrived, unpausing leaves the effects on.
		if(gameplayStarted)
			DisableEffects();
	}

}
