/*
 * Runs the hangman round. After StartGameplay, a coroutine grows the balloon over timeLimit
 * seconds while draining health, and the round is lost when time runs out or headHit is set.
 * RopeHit wins the round if it was not already lost.
 */
using UnityEngine;
using System.Collections;

public class HangmanScene : MonoBehaviour {
	public Transform balloon;
	public float timeLimit = 10f;
	public float minScale = 0.5f;
	public float maxScale = 1.5f;
	public GameObject balloonParticlesGO;
	public AudioSource balloonPop;
	bool ropeHit;
	bool lostLevel;
	
	/// <summary>
	/// Not used.
	/// </summary>
	Vector3 startPos = new Vector3 (0f, 1.785952f, -0.0168048f);
	Vector3 endPos = new Vector3 (0f, 2f, -0.0168048f);

	public UISlider healthPanel;
	public delegate void HealthChanged (float health);
	public HealthChanged healthChangedCallback;

	public bool headHit;
	
	public void StartGameplay () {
		StartCoroutine (BalloonScale ());
	}
	
	IEnumerator BalloonScale () {
		float timeStarted = Time.time;
		float progress = 0f;
		while (progress < 1f) {
			if (ropeHit == true) {
				yield break;
			}
			
			if (headHit == true) {
				progress = 1f;
				break;
			}
			
			// Example: timeLimit 10 with 4 s elapsed gives progress 0.4, scale Lerp(0.5, 1.5, 0.4)
			// = 0.9 and health 0.6.
			progress = (Time.time - timeStarted) / timeLimit;
			if (progress > 1f) {
				break;
			}
			
			balloon.localScale = Vector3.one * Mathf.Lerp (minScale, maxScale, progress);
			
			healthPanel.sliderValue = 1f - progress;
			if (healthChangedCallback != null) healthChangedCallback (1f - progress);
			
			yield return 0;
		}
		
		// A rope hit during the final step still skips the losing steps below.
		if (ropeHit) {
			yield break;
		}
		
		lostLevel = true;
		
		// Send a message saying can't win anymore
		MessageManager.SendMessage ("LostLevel");
		
		progress = 1f;
		
		balloonPop.Play ();
		healthPanel.sliderValue = 0f;
		if (healthChangedCallback != null) healthChangedCallback (0f);
		balloonParticlesGO.SetActive (true);
		balloon.gameObject.SetActive (false);
	}
	
	public void RopeHit () {
		ropeHit = true;
		
		// Once the balloon has popped, cutting the rope no longer wins; ropeHit also makes the
		// coroutine quit on its next step.
		if (!lostLevel) {
			// We won the level, stop running our special level
			MessageManager.SendMessage ("WonLevel");
			StopCoroutine ("BalloonScale");
			balloon.localScale = Vector3.one * minScale;
		}
	}
}
