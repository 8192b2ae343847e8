using UnityEngine;

public class DataNongSan : ScriptableObject
{
    public NongSan[] data;

    /// <summary>
    /// Một loại nông sản: hạt giống trồng trên ô đất (Odat), sản phẩm thu hoạch và giá.
    /// </summary>
    [System.Serializable]
    public struct NongSan
    {
        public string ten, name, tenindo, sanpham, product, sanphamindo;
        public int capmo, time, giamua, giaban, sanluong, exp;
        public Sprite iconShop, iconShopLock, iconsanpham, gd1, gd2, gd3;
        public GameObject HieuungThuHoach;
    }
}
