using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Tapping a product icon asks the parent object to harvest it.
/// </summary>
public class IconSanPham : MonoBehaviour
{
    private void OnMouseUpAsButton()
    {
        // Pointer id 0 is the first touch; taps that land on UI are ignored so they don't harvest
        // through a dialog.
        if (!EventSystem.current.IsPointerOverGameObject(0))
        {
            transform.parent.SendMessage("thuHoach");
        }
    }
}
