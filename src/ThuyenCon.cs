/*
 * Clicks that are not over UI send giaoHang to the parent object, which starts its delivery.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ThuyenCon : MonoBehaviour
{
    private void OnMouseUpAsButton()
    {
        if (!EventSystem.current.IsPointerOverGameObject(0))
        {
            transform.parent.SendMessage("giaoHang");
        }
    }
}
