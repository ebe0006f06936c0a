/*
 * Builds, one second after Start, a 101 by 101 grid mesh whose UVs form a regular grid and whose
 * vertices are pushed away from their CameraManager rift-space mapping, then gives it to any
 * MeshFilter on this object. The mesh is owned here and destroyed in OnDestroy.
 */
using UnityEngine;

public class TestRiftDistortionMesh : MonoBehaviour
{
	private const int NumSegments = 100;
	private const int NumSegmentsPlusOne = NumSegments + 1;
	/// <summary>
	/// Grid steps are 1/101, so coordinates run from 0 to 100/101, about 0.990; x = 50 gives about
	/// 0.495.
	/// </summary>
	private const float InvNumSegmentsPlusOne = 1.0f / NumSegmentsPlusOne;


	// Use this for initialization
	void Start ()
	{
		Invoke ("CreateMesh", 1.0f);
	}
	
	void CreateMesh()
	{
		mesh = new Mesh();
		
		// 101 × 101 = 10201 vertices and 100 × 100 × 6 = 60000 indices, two triangles per cell.
		Vector3[] verts = new Vector3[NumSegmentsPlusOne * NumSegmentsPlusOne];
		Vector2[] uvs = new Vector2[NumSegmentsPlusOne * NumSegmentsPlusOne];
		int[] indices = new int[NumSegments * NumSegments * 6];

		Vector2 point;

		Vector2 riftPoint;
		for(int y = 0; y < NumSegmentsPlusOne; ++y)
		{
			float viewportY = y * InvNumSegmentsPlusOne;
			for(int x = 0; x < NumSegmentsPlusOne; ++x)
			{
				float viewportX = x * InvNumSegmentsPlusOne;
				
				point.x = viewportY;
				point.y = viewportX;
				
				uvs[y * NumSegmentsPlusOne + x] = point;

				riftPoint = CameraManager.ViewportSpaceToRiftSpace(point);
				
				// Each vertex moves by 0.13333 of its offset from the rift-space point, away from
				// that point.
				point += (point - riftPoint) * 0.13333f;

				verts[y * NumSegmentsPlusOne + x] = new Vector3(point.x, point.y, 0.0f);
			}
		}
		
		int index = 0;
		for(int cellY = 0; cellY < NumSegments; ++cellY)
		{
			for(int cellX = 0; cellX < NumSegments; ++cellX)
			{
				indices[index] = (cellY + 1) * NumSegmentsPlusOne + (cellX + 1);
				indices[index + 1] = (cellY) * NumSegmentsPlusOne + (cellX + 1);
				indices[index + 2] = (cellY) * NumSegmentsPlusOne + (cellX);
				
				indices[index + 3] = (cellY) * NumSegmentsPlusOne + (cellX);
				indices[index + 4] = (cellY + 1) * NumSegmentsPlusOne + (cellX);
				indices[index + 5] = (cellY + 1) * NumSegmentsPlusOne + (cellX + 1);
				
				index += 6;
			}
		}
		
		mesh.vertices = verts;
		mesh.uv = uvs;
		mesh.triangles = indices;
		
		MeshFilter filter;
		
		if((filter = GetComponent<MeshFilter>()) != null)
		{
			filter.sharedMesh = mesh;
		}
	}
	
	void OnDestroy()
	{
		CleanUp();
	}
	
	void CleanUp()
	{
		// A mesh created in code is not freed with the GameObject, so it is destroyed here.
		if(mesh)
		{
			DestroyImmediate(mesh);
			mesh = null;
		}
	}
	
	Mesh mesh;
}
