/*
 * Makes a render texture twice the camera's pixel size and binds and clears it before each render;
 * the final image then comes from that texture.
 */
using UnityEngine;


public class RenderTargetTest : MonoBehaviour 
{
	
	public RenderTexture rt;
	public RenderTexture rt2;
	
	// Use this for initialization
	void Start () 
	{
		// An 800x600 camera gives 1600x1200 with a 24-bit depth buffer.
		rt2 = new RenderTexture((int)(camera.pixelWidth * 2.0f), (int)(camera.pixelHeight * 2.0f), 24);
		rt2.antiAliasing = QualitySettings.antiAliasing;
		rt = rt2;
	}
	
	void OnDestroy ()
	{
		Destroy (rt2);
	}
	
	void OnPreRender ()
	{
		if (rt != null) 
		{
			Graphics.SetRenderTarget (rt);
			GL.Clear (true, true, gameObject.camera.backgroundColor);
		}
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
