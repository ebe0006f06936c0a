/*
 * Replaces the camera's output with rtFromCamera's render texture, copied straight through; with
 * no texture set the camera's own image passes unchanged.
 */
using UnityEngine;


public class RenderRTToScreen1 : MonoBehaviour 
{
	public RenderTexture rt;
	
	public Camera rtFromCamera;
	
	void OnEnable ()
	{
		if (rtFromCamera)
				this.rt = rtFromCamera.targetTexture;
	}
	
	void OnDisable ()
	{
		rt = null;	
	}
	
	// Use this for initialization
	void Start () 
	{
		if (rtFromCamera)
			this.rt = rtFromCamera.targetTexture;
	}
	
	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		RenderTexture blitSource = source;
		if (rt != null)
		{
			blitSource = rt;
		}

		Graphics.Blit (blitSource, destination);
	}
	

}
