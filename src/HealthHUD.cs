/*
 * Draws one side's health bar in a siege match as a quad parented to the main camera, sized to a
 * viewport rectangle. OnEnable reparents and measures once, and Start subscribes to side 1 or side
 * 2 health changes on the current multiplayer setup. The bar is measured only at setup, so later
 * resolution changes do not resize it.
 */
using System;
using UnityEngine;

public class HealthHUD : MonoBehaviour
{
	public float health = 1f;
	public Rect screenArea = new Rect(0.05f, 0.075f, 0.4f, 0.05f);
	public Transform quad;
	public bool moveRight;
	public bool connectToSide1 = true;
	private float scaleX = 1f;
	private float scaleY = 1f;
	private Vector3 topLeft;
	private Vector3 bottomRight;
	private float centerX;
	private float zOffset = 0.5f;
	private Camera currentCamera;
	[NonSerialized]
	public Transform thisTransform;
	private Vector3 localPosition = default(Vector3);
	
	private void OnEnable()
	{
		thisTransform = base.transform;
		Setup();
	}
	
	private void Start()
	{
		// The cast requires the current setup to be a MultiplayerSiegeSetup; any other setup type
		// throws InvalidCastException here.
		if (connectToSide1)
		{
			((MultiplayerSiegeSetup)MultiplayerSetup.CurrentMultiplayerSetup).side1HealthChangedCallback += SetHealth;
		}
		else
		{
			((MultiplayerSiegeSetup)MultiplayerSetup.CurrentMultiplayerSetup).side2HealthChangedCallback += SetHealth;
		}
	}
	
	private void Setup()
	{
		currentCamera = Camera.main;
		thisTransform.parent = currentCamera.transform;
		thisTransform.localPosition = Vector3.zero;
		thisTransform.localRotation = Quaternion.identity;
		quad.parent = thisTransform;
		CalculateConstants();
		SetupQuadTransform();
	}
	
	[ContextMenu("Calculate Constants")]
	private void CalculateConstants()
	{
		// Viewport y is flipped because screenArea is measured from the top; the corners are taken
		// zOffset in front of the camera, in local space.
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
		// With health h the width is h times the full width and x moves from the anchored edge
		// toward the centre, so the anchored edge stays put: h = 0 gives zero width at that edge.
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
