/*
 * Defines LineSegment, whose fields default to a white segment from the origin one unit forward,
 * and a static front end that forwards DrawLine calls to a single DrawLines component found in the
 * scene.
 */
using UnityEngine;
using System;

public class LineSegment{
	public Vector3 startPoint = Vector3.zero;
	public Vector3 endPoint = Vector3.forward;
	public Color useColour = Color.white;
	
	public LineSegment () {
		
	}
	
	public LineSegment (Vector3 startPoint, Vector3 endPoint) {
		this.startPoint = startPoint;
		this.endPoint = endPoint;
	}
	
	public LineSegment (Vector3 startPoint, Vector3 endPoint, Color useColour) {
		this.startPoint = startPoint;
		this.endPoint = endPoint;
		this.useColour = useColour;
	}
}

public static class GLRendering {
	
	private static DrawLines ThisDrawLinesComponent = null;
	public static DrawLines DrawLinesComponent {
		get {
			// The search runs on the first call and again whenever the cached component has been
			// destroyed, because Unity's bool test on an object is false once it is destroyed.
			if (!ThisDrawLinesComponent) {
				ThisDrawLinesComponent = (DrawLines)UnityEngine.Object.FindObjectOfType(typeof(DrawLines));
			}
			
			return ThisDrawLinesComponent;
		}
	}
	
	public static void DrawLine (Vector3 startPoint, Vector3 endPoint) {
		DrawLinesComponent.DrawLine(startPoint,endPoint);
	}
	
	public static void DrawLine (Vector3 startPoint, Vector3 endPoint, Color useColour) {
		DrawLinesComponent.DrawLine(startPoint,endPoint,useColour);
	}
}
