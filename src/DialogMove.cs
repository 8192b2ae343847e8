/*
 * Toggles a move dialog by scaling it and a separate GUI object in opposite directions. Open hides
 * GUI, strips every listener from the four buttons so the caller can attach its own handlers, then
 * shows the dialog. Close reverses both scales, re-enables btnNo and stores 1 under "move".
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogMove : MonoBehaviour
{
    public static DialogMove instance;
    public Vector3 posOld;

    public Button btnYes;
    public Button btnNo;
    public Button btnRotate;
    public Button btnDelete;

    public GameObject GUI;

    void Start()
    {
        instance = this;
    }

    public void Open()
    {
        GUI.transform.localScale = Vector3.zero;
        btnYes.onClick.RemoveAllListeners();
        btnNo.onClick.RemoveAllListeners();
        btnRotate.onClick.RemoveAllListeners();
        btnDelete.onClick.RemoveAllListeners();
        this.transform.localScale = Vector3.one;
    }

    public void Close()
    {
        PlayerPrefs.SetInt("move", 1);
        GUI.transform.localScale = Vector3.one;
        this.transform.localScale = Vector3.zero;
        btnNo.interactable = true;
    }
}
