using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadScenes : MonoBehaviour
{
    [SerializeField] GameObject bongbay;
    [SerializeField] Image imgFill;
    [SerializeField] Text txtText;
    /// <summary>
    /// Exactly one of these tip objects is shown each load. The array must not be empty, or the
    /// random index is out of range.
    /// </summary>
    [SerializeField] GameObject[] mangTIP;
    float tiendo;
    void Start()
    {
        StartCoroutine(hienbongbay());
        StartCoroutine(loading());
        // Random.Range with int bounds excludes the upper bound, so the index runs from 0 to
        // Length - 1.
        mangTIP[Random.Range(0, mangTIP.Length)].SetActive(true);
    }

    IEnumerator hienbongbay()
    {
        // The decoration appears 0.8 s after Start, while the bar is still filling.
        yield return new WaitForSeconds(.8f);
        bongbay.SetActive(true);
    }

    IEnumerator loading()
    {
        // The bar gains 0.005 every 0.02 s, so it takes 200 steps. That is about 4 s, and longer
        // at low frame rates because each wait lasts at least one frame.
        while (tiendo < 1)
        {
            yield return new WaitForSeconds(.02f);
            // Float rounding can leave tiendo just below or above 1 after 200 steps. The loop
            // exits on the first value that is not below 1.
            tiendo += .005f;
            imgFill.fillAmount = tiendo;
        }
        // Opens the scene at build index 1, so the main scene must hold that slot in the build
        // settings.
        Application.LoadLevel(1);
    }

}
