/*
 * Destroys its own GameObject three seconds after Start by waiting in a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class tuHuy : MonoBehaviour
{
    private void Start()
    {
        StartCoroutine(huy());
    }
    private IEnumerator huy()
    {
        yield return new WaitForSeconds(3f);
        Destroy(this.gameObject);
    }
}
