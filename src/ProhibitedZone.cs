/*
 * Registers each node of a sizeX by sizeZ grid with Manager after snapping the object through
 * Manager.instance.posNew. NodeToLocalPos projects a node onto a diamond layout, OnDrawGizmos
 * draws that layout in the editor, and FindNodeInMaps maps a point back to node indices.
 */
using UnityEngine;

public class ProhibitedZone : MonoBehaviour
{
    [SerializeField]
    Color gizmosColor;
    [SerializeField]
    int sizeX;
    [SerializeField]
    int sizeZ;
    [SerializeField]
    bool showGrid;
    [SerializeField]
    int cellSize;

    [SerializeField]
    private float W_H_RATE;

    [SerializeField]
    GameObject ob;

    /// <summary>
    /// Only ever multiplies y, which is 0 in both projections, so it leaves their results
    /// unchanged.
    /// </summary>
    float Y_CORRECT = Mathf.Cos(-Mathf.PI / 6f) * Mathf.Sqrt(2f);

    private void Start()
    {
        transform.position = Manager.instance.posNew(transform.position);
        // Passes nodes 0 to sizeX-1 by 0 to sizeZ-1, each at its corner rather than its centre:
        // sizeX 2 and sizeZ 3 give six calls.
        for (int i = 0; i < sizeX; i++)
        {
            for (int j = 0; j < sizeZ; j++)
            {
                Vector2 pos = transform.TransformPoint(NodeToLocalPos(i, j));
                Manager.instance.SetArray(pos);

            }
        }
    }

    void OnDrawGizmos()
    {
        if (showGrid)
        {
            Gizmos.color = gizmosColor;

            //đặt điểm bắt đầu tại 0,0,0
            for (int i = 0; i <= sizeX; i++)
            {
                //tọa độ local của điểm đầu dòng
                Vector3 start = NodeToLocalPos(i, 0);
                //tọa độ local của điểm cuối dòng
                Vector3 end = NodeToLocalPos(i, sizeZ);
                Gizmos.DrawLine(transform.TransformPoint(start), transform.TransformPoint(end));
            }

            for (int i = 0; i <= sizeZ; i++)
            {
                Vector3 start = NodeToLocalPos(0, i);
                Vector3 end = NodeToLocalPos(sizeX, i);
                Gizmos.DrawLine(transform.TransformPoint(start), transform.TransformPoint(end));
            }
        }
    }

    public Vector2 NodeToLocalPos(int nodeX, int nodeZ)
    {
        float x = nodeX * cellSize;
        float y = 0f;
        float z = nodeZ * cellSize;

        float localX = x - z;
        // With cellSize 10 and W_H_RATE 0.5, node (2,1) gives x 20 and z 10, so localX is 10 and
        // localY is 15, returned as (0.1, 0.15).
        float localY = y * Y_CORRECT + (x + z) * W_H_RATE;
        return new Vector3(localX * 0.01f, localY * 0.01f);
    }

    /// <summary>
    /// Inverse of the projection, returning whole node indices; cellSize must not be zero.
    /// </summary>
    public Vector2 FindNodeInMaps(Vector3 target)
    {
        Vector3 localTarget = transform.InverseTransformPoint(target);

        float x = localTarget.x * 100;
        // Undoes the projection. Here x is X minus Z, and subtracting x*W_H_RATE from the scaled y
        // leaves 2*Z*W_H_RATE, so z is Z. For (0.1, 0.15), z is 10, nodeX is floor(20/10), which
        // is 2, and nodeZ is 1.
        int z = Mathf.RoundToInt((localTarget.y * 100 - x * W_H_RATE) / (2 * W_H_RATE));
        int nodeX = Mathf.FloorToInt(Mathf.RoundToInt(x + z) / (float)cellSize);
        // The divisions are in float, so negative positions floor to the negative node.
        int nodeZ = Mathf.FloorToInt(z / (float)cellSize);
       
        return new Vector2(nodeX,nodeZ);
    }

    public Vector2 NodeToCenterLocalPos(float nodeX, float nodeZ)
    {
        // cellSize / 2 is integer division, so a cellSize of 5 gives an offset of 2, not 2.5.
        float x = nodeX * cellSize + (cellSize / 2);
        float y = 0f;
        float z = nodeZ * cellSize + (cellSize / 2);

        float localX = x - z;
        float localY = y * Y_CORRECT + (x + z) * W_H_RATE;
        return new Vector3(localX * 0.01f, localY * 0.01f);
    }

}
