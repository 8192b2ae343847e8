using UnityEngine;

public class DataCayLauNam : ScriptableObject
{
    public CayLauNam[] data;

    /// <summary>
    /// Một vườn cây lâu năm: giá mua vườn, thời gian xây, thời gian ra quả, sản lượng quả và lá.
    /// </summary>
    [System.Serializable]
    public struct CayLauNam
    {
        public string ten, name, tenindo, sanpham, product, sanphamindo;
        public int capmo, time, timexay, giamuavuoncoin, giamuavuonusd, giaban, congnhan, sanluong, slLaKho, exp;
        public Sprite iconshop, iconsanpham, iconSilo, gd1, gd2, gd3;
        public GameObject vuon;
        public GameObject HieuungThuHoach;
    }
}
