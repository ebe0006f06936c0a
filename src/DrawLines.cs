/*
 * Collects line segments queued during a frame and draws them all with immediate-mode GL after
 * this camera renders, then empties the queue. While lineMaterial is unset the early return also
 * skips the clear, so queued lines build up.
 */
using UnityEngine;
using System.Collections.Generic;

public class DrawLines : MonoBehaviour {
	
	public Material lineMaterial;
	readonly List<LineSegment> lineSegments = new List<LineSegment>();
	
	public void DrawLine (Vector3 startPoint, Vector3 endPoint) {
		lineSegments.Add(new LineSegment(startPoint, endPoint));
	}
	
	public void DrawLine (Vector3 startPoint, Vector3 endPoint, Color useColour) {
		lineSegments.Add(new LineSegment(startPoint, endPoint, useColour));
	}
	
	void OnPostRender () {
		if (!lineMaterial) {
			return;
		}
		
		GL.PushMatrix();
		lineMaterial.SetPass(0);
		GL.Begin(GL.LINES);
		
		for(int i = 0; i < lineSegments.Count; i++){
			GL.Color(lineSegments[i].useColour);
			GL.Vertex(lineSegments[i].startPoint);
			GL.Vertex(lineSegments[i].endPoint);
		}
		
		GL.End();
		GL.PopMatrix();
		
		lineSegments.Clear();
	}
}
