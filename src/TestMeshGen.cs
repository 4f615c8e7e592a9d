/*
 * Builds a flat square mesh of side size on the XZ plane, centred on the object, with UVs covering
 * the whole texture once.
 */
using UnityEngine;

public class TestMeshGen : MonoBehaviour
{
    private MeshFilter mf;
    public float size;

    void Start()
    {
        mf = GetComponent<MeshFilter>();

        var half = size / 2;
        var vertices = new Vector3[4] {
            new Vector3(-half,0, -half),
            new Vector3(half,0, -half),
            new Vector3(half,0, half),
            new Vector3(-half,0, half),
        };

        // Both triangles run clockwise seen from above, so the square faces +Y.
        var triangles = new int[6] { 0, 2, 1, 3, 2, 0 };

        var uv = new Vector2[4] { 
            new Vector2(0, 0),
            new Vector2(1, 0),
            new Vector2(1, 1),
            new Vector2(0, 1),
        };

        var mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.triangles = triangles;
        mesh.uv = uv;
        mf.mesh = mesh;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
