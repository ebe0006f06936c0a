/*
 * Every frame, copies the other renderer's first shared material onto this renderer whenever the
 * two first materials differ.
 */
using UnityEngine;

public class MatchMaterial : MonoBehaviour {
	public Renderer otherRenderer;
	
	Renderer thisRenderer;
	
	void OnEnable () {
		thisRenderer = renderer;
	}
	
	void Update () {
		if (thisRenderer.sharedMaterials[0] != otherRenderer.sharedMaterials[0]) {
			thisRenderer.sharedMaterial = otherRenderer.sharedMaterials[0];
		}
	}
}
