/*
 * ScriptableObject table of serializable entries, each with three name strings, six integer
 * settings, a shop sprite and a prefab.
 */
using UnityEngine;

public class DataTrangTri : ScriptableObject
{
    public Trangtri[] data;

    [System.Serializable]
    public struct Trangtri
    {
        public string ten, name, tenindo;
        public int capmo, giamuausd, giamuacoin, timexay, exp, energy;//info
        public Sprite iconshop;//icon mua
        public GameObject trangtri;
    }
}
