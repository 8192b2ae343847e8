/*
 * Builds and drives the mission dialog. One item is cloned from the ItemNV template for each
 * DataMission entry whose capmo is at most the saved level. Progress lives in PlayerPrefs under
 * "nhiemvu"+index, a running count, and "hoanthanhnhiemvu"+index, whose presence marks the mission
 * as finished. Items are filed into one list per LoaiNV, and each check method walks only its list
 * to add progress and call setDetail. Open and Close act on the panel depending on the "huongdan"
 * step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogMission : MonoBehaviour
{
    public static DialogMission instance;

    [SerializeField]
    GameObject ItemNV;
    [SerializeField]
    Transform content;
    [SerializeField]
    Text txtTotalUsd, txtTotalCoin;
    public GameObject iconnew, iconComplete, hieuUng, Obj, bantay;

    private void Awake()
    {
        instance = this;
    }
    private void Start()
    {
        sinhNhiemVuDauGame();
        setMoney();
        if (iconnew)
            iconComplete.SetActive(false);
    }
    public void setMoney()
    {
        txtTotalCoin.text = PlayerPrefs.GetInt("coin").ToString();
        txtTotalUsd.text = PlayerPrefs.GetInt("usd").ToString();
    }
    public void Open()
    {
        // The totals were set only at Start and on a collect, so they went stale while closed.
        setMoney();
        // The open animation plays only when "huongdan" is absent or equals 20. At any other value
        // nothing is animated, but the camera is still locked and the scroll view is still
        // enabled.
        if (!PlayerPrefs.HasKey("huongdan"))
        {
            gameObject.GetComponent<Animator>().enabled = true;
            gameObject.GetComponent<Animator>().Play("DialogMission", -1, 0);
            if (iconnew.activeInHierarchy)
            {
                iconnew.SetActive(false);
            }
        }
        else if (PlayerPrefs.GetInt("huongdan") == 20)
        {
            // Finds mission 0's collect button by the name sinhNhiemVuDauGame gives its item.
            // GameObject.Find sees only active objects, so that item must exist and be active.
            Manager.instance.SinhBanTayCanvas(GameObject.Find("Nhiem vu 0/btnCollect").transform);
            gameObject.GetComponent<Animator>().enabled = true;
            gameObject.GetComponent<Animator>().Play("DialogMission", -1, 0);
            if (iconnew.activeInHierarchy)
            {
                iconnew.SetActive(false);
            }

        }

        Manager.instance.LockCam();

        btnSetting.instance.click();

        // The scroll view is reached by child position, the first child and then its seventh, so
        // reordering the prefab's children affects this line and its twin in Close.
        transform.GetChild(0).GetChild(6).GetComponent<ScrollRect>().enabled = true;
    }
    public void Close()
    {
        // Hides the panel by disabling the Animator and zeroing the first child's scale, but only
        // when "huongdan" is absent or equals 24. At other steps only the camera and scroll
        // changes below happen.
        if (!PlayerPrefs.HasKey("huongdan"))
        {
            gameObject.GetComponent<Animator>().enabled = false;
            transform.GetChild(0).localScale = Vector3.zero;
        }
        else if (PlayerPrefs.GetInt("huongdan") == 24)
        {
            gameObject.GetComponent<Animator>().enabled = false;
            transform.GetChild(0).localScale = Vector3.zero;


        }

        btnSetting.instance.click();

        Manager.instance.UnlockCam();
        transform.GetChild(0).GetChild(6).GetComponent<ScrollRect>().enabled = false;
    }

    /// <summary>
    /// Per-type buckets of live mission items. The check methods see only items added here, and an
    /// item is added only when it is created for an unfinished mission.
    /// </summary>
    List<GameObject> listnvXaydung = new List<GameObject>();
    List<GameObject> listnvthuhoach = new List<GameObject>();
    List<GameObject> listnvnangcap = new List<GameObject>();
    List<GameObject> listnvsanxuat = new List<GameObject>();
    List<GameObject> listnvmodat = new List<GameObject>();

    /// <summary>
    /// Walks every mission unlocked at the current level. An unfinished mission gets a working
    /// item; a finished one gets only an inactive placeholder with the same name, which is never
    /// filed into a bucket.
    /// </summary>
    public void sinhNhiemVuDauGame()
    {
        iconnew.SetActive(true);
        for (int i = 0; i < DataMission.instance.listNV.Count; i++)
        {
            // With a saved level of 3, entries with capmo 0 to 3 pass and capmo 5 is skipped. With
            // no level saved, GetInt gives 0.
            if (DataMission.instance.listNV[i].capmo <= PlayerPrefs.GetInt("level"))
            {
                if (!PlayerPrefs.HasKey("hoanthanhnhiemvu" + i))
                {
                    GameObject ob = Instantiate(ItemNV, content);
                    ob.name = "Nhiem vu " + i;
                    ob.GetComponent<ItemNhiemVu>().idNhiemVu = i;
                    ob.GetComponent<ItemNhiemVu>().loaiNV = DataMission.instance.listNV[i].loainv.ToString();
                    ob.GetComponent<ItemNhiemVu>().loai = DataMission.instance.listNV[i].loai.ToString();

                    // A mission seen for the first time has its count set to 0, and an existing
                    // count is shown through setDetail. Once this key exists, sinhNhiemvutrongGame
                    // will not clone that mission again.
                    if (!PlayerPrefs.HasKey("nhiemvu" + i))
                    {
                        PlayerPrefs.SetInt("nhiemvu" + i, 0); // luu so luong vat pham dat dc
                    }
                    else
                    {
                        ob.GetComponent<ItemNhiemVu>().setDetail();
                        
                    }
                    switch (DataMission.instance.listNV[i].loainv)
                    {
                        case DataMission.LoaiNV.nvmorongdat:
                            listnvmodat.Add(ob);
                            break;
                        case DataMission.LoaiNV.nvnangcap:
                            listnvnangcap.Add(ob);
                            break;
                        case DataMission.LoaiNV.nvsanxuat:
                            listnvsanxuat.Add(ob);
                            break;
                        case DataMission.LoaiNV.nvthuhoach:
                            listnvthuhoach.Add(ob);
                            break;
                        case DataMission.LoaiNV.nvxaydung:
                            listnvXaydung.Add(ob);
                            break;

                    }

                }
                else
                {
                    GameObject ob = Instantiate(ItemNV, content);
                    ob.name = "Nhiem vu " + i;
                    ob.SetActive(false);
                }

                
            }
        }
        // Switches the template off after cloning. sinhNhiemvutrongGame switches it on around its
        // own cloning so that its clones start active.
        ItemNV.SetActive(false);

    }

    /// <summary>
    /// Clones only missions that pass the level test and have no "nhiemvu" key yet, then writes
    /// that key, so a mission gets one item while its key lasts. It neither checks the finished
    /// marker nor calls setDetail.
    /// </summary>
    public void sinhNhiemvutrongGame()
    {

        if (!iconComplete.activeInHierarchy)
        {
            iconnew.SetActive(true);
        }
        ItemNV.SetActive(true);
        for (int i = 0; i < DataMission.instance.listNV.Count; i++)
        {
            if (DataMission.instance.listNV[i].capmo <= PlayerPrefs.GetInt("level"))
            {
                if (!PlayerPrefs.HasKey("nhiemvu" + i))
                {
                    GameObject ob = Instantiate(ItemNV, content);
                    ob.name = "Nhiem vu " + i;
                    ob.GetComponent<ItemNhiemVu>().idNhiemVu = i;
                    ob.GetComponent<ItemNhiemVu>().loaiNV = DataMission.instance.listNV[i].loainv.ToString();
                    ob.GetComponent<ItemNhiemVu>().loai = DataMission.instance.listNV[i].loai.ToString();

                    PlayerPrefs.SetInt("nhiemvu" + i, 0); // luu so luong vat pham dat dc

                    switch (DataMission.instance.listNV[i].loainv)
                    {
                        case DataMission.LoaiNV.nvmorongdat:
                            listnvmodat.Add(ob);
                            break;
                        case DataMission.LoaiNV.nvnangcap:
                            listnvnangcap.Add(ob);
                            break;
                        case DataMission.LoaiNV.nvsanxuat:
                            listnvsanxuat.Add(ob);
                            break;
                        case DataMission.LoaiNV.nvthuhoach:
                            listnvthuhoach.Add(ob);
                            break;
                        case DataMission.LoaiNV.nvxaydung:
                            listnvXaydung.Add(ob);
                            break;

                    }
                }
            }
        }
        ItemNV.SetActive(false);

    }
    /// <summary>
    /// Adds 1 to every unfinished mission in the nvmorongdat bucket without matching loai or id, so
    /// two such missions each rise by one per call.
    /// </summary>
    public void checknvmodat()
    {
        if (listnvmodat.Count > 0)
            for (int i = 0; i < listnvmodat.Count; i++)
            {
                int id = listnvmodat[i].GetComponent<ItemNhiemVu>().idNhiemVu;
                if (!PlayerPrefs.HasKey("hoanthanhnhiemvu" + id))
                {
                    PlayerPrefs.SetInt("nhiemvu" + id, PlayerPrefs.GetInt("nhiemvu" + id) + 1);
                    listnvmodat[i].GetComponent<ItemNhiemVu>().setDetail();
                }

            }
    }

    /// <summary>
    /// Adds 1 to each unfinished nvxaydung mission whose loai and id both match. loaiCongtrinh is
    /// compared with the enum's ToString, so it must be the exact member name, such as "congtrinh".
    /// </summary>
    public void checknvXaydung(int idcongtrinh, string loaiCongtrinh)
    {
        if (listnvXaydung.Count > 0)
            for (int i = 0; i < listnvXaydung.Count; i++)
            {
                int id = listnvXaydung[i].GetComponent<ItemNhiemVu>().idNhiemVu;
                if (!PlayerPrefs.HasKey("hoanthanhnhiemvu" + id))
                {
                    if (DataMission.instance.listNV[id].loai.ToString() == loaiCongtrinh && DataMission.instance.listNV[id].id == idcongtrinh)
                    {
                        PlayerPrefs.SetInt("nhiemvu" + id, PlayerPrefs.GetInt("nhiemvu" + id) + 1);
                        listnvXaydung[i].GetComponent<ItemNhiemVu>().setDetail();
                    }
                }

            }
    }
    /// <summary>
    /// Adds soluong instead of 1, so a count of 3 with soluong 4 becomes 7. Nothing here caps the
    /// count at the mission's soluong.
    /// </summary>
    public void checknvThuHoach(int idvatpham, string loaivatpham, int soluong)
    {
        if (listnvthuhoach.Count > 0)
            for (int i = 0; i < listnvthuhoach.Count; i++)
            {
                int id = listnvthuhoach[i].GetComponent<ItemNhiemVu>().idNhiemVu;
                if (!PlayerPrefs.HasKey("hoanthanhnhiemvu" + id))
                    if (DataMission.instance.listNV[id].loai.ToString() == loaivatpham && DataMission.instance.listNV[id].id == idvatpham)
                    {
                        PlayerPrefs.SetInt("nhiemvu" + id, PlayerPrefs.GetInt("nhiemvu" + id) + soluong);
                        listnvthuhoach[i].GetComponent<ItemNhiemVu>().setDetail();
                    }
            }
    }
    /// <summary>
    /// Matches on id alone, so an entry of any loai with that id receives the amount.
    /// </summary>
    public void checknvSanXuat(int idvatpham, int soluong)
    {
        if (listnvsanxuat.Count > 0)
            for (int i = 0; i < listnvsanxuat.Count; i++)
            {
                int id = listnvsanxuat[i].GetComponent<ItemNhiemVu>().idNhiemVu;
                if (!PlayerPrefs.HasKey("hoanthanhnhiemvu" + id))
                    if (DataMission.instance.listNV[id].id == idvatpham)
                    {
                        PlayerPrefs.SetInt("nhiemvu" + id, PlayerPrefs.GetInt("nhiemvu" + id) + soluong);
                        listnvsanxuat[i].GetComponent<ItemNhiemVu>().setDetail();
                    }
            }
    }
    public void checknvnangcap(int idcongtrinh, string loaicongtrinh)
    {
        if (listnvnangcap.Count > 0)
            for (int i = 0; i < listnvnangcap.Count; i++)
            {
                int id = listnvnangcap[i].GetComponent<ItemNhiemVu>().idNhiemVu;
                if (!PlayerPrefs.HasKey("hoanthanhnhiemvu" + id))
                {
                    if (DataMission.instance.listNV[id].loai.ToString() == loaicongtrinh && DataMission.instance.listNV[id].id == idcongtrinh)
                    {
                        PlayerPrefs.SetInt("nhiemvu" + id, PlayerPrefs.GetInt("nhiemvu" + id) + 1);
                        listnvnangcap[i].GetComponent<ItemNhiemVu>().setDetail();
                    }
                }


            }
    }


    /// <summary>
    /// FindObjectsOfType skips inactive objects, so the placeholders of finished missions never
    /// count. With no finished item, the completion marker is turned off. Otherwise it is turned on
    /// only while iconnew is hidden, and left as it was when iconnew is showing.
    /// </summary>
    public void checkHoanthanhNV()
    {
        int sl = 0;
        foreach (ItemNhiemVu it in FindObjectsOfType<ItemNhiemVu>())
        {
            if (it.GetComponent<ItemNhiemVu>().checkhoanthanh)
            {
                sl++;
            }
        }
        if (sl == 0)
        {
            iconComplete.SetActive(false);
        }
        else if (!iconnew.activeInHierarchy)
        {
            iconComplete.SetActive(true);
        }
    }

    public void SinhHieuUng()
    {
        Vector2 worldPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);


        Destroy(Instantiate(hieuUng, worldPosition, Quaternion.identity), 2);
    }
    Coroutine coroutine;
    Transform target;
    /// <summary>
    /// Replaces any hand still showing. The old coroutine is stopped because its delayed
    /// Destroy(Obj) reads the shared field and would otherwise remove the new hand early. With
    /// canvas true the hand is parented to pos; otherwise it is placed at pos's world position.
    /// </summary>
    public void sinhbantay(Transform pos, bool canvas)
    {
        target = pos;
        if (Obj != null)
        {
            Destroy(Obj);
        }
        if (coroutine != null)
            StopCoroutine(coroutine);
        if (canvas)
            coroutine = StartCoroutine(sinhcanvas());
        else
            coroutine = StartCoroutine(sinh());


    }

    IEnumerator sinhcanvas()
    {
        Obj = Instantiate(bantay, target);
        Obj.transform.localScale = new Vector3(100, 100, 100);
        Obj.transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 101;
        yield return new WaitForSeconds(2);
        Destroy(Obj);
    }
    IEnumerator sinh()
    {
        Obj = Instantiate(bantay, target.position, Quaternion.identity);
        // Obj then refers to a destroyed object, which Unity's != null check treats as null.
        yield return new WaitForSeconds(2);
        Destroy(Obj);
    }
}
