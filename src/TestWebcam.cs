/*
 * Starts the second webcam found, or the first if only one exists, asking for 640x480 at 1 frame
 * per second, and shows it as the renderer's main texture.
 */
using UnityEngine;

public class TestWebcam : MonoBehaviour 
{
	protected WebCamTexture m_Texture;
	protected WebCamDevice m_Device;
	
	protected void Start()
	{
		WebCamDevice[] devices = WebCamTexture.devices;
		Debug.Log (devices.Length);
		if(devices.Length==0)
		{
			Debug.Log("No webcams found");
			return;
		}
		else
		{
			//should have 2 for webcam input - webcam mic?
			m_Device = devices[devices.Length > 1 ? 1 : 0];

			Debug.Log (m_Device);
	
			m_Texture = new WebCamTexture(m_Device.name, 640, 480, 1);

		    renderer.material.SetTexture("_MainTex", m_Texture);
			m_Texture.Play();
			
			Debug.Log (m_Texture.width + " : " + m_Texture.height);
		}
	}
}
