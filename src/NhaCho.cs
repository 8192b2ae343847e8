/*
 * Opens DialogDonHang when this object is tapped and pointer 0 is not over UI.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class NhaCho : MonoBehaviour
{
    void OnMouseUpAsButton()
    {
        if (!EventSystem.current.IsPointerOverGameObject(0))
        {
            DialogDonHang.instance.Open();
        }
    }
}
