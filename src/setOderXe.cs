/*
 * Sets the sprite sorting order from height as round((40 - y) * 100) once at Start; only objects
 * with id 0 keep updating it every frame.
 */
using UnityEngine;

public class setOderXe : MonoBehaviour
{
    public int id;
    private void Start()
    {
        var pos = transform.position;
        transform.GetComponent<SpriteRenderer>().sortingOrder = Mathf.RoundToInt((40 - pos.y) * 100);
    }
    private void Update()
    {
        if (id == 0)
        {
            var pos = transform.position;
            transform.GetComponent<SpriteRenderer>().sortingOrder = Mathf.RoundToInt((40 - pos.y) * 100);
        }  
    }
}
