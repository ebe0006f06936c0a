/*
 * Draws another camera's target texture into half of the screen just before this camera renders.
 * It uses the right half when the object's name contains Right, and the left half otherwise. The
 * rectangle is sized to this camera's pixel dimensions and is rebuilt whenever a SettingChanged
 * message arrives.
 */
using UnityEngine;

public class DrawRT : MonoBehaviour {
	public Camera rtFromCamera;
	
	Rect screenRect;
	
	bool right;
	
	void OnEnable () {
		right = name.Contains ("Right");
		
		SetupRect ();
		
		MessageManager.RegisterReceiver ("SettingChanged", SetupRect);
	}
	
	void OnDisable () {
		MessageManager.UnregisterReceiver ("SettingChanged", SetupRect);
	}
	
	void SetupRect () {
		screenRect = new Rect (right ? camera.pixelWidth : 0f, 0f, camera.pixelWidth, camera.pixelHeight);
	}
	
	void OnPreRender () {
		// Depending on stereo setting, draw the left/right camera one
		RenderTexture renderTexture = rtFromCamera.targetTexture;
		
		Graphics.DrawTexture (screenRect, renderTexture);
	}
}
