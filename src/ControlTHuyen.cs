/*
 * Holds the boat array and effect positions behind a static instance set in Start. It forwards a
 * delivery to the boat at an index and asks every Thuyen in the scene to recheck its stock.
 */
using UnityEngine;

public class ControlTHuyen : MonoBehaviour
{
    public static ControlTHuyen instance;
    public GameObject[] mangThuyen;
    public Transform[] posHieuUng;
    private void Start()
    {
        instance = this;
    }
    public void giaoHang(int i)
    {
        mangThuyen[i].SendMessage("giaoHang");
    }
    public void checkSanPham()
    {
        Thuyen[] ts = FindObjectsOfType<Thuyen>();
        foreach (Thuyen item in ts) item.SendMessage("checkSL");
    }
}
