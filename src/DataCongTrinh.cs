/*
 * Serializable ScriptableObject table whose entries each hold three name strings, five integer
 * settings, a shop sprite, a prefab and an item list. Each item in turn lists its inputs as
 * NguyenLieu records keyed by a Loai category, an id and an amount.
 */
using UnityEngine;

public class DataCongTrinh : ScriptableObject
{
    public CongTrinh[] data;
    public enum Loai { nongsan, qua, spvatnuoi, spnhamay, tien };

    [System.Serializable]
    public struct CongTrinh
    {
        public string ten, name, tenindo;
        public int capmo, timexay, giamuausd, giamuacoin, congnhan;
        public Sprite iconshop;
        public GameObject congtrinh;
        public VatPham[] vp;
    }
    [System.Serializable]
    public struct NguyenLieu
    {
        public Loai loai;
        public int id, sl;
    }
    [System.Serializable]
    public struct VatPham
    {
        public string tenvp, namevp, tenvpindo;
        public int idvatpham, capmo, timesanxuat, giamua, giaban, sanluong, exp;
        public Sprite iconOpen, iconLock;
        public NguyenLieu[] nl;
    }
}
