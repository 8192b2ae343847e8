/*
 * Turns a click on a storage slot into DialogKho.SelectItem, passing the slot's index, its
 * category enum name as string, and its global slot number.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class ItemKho : MonoBehaviour, IPointerClickHandler
{
    public int id;
    public int sTT;
    public Loai loai;
    public enum Loai
    {
        nongsan,
        caylaunam,
        spvatnuoi,
        spnhamay
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        DialogKho.instance.SelectItem(id, loai.ToString(), sTT);
    }
}
