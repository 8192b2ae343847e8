/*
 * A click on this collider, unless over UI, sends "ThuHoach" to its grandparent.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class IconSp : MonoBehaviour
{

    private void OnMouseUpAsButton()
    {
        if (!EventSystem.current.IsPointerOverGameObject(0))
        {
            transform.parent.parent.SendMessage("ThuHoach");
        }
    }

}
