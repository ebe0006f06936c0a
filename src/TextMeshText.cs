/*
 * Caches the TextMesh components under this object on enable, and SetText writes one string to
 * every cached one.
 */
using UnityEngine;

public class TextMeshText : MonoBehaviour
{
	TextMesh[] childTextMeshes;

	// Use this for initialization
	void OnEnable ()
	{
		childTextMeshes = GetComponentsInChildren<TextMesh>();
	}

	public void SetText(string text)
	{
		for(int textMeshIdx = 0; textMeshIdx < childTextMeshes.Length; ++textMeshIdx)
		{
			childTextMeshes[textMeshIdx].text = text;
		}
	}
}
