/*
 * Keeps the designer-edited mission table as a serialized list and publishes the component through
 * a static field in Awake. DialogMission uses each entry's position in listNV as the mission's
 * number in its saved keys, so moving entries re-pairs saved progress with other missions.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataMission : MonoBehaviour
{
    public static DataMission instance;

    public enum Loai
    {
        nongsan,
        cayanqua,
        vatnuoi,
        trangtri,
        modat,
        congtrinh,
        spnhamay,
        spvatnuoi,
        spcayanqua,
        kho
    }
    public enum LoaiNV
    {
        nvxaydung,
        nvthuhoach,
        nvmorongdat,
        nvnangcap,
        nvsanxuat
    }
    [System.Serializable]
    public struct mangNhiemVu
    {
        public string ten;
        public string Name;
        public string tenindo;
        public string chitiet;
        public string chitietindo;
        public string detail;
        public int id;
        public int soluong;
        public int capmo;
        public int exp;
        public int usd;
        public int coin;
        public Sprite icon;
        public LoaiNV loainv;
        public Loai loai;

    }

    public List<mangNhiemVu> listNV = new List<mangNhiemVu>();

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Appends an entry with every field at its default, which is the first member for both enums.
    /// </summary>
    public void ThemPhanTu()
    {
        listNV.Add(new mangNhiemVu());
    }
}
