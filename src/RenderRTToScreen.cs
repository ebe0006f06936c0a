/*
 * Shows a camera's render texture on screen in place of the normal image, drawing it through a
 * material built from riftSSShader with rt2 as its _Overlay. Textures are read from both cameras
 * on enable and again on start; the material is made once and destroyed on disable.
 */
using UnityEngine;


public class RenderRTToScreen : MonoBehaviour 
{
	public RenderTexture rt;
	public RenderTexture rt2;
	
	public Camera rtFromCamera;
	public Camera rtFromCamera2;
	
	public Material material;
	public Shader riftSSShader;
	
	private Material m_SSMaterial;
	
	void OnEnable ()
	{
		if (rtFromCamera)
			this.rt = rtFromCamera.targetTexture;
		if (rtFromCamera2)
			this.rt2 = rtFromCamera2.targetTexture;
		
		CreateMaterials();
	}

	void OnDisable ()
	{
		rt = null;	
		if (m_SSMaterial != null) DestroyImmediate (m_SSMaterial);
	}
	
	// Use this for initialization
	void Start () 
	{
		if (rtFromCamera)
			this.rt = rtFromCamera.targetTexture;
		if (rtFromCamera2)
			this.rt2 = rtFromCamera2.targetTexture;
		
		if (m_SSMaterial == null) 
			CreateMaterials();
	}

	void CreateMaterials () 
	{
		if (!m_SSMaterial && riftSSShader)
		{
			m_SSMaterial = new Material (riftSSShader);
			// rt2 is bound only here, so a later change to rt2 does not reach the material.
			m_SSMaterial.SetTexture ("_Overlay", rt2);
		}
	}
	
	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		RenderTexture blitSource = source;
		if (rt != null)
		{
			blitSource = rt;
		}

		Graphics.Blit (blitSource, destination, m_SSMaterial);
	}
}
