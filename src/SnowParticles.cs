/*
 * Gives the object a single small quad and a private copy of its material, then each frame sends
 * the object's forward direction times speed to the shader as _Velocity.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class SnowParticles : MonoBehaviour 
{
    private MeshRenderer meshRenderer;
    private MeshFilter meshFilter;
    public float speed = 1.0f;

    void OnEnable () 
    {
        meshRenderer = GetComponent<MeshRenderer>();
        meshFilter = GetComponent<MeshFilter>();
    }

    void Start () 
    {    
        CreateMesh();
        // Copying the material keeps the _Velocity writes in Update from reaching other objects
        // that share it.
        meshRenderer.sharedMaterial = new Material(meshRenderer.sharedMaterial);
    }
    
    void Update () 
    {
        // Facing +Z with speed 2 sends (0, 0, 2).
        meshRenderer.sharedMaterial.SetVector("_Velocity", transform.forward * speed );
    }
    
    void CreateMesh ()
    {
        Mesh mesh = new Mesh();

        Vector3[] vertices = new Vector3[ 4 ] 
        {  
            new Vector3( 0f, 0f, 0f ), 
            new Vector3( 0.1f, 0f, 0f ), 
            new Vector3( 0f, 0.1f, 0f ), 
            new Vector3( 0.1f, 0.1f, 0f ) 
        };
        
        // Triangles 0-2-3 and 0-3-1 cover the four corners, forming a 0.1 by 0.1 square in the XY
        // plane.
        int[] triangles = new int[ 6 ] 
        { 
            0, 2, 3, 
            0, 3, 1 
        };

        mesh.vertices = vertices;
        mesh.triangles = triangles;
        
        meshFilter.sharedMesh = mesh;
    }
}
