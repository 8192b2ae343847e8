/*
 * ScriptableObject table of serializable entries, each holding nine name strings, ten integer
 * settings, four sprites and two GameObject references.
 */
using UnityEngine;

public class DataVatNuoi : ScriptableObject
{
    public VatNuoi[] data;

    [System.Serializable]
    public struct VatNuoi
    {
        public string ten, name, tenindo, sanpham, product, sanphamindo, nameThucan, tenThucAn, tenthucanindo;
        public int time, timexay, capmo, congnhan, giamuausd, giamuacoin, giaban, exp, sanluong, sanluongphan;
        public Sprite iconshop, iconsanpham, iconThucAn,iconThucanLock;
        public GameObject chuong;
        public GameObject hieuung;
    }
}
