/*
 * Points the camera at a new render texture twice its pixel size, destroyed again on disable. When
 * useOtherCamerasRT is set, a coroutine then destroys it and switches the camera to otherCamera's
 * texture once the current frame ends; that texture stays otherCamera's and is not destroyed here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class RenderToRT : MonoBehaviour 
{
	public bool useOtherCamerasRT;
	public Camera otherCamera;
	
	void Awake ()
	{
	}
		
	void OnEnable ()
	{
		if (useOtherCamerasRT)
		{
			StartCoroutine(SetRTToOther());
		}
			
		RenderTexture rt = new RenderTexture((int) (camera.pixelWidth * 2.0f), (int)(camera.pixelHeight * 2.0f), 24);
		rt.antiAliasing = QualitySettings.antiAliasing;
		camera.targetTexture = rt;
	}
		
	void OnDisable ()
	{
		if (camera.targetTexture && !useOtherCamerasRT)
		{
			DestroyImmediate (camera.targetTexture);
		}
	}
	
	IEnumerator SetRTToOther ()
	{
		if (!useOtherCamerasRT)
		{
			yield break;
		}
		
		yield return new WaitForEndOfFrame();

		
		Destroy (camera.targetTexture);
		camera.targetTexture = otherCamera.targetTexture;
	}

}
