/*
 * Builds a tube mesh through a chain of transforms and keeps its vertices following them. Setup
 * adds a mesh filter and renderer if missing, and Resetup sizes the buffers and precomputes ring
 * offsets. CreateMesh(true) then fills all vertex data and triangles. After that, each LateUpdate
 * that follows a camera drawing the object refreshes only the vertex data. SpitRope splits the
 * chain into a second RopeMesh.
 */
using UnityEngine;

public class RopeMesh : MonoBehaviour {
	public Transform[] ropePoints;
	public int ropeSides = 8;
	public float ropeRadius = 0.05f;
	public bool flipTris;
	
	private Mesh mesh;
	private MeshFilter meshFilter;
	
	private Vector3[] verts;
	private Vector3[] normals;
	private Vector2[] uvs;
	private Vector4[] tangents;
	private int[] tris;
	
	/// <summary>
	/// Precomputed by Resetup from ropeSides, ropeRadius and the point count; CreateMesh depends on
	/// them, so call Resetup after changing any of those.
	/// </summary>
	private int numSegments;
	private float anglePerVert;
	private float oneOverRadius;
	/// <summary>
	/// Inverse chord between ring points two steps apart, the span from a vertex's previous to its
	/// next neighbour; with 8 sides and radius 0.05 the chord is about 0.0707.
	/// </summary>
	private float oneOverDistanceBetween2Segments;
	private float uvXMul;
	private float uvYMul;
	/// <summary>
	/// Offsets on the X and Z axes, so every ring lies flat in the XZ plane whatever direction the
	/// rope runs.
	/// </summary>
	private float[] pointXOffsets;
	private float[] pointZOffsets;
	
	/// <summary>
	/// Set by OnWillRenderObject and consumed by the next LateUpdate, so a rope no camera draws
	/// stops updating.
	/// </summary>
	private bool isRendering;
	
	private void OnEnable () {
		Setup();
	}
	
	public void Setup () {
		if (ropePoints == null || ropePoints.Length == 0) {
			return;
		}
		
		mesh = new Mesh();
		meshFilter = GetComponent<MeshFilter>();
		if (meshFilter == null) {
			meshFilter = gameObject.AddComponent<MeshFilter>();
		}
		if (GetComponent<MeshRenderer>() == null) {
			gameObject.AddComponent<MeshRenderer>();
		}
		renderer.enabled = true;
		
		if (ropeSides < 3) {
			ropeSides = 3;
		}
		
		Resetup();
	}
	
	public void Resetup () {
		numSegments = ropePoints.Length;
		
		// Each ring has one extra vertex repeating the first position with U of 1, so U runs from
		// 0 to 1 around the ring instead of jumping back at the last side.
		int vertsPerRing = ropeSides + 1;
		verts = new Vector3[numSegments * vertsPerRing];
		normals = new Vector3[numSegments * vertsPerRing];
		uvs = new Vector2[numSegments * vertsPerRing];
		tangents = new Vector4[numSegments * vertsPerRing];
		tris = new int[Mathf.Max(numSegments-1, 0) * vertsPerRing * 6];
		
		anglePerVert = Mathf.PI * 2.0f / ropeSides;
		oneOverRadius = 1.0f / ropeRadius;
		
		Vector2 v1 = Vector2.zero;
		Vector2 v2 = v1;
		v1.x = ropeRadius * Mathf.Cos(anglePerVert * 0);
		v1.y = ropeRadius * Mathf.Sin(anglePerVert * 0);
		v2.x = ropeRadius * Mathf.Cos(anglePerVert * 2);
		v2.y = ropeRadius * Mathf.Sin(anglePerVert * 2);
		oneOverDistanceBetween2Segments = 1.0f / Vector2.Distance(v1,v2);
		
		uvXMul = 1.0f / ropeSides;
		uvYMul = 1.0f / (numSegments-1);
		pointXOffsets = new float[ropeSides];
		pointZOffsets = new float[ropeSides];
		for(int i = 0; i < ropeSides; i++){
			pointXOffsets[i] = ropeRadius * Mathf.Cos(anglePerVert * i);
			pointZOffsets[i] = ropeRadius * Mathf.Sin(anglePerVert * i);
		}
		
		CreateMesh(true);
	}
	
	public void SpitRope (Collider splitAtCollider) {
		int index = -1;
		for(int i = 0; i < ropePoints.Length; i++){
			if (ropePoints[i].collider == splitAtCollider) {
				index = i;
				break;
			}
		}
		
		if (index < 0) {
			Debug.Log("Did not find collider");return;
		}
		
		// AddComponent runs the new rope's OnEnable before it has points, so that Setup returns
		// early; the explicit Setup below builds it.
		RopeMesh newMesh = ropePoints[index].gameObject.AddComponent<RopeMesh>();
		newMesh.ropeSides = ropeSides;
		newMesh.ropeRadius = ropeRadius;
		newMesh.flipTris = flipTris;

		System.Collections.Generic.List<Transform> firstPoints = new System.Collections.Generic.List<Transform>(ropePoints.Length);
		System.Collections.Generic.List<Transform> secondPoints = new System.Collections.Generic.List<Transform>(ropePoints.Length);
		// Points before the match stay here; the matched point and all after it go to the new
		// rope, whose component sits on that point.
		for(int i = 0; i < ropePoints.Length; i++){
			if (index <= i) {
				secondPoints.Add(ropePoints[i]);
			} else {
				firstPoints.Add(ropePoints[i]);
			}
		}
		
		ropePoints = firstPoints.ToArray();
		newMesh.ropePoints = secondPoints.ToArray();
		
		newMesh.Setup();
		Resetup();
	}
	
	private void LateUpdate () {
		if (!isRendering) {
			return;
		}
		isRendering = false;
		
		if (mesh != null) {
			CreateMesh(false);
		}
	}
	
	private void OnWillRenderObject () {
		isRendering = true;
	}
	
	[ContextMenu ("Create Mesh")]
	private void CreateMesh (bool complete) {
		if (ropePoints == null || ropePoints.Length < 2) {
			Debug.LogError("Rope requires 2 or more points");
			// Hides the mesh of the longer rope, which would otherwise stay drawn.
			renderer.enabled = false;
			return;
		}
		
		Vector3 tempVert = Vector3.zero;
		Vector3 ringCentre;
		Vector3 tempVec;
		Vector3 curr;
		Vector4 tangent = Vector4.zero;
		Vector2 uv = Vector2.zero;
		
		Vector3 firstPointPosition = ropePoints[0].position;
		
		int numVertsPerRing = ropeSides+1;
		for(int i = 0; i < numSegments; i++){
			curr = ropePoints[i].position;
			// Ring centres are in the first point's local space, which matches the mesh's space
			// when the component sits on that point, as SpitRope arranges.
			ringCentre = ropePoints[0].InverseTransformPoint(curr);
			
			for(int j = 0; j < numVertsPerRing; j++){
				int index = j;
				// The extra vertex at j == ropeSides reuses offset 0, and the previous and next
				// indices wrap around the ring.
				if (j == ropeSides) {
					index = 0;
				}
				
				int prevIndex = index - 1;
				if (prevIndex < 0) {
					prevIndex = ropeSides - 1;
				}
				
				int nextIndex = index + 1;
				if (nextIndex == ropeSides) {
					nextIndex = 0;
				}
				
				tempVec = ringCentre;
				tempVert.x = tempVec.x + pointXOffsets[index];
				tempVert.z = tempVec.z + pointZOffsets[index];
				tempVert.y = tempVec.y;
				
				uv.x = j * uvXMul;
				uv.y = i * uvYMul;
				
				verts[(i*numVertsPerRing) + j] = tempVert;
				// The offset from the centre divided by the radius is a unit normal, in the mesh's own
				// space like the vertices.
				normals[(i*numVertsPerRing) + j] = (tempVert-tempVec) * oneOverRadius;
				
				// The tangent runs from the previous to the next ring point; both share Y, so it
				// is horizontal, and oneOverDistanceBetween2Segments scales it to unit length.
				tempVert.x = curr.x + pointXOffsets[prevIndex];
				tempVert.z = curr.z + pointZOffsets[prevIndex];
				tempVert.y = curr.y - firstPointPosition.y;
				
				tempVec.x = curr.x + pointXOffsets[nextIndex];
				tempVec.z = curr.z + pointZOffsets[nextIndex];
				tempVec.y = curr.y - firstPointPosition.y;
				
				tempVec = (tempVec - tempVert) * oneOverDistanceBetween2Segments;
				
				tangent.x = tempVec.x;
				tangent.y = tempVec.y;
				tangent.z = tempVec.z;
				tangent.w = 1.0f;
				tangents[(i*numVertsPerRing) + j] = tangent;
				
				uvs[(i*numVertsPerRing) + j] = uv;
			}
			
			if (!complete) {
				continue;
			}
			
			if (i > 0) {
				// With a = (i-1)·ringSize and b = i·ringSize, each side gets triangles (a+j+1,
				// a+j, b+j) and (b+j+1, a+j+1, b+j); flipTris swaps their last two indices,
				// reversing winding.
				for(int j = 0; j < ropeSides; j++){
					tris[((i-1) * (ropeSides*6)) + (j*6) + 0] = ((i-1) * numVertsPerRing) + j + 1;
					if (flipTris) {
						tris[((i-1) * (ropeSides*6)) + (j*6) + 1] = (i * numVertsPerRing) + j;
						tris[((i-1) * (ropeSides*6)) + (j*6) + 2] = ((i-1) * numVertsPerRing) + j;
					} else {
						tris[((i-1) * (ropeSides*6)) + (j*6) + 1] = ((i-1) * numVertsPerRing) + j;
						tris[((i-1) * (ropeSides*6)) + (j*6) + 2] = (i * numVertsPerRing) + j;
					}
					tris[((i-1) * (ropeSides*6)) + (j*6) + 3] = (i * numVertsPerRing) + j + 1;
					if (flipTris) {
						tris[((i-1) * (ropeSides*6)) + (j*6) + 4] = (i * numVertsPerRing) + j;
						tris[((i-1) * (ropeSides*6)) + (j*6) + 5] = ((i-1) * numVertsPerRing) + j + 1;
					} else {
						tris[((i-1) * (ropeSides*6)) + (j*6) + 4] = ((i-1) * numVertsPerRing) + j + 1;
						tris[((i-1) * (ropeSides*6)) + (j*6) + 5] = (i * numVertsPerRing) + j;
					}
				}
			}
		}
		
		if (complete) {
			mesh.Clear();
			mesh.vertices = verts;
			mesh.normals = normals;
			mesh.tangents = tangents;
			mesh.uv = uvs;
			mesh.triangles = tris;
			meshFilter.sharedMesh = mesh;
		} else {
			mesh.vertices = verts;
			mesh.normals = normals;
			mesh.tangents = tangents;
			mesh.uv = uvs;
		}
	}
}
