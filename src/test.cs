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

        // Lines in this first loop run along the second axis from node (x, 0) to (x, sizeZ).
        for (int x = 0; x <= sizeX; x++)
        {
            // Convert cell position to isometric space
            Vector3 startPos = NodeToLocalPos(x, 0);
            Vector3 endPos = NodeToLocalPos(x, sizeZ);

            // We add the points we want to be the max coordinates of each line we want to draw
            points.Add(startPos);
            points.Add(endPos);

            // Then the index of the points forming the lines
            pointIndex.Add(2 * x);
            pointIndex.Add(2 * x + 1);
        }


        for (int z = 0; z <= sizeZ; z++)
        {
            // Convert cell position to isometric space
            Vector2 startPos = NodeToLocalPos(0, z);
            Vector2 endPos = NodeToLocalPos(sizeX, z);

            points.Add(startPos);
            points.Add(endPos);

            pointIndex.Add(2 * (sizeX + 1) + 2 * z);
            pointIndex.Add(2 * (sizeX + 1) + 2 * z + 1);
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
        float x = nodeX;
        float y = 0f;
        float z = nodeZ;

        // Convert node position to isometric
        float localX = x * cellSize - z * cellSize;
        float localY = y * Y_CORRECT + (cellSize * x + cellSize * z) * W_H_RATE;

        // Divide by 100 as a unit in Unity is 1 meter long
        return new Vector2(localX * 0.01f, localY * 0.01f);
    }
    public Vector2 FindNodeInMaps(Vector3 target)
    {
        Vector3 localTarget = transform.InverseTransformPoint(target);

        // This is the position in local space ignoring all y changes
        float x = localTarget.x * 100;
        int z = Mathf.RoundToInt((localTarget.y * 100 - x * W_H_RATE) / (2.0f * W_H_RATE));

        int nodeX = Mathf.FloorToInt(Mathf.RoundToInt(x + z) / cellSize);
        int nodeZ = Mathf.FloorToInt(z / cellSize);

        return new Vector2(nodeX, nodeZ);
    }
    public Vector2 NodeToCenterLocalPos(float nodeX, float nodeZ)
    {
        float x = nodeX * cellSize + cellSize / 2;
        float y = 0f;
        float z = nodeZ * cellSize + cellSize / 2;

        // Convert node position to isometric
        float localX = x - z;
        float localY = y * Y_CORRECT + (x + z) * W_H_RATE;

        // Divide by 100 as a unit in Unity is 1 meter long
        return new Vector3(localX * 0.01f, localY * 0.01f);
    }
}
