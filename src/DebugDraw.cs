using UnityEngine;

public static class DebugDraw {
/* 
 * Draws a circle at `position` with `radius`, on plane with normal `circleUp`.
 * `circleRight` is a vector that is right relative to the center of the circle.
 * `numEdges` is how many points make up the circle (Only decent when > 16 or so).
 * `colour` is the colour with which to draw the circle.
 * 
 * EXAMPLE
 * DebugDraw.GizmosCircle(transform.position, radius, transform.up, transform.right, 32, Color.cyan);
 * 
 */
	public static void GizmosCircle(Vector3 position, float radius,
		Vector3 circleUp, Vector3 circleRight,
		int numEdges,
		Color colour) {
		float twoPi = Mathf.PI * 2.0f;
		float angle = 0.0f;
		// Angle step between points; with 32 edges this is about 0.196 radians.
		float angleStep = twoPi / numEdges;
		
		Vector3 start3d = (circleRight * radius * Mathf.Cos(angle)) + (circleUp * radius * Mathf.Sin(angle));
		Vector3 start3dCopy = start3d;
		Vector3 end3d = Vector3.zero;
		// Starts at 1 because point 0 is already in start3d; the closing edge is drawn after the
		// loop.
		for (int i = 1; i < numEdges; i++){
			angle = angleStep * i;
			
			end3d = circleRight * radius * Mathf.Cos(angle);
			end3d += circleUp * radius * Mathf.Sin(angle);
			
			GLRendering.DrawLine(start3d + position, end3d + position, colour);
			start3d = end3d;
		}
		
		// Closes the ring from the last point back to point 0, giving numEdges lines in all.
		GLRendering.DrawLine(end3d + position, start3dCopy + position, colour);
	}
}
