using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the grid lines as a line mesh at startup, using the same projection as VatTrangTri.
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class test : MonoBehaviour
{
    [SerializeField]
    private int sizeX;

    [SerializeField]
    private int sizeZ;

    [SerializeField]
    private bool showGrid;

    [SerializeField]
    private int cellSize;
    [SerializeField]
    private float W_H_RATE;

    private float Y_CORRECT = Mathf.Cos(-30f * Mathf.Deg2Rad) * Mathf.Sqrt(2f);
    private void Awake()
    {
        MeshFilter filter = gameObject.GetComponent<MeshFilter>();
        Mesh mesh = new Mesh();

        List<Vector3> points = new List<Vector3>();
        List<int> pointIndex = new List<int>();

        // Lines in this first loop run along the second axis from node (z, 0) to (z, sizeZ).
        for (int z = 0; z <= sizeX; z++)
        {
            // Convert cell position to isometric space
            Vector3 startPos = NodeToLocalPos(z, 0);
            Vector3 endPos = NodeToLocalPos(z, sizeZ);

            // We add the points we want to be the max coordinates of each line we want to draw
            points.Add(startPos);
            points.Add(endPos);

            // Then the index of the points forming the lines
            pointIndex.Add(2 * z);
            pointIndex.Add(2 * z + 1);
        }


        for (int x = 0; x <= sizeZ; x++)
        {
            // Convert cell position to isometric space
            Vector2 startPos = NodeToLocalPos(0, x);
            Vector2 endPos = NodeToLocalPos(sizeX, x);

            points.Add(startPos);
            points.Add(endPos);

            pointIndex.Add(2 * (sizeX + 1) + 2 * x);
            pointIndex.Add(2 * (sizeX + 1) + 2 * x + 1);
        }

        // Convert our List to an array that mesh understand
        mesh.vertices = points.ToArray();

        // Tell the mesh that the indices we want to render are in that array
        mesh.SetIndices(pointIndex.ToArray(), MeshTopology.Lines, 0);

        // Don't forget to assign the mesh to our component
        filter.mesh = mesh;

        // We get the mesh renderer so we can assign the material to it
        MeshRenderer renderer = gameObject.GetComponent<MeshRenderer>();

        // Sprites/Default is chosen so the lines get a plain tintable colour.
        renderer.material = new Material(Shader.Find("Sprites/Default"));

        renderer.material.color = Color.white;
    }
    public Vector2 NodeToLocalPos(int nodeX, int nodeZ)
    {
        float halfX = nodeX;
        float elevation = 0f;
        float halfZ = nodeZ;

        // Convert node position to isometric
        float tmpX = halfX * cellSize - halfZ * cellSize;
        float tmpZ = elevation * Y_CORRECT + (cellSize * halfX + cellSize * halfZ) * W_H_RATE;

        // Divide by 100 as a unit in Unity is 1 meter long
        return new Vector2(tmpX * 0.01f, tmpZ * 0.01f);
    }
    public Vector2 FindNodeInMaps(Vector3 target)
    {
        Vector3 targetPos = transform.InverseTransformPoint(target);

        // This is the position in local space ignoring all y changes
        float posX = (float)targetPos.x * 100;
        int posZ = Mathf.RoundToInt(((float)targetPos.y * 100 - posX * W_H_RATE) / (2.0f * W_H_RATE));

        int x = Mathf.FloorToInt(Mathf.RoundToInt((float)(posX + posZ)) / cellSize);
        int z = Mathf.FloorToInt(posZ / cellSize);

        return new Vector2(x, z);
    }
    public Vector2 NodeToCenterLocalPos(float nodeX, float nodeZ)
    {
        float halfX = nodeX * cellSize + cellSize / 2;
        float elevation = 0f;
        float halfZ = nodeZ * cellSize + cellSize / 2;

        // Convert node position to isometric
        float tmpX = halfX - halfZ;
        float tmpZ = elevation * Y_CORRECT + (halfX + halfZ) * W_H_RATE;

        // Divide by 100 as a unit in Unity is 1 meter long
        return new Vector3(tmpX * 0.01f, tmpZ * 0.01f);
    }
}
