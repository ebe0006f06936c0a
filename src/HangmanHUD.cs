/*
 * Draws the hangman health bar as a quad parented to the main camera, sized to a viewport
 * rectangle, and shrinks it whenever the hangman scene reports a new health value. OnEnable
 * reparents under the camera and measures once. Start subscribes to the scene's health callback,
 * and Update measures again when the camera's pixel width changes. Health is a fraction where 1 is
 * a full bar.
 */
using System;
using UnityEngine;

public class HangmanHUD : MonoBehaviour
{
	public float health = 1f;
	public Rect screenArea = new Rect(0.05f, 0.075f, 0.4f, 0.05f);
	public Transform quad;
	public bool moveRight;
	private float scaleX = 1f;
	private float scaleY = 1f;
	private Vector3 topLeft;
	private Vector3 bottomRight;
	private float centerX;
	private float zOffset = 0.5f;
	[NonSerialized]
	public Transform thisTransform;
	private Vector3 localPosition = default(Vector3);
	private Camera currentCamera;
	private float previousCameraWidth;
	
	private void OnEnable()
	{
		thisTransform = base.transform;
		Setup();
	}
	
	private void Start()
	{
		((HangmanScene)UnityEngine.Object.FindObjectOfType(typeof(HangmanScene))).healthChangedCallback += SetHealth;
	}
	
	private void Setup()
	{
		currentCamera = Camera.main;
		thisTransform.parent = currentCamera.transform;
		thisTransform.localPosition = Vector3.zero;
		thisTransform.localRotation = Quaternion.identity;
		previousCameraWidth = currentCamera.pixelWidth;
		quad.parent = thisTransform;
		CalculateConstants();
		SetupQuadTransform();
	}
	
	private void Update()
	{
		if (previousCameraWidth != currentCamera.pixelWidth)
		{
			previousCameraWidth = currentCamera.pixelWidth;
			CalculateConstants();
			SetupQuadTransform();
		}
	}
	
	[ContextMenu("Calculate Constants")]
	private void CalculateConstants()
	{
		// Viewport y grows upward while screenArea is measured from the top, hence 1 minus y; both
		// corners sit zOffset in front of the camera and are stored in this transform's local
		// space.
		topLeft = thisTransform.InverseTransformPoint(Camera.main.ViewportToWorldPoint(new Vector3(screenArea.xMin, 1f - screenArea.yMin, zOffset)));
		bottomRight = thisTransform.InverseTransformPoint(Camera.main.ViewportToWorldPoint(new Vector3(screenArea.xMax, 1f - screenArea.yMax, zOffset)));
		scaleX = bottomRight.x - topLeft.x;
		scaleY = topLeft.y - bottomRight.y;
		centerX = topLeft.x + (bottomRight.x - topLeft.x) * 0.5f;
		localPosition.y = topLeft.y - (topLeft.y - bottomRight.y) * 0.5f;
		localPosition.z = topLeft.z;
		quad.rotation = Quaternion.LookRotation(Camera.main.transform.forward, Camera.main.transform.up);
	}
	
	[ContextMenu("Setup Quad Transform")]
	private void SetupQuadTransform()
	{
		// The bar stays anchored at one edge: with moveRight false and health 0.5, x lies halfway
		// between the left edge and the centre and the width is halved, so the left edge does not
		// move.
		localPosition.x = Mathf.Lerp((!moveRight) ? topLeft.x : bottomRight.x, centerX, health);
		quad.localPosition = localPosition;
		quad.localScale = new Vector3(scaleX * health, scaleY, 1f);
	}
	
	private void SetHealth(float health)
	{
		this.health = health;
		SetupQuadTransform();
	}
}
