/*
 * Each frame, unless scaled to zero, sets the mesh sorting order to round((40 - y) * 100) so lower
 * objects draw in front.
 */
using UnityEngine;

public class setOderChar : MonoBehaviour
{
    private void Update()
    {
        if (this.transform.localScale != Vector3.zero)
        {
            var pos = transform.position;
            transform.GetComponent<MeshRenderer>().sortingOrder = Mathf.RoundToInt((40 - pos.y) * 100);
        }   
    }
}
