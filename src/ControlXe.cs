using DG.Tweening;
using UnityEngine;

/// <summary>
/// Delivery truck: the goods truck drives the posChuyenHang waypoints, then the money truck drives
/// PosCHuyenTien, then the gold truck waits for collection.
/// </summary>
public class ControlXe : MonoBehaviour
{
    public static ControlXe instance;
    public Transform[] posChuyenHang;
    public Transform[] PosCHuyenTien;
    public GameObject xekhong;
    public GameObject xechohang;
    public GameObject xechotien;
    public GameObject xevang;
    public int i;
    public int j;
    public bool chohang;
    public bool chotien;
    public bool checkHoatDong;
    public int usd;
    public int coin;
    public int exp;
    [SerializeField] GameObject bantay;
    GameObject ob;
    private void Start()
    {
        instance = this;
    }
    public void batdauVanchuyen()
    {
        DialogDonHang.instance.Close();
        checkHoatDong = true;
        chohang = true;
        xekhong.SetActive(false);
        xechohang.SetActive(true);
        xechotien.SetActive(true);
        xevang.SetActive(false);
        btnSetting.instance.Carstart();
    }
    /// <summary>
    /// Skips the remaining trip by jumping straight to the gold truck; i and j stay where they were
    /// until thuTien resets them.
    /// </summary>
    public void xongnhanh()
    {
        chotien = false;
        chohang = false;
        xevang.SetActive(true);
        xekhong.SetActive(false);
        xechohang.SetActive(false);
        xechotien.SetActive(false);
    }
    /// <summary>
    /// Resets both waypoint indexes and puts both trucks back on their first waypoint so the next
    /// trip starts from the beginning.
    /// </summary>
    public void thuTien()
    {
        i = 0;
        j = 0;
        checkHoatDong = false;
        xekhong.SetActive(true);
        xevang.SetActive(false);
        xechohang.transform.position = posChuyenHang[0].position;
        xechotien.transform.position = PosCHuyenTien[0].position;
        if (PlayerPrefs.HasKey("huongdan"))
        {
            Manager.instance.XongHuongDan();
        }
        else
        {
            if (ob != null)
            {
                Destroy(ob);
            }                
        }
            
    }
    private void Update()
    {
        if (chohang)
        {
            // car  chyen hang
            xechohang.transform.position = Vector3.MoveTowards(xechohang.transform.position, posChuyenHang[i].position, 1 * Time.deltaTime);
            if (i < posChuyenHang.Length - 1)
            {
                if (Vector3.Distance(xechohang.transform.position, posChuyenHang[i].position) == 0)
                {
                    i++;
                    // Which of the three child sprites shows depends on the waypoint just reached;
                    // the layout assumes at least seven waypoints and three children.
                    if (i == 1 || i == 3)
                    {
                        xechohang.transform.GetChild(0).gameObject.SetActive(true);
                        xechohang.transform.GetChild(1).gameObject.SetActive(false);
                        xechohang.transform.GetChild(2).gameObject.SetActive(false);
                    }
                    if (i == 0 || i == 2 || i == 4 || i == 6)
                    {
                        xechohang.transform.GetChild(0).gameObject.SetActive(false);
                        xechohang.transform.GetChild(1).gameObject.SetActive(true);
                        xechohang.transform.GetChild(2).gameObject.SetActive(false);
                    }
                    if(i == 5)
                    {
                        xechohang.transform.GetChild(0).gameObject.SetActive(false);
                        xechohang.transform.GetChild(1).gameObject.SetActive(false);
                        xechohang.transform.GetChild(2).gameObject.SetActive(true);
                    }
                }
            }
            else
            {
                // At the last waypoint the goods leg ends and the money truck starts on the next
                // frame.
                if (Vector3.Distance(xechohang.transform.position, posChuyenHang[i].position) == 0)
                {
                    chohang = false;
                    chotien = true;
                }
                   
            }
        }    
        if(chotien)
        {
            xechotien.transform.position = Vector3.MoveTowards(xechotien.transform.position, PosCHuyenTien[j].position, 1 * Time.deltaTime);
            if (j < PosCHuyenTien.Length -1)
            {
                if (Vector3.Distance(xechotien.transform.position, PosCHuyenTien[j].position) == 0)
                {
                    j++;
                    // Same sprite switching for the return leg, keyed on j.
                    if(j == 0 || j == 1 || j == 5 || j == 3)
                    {
                        xechotien.transform.GetChild(0).gameObject.SetActive(true);
                        xechotien.transform.GetChild(1).gameObject.SetActive(false);
                        xechotien.transform.GetChild(2).gameObject.SetActive(false);
                    }
                    if(j == 2)
                    {
                        xechotien.transform.GetChild(0).gameObject.SetActive(false);
                        xechotien.transform.GetChild(1).gameObject.SetActive(true);
                        xechotien.transform.GetChild(2).gameObject.SetActive(false);
                    }    
                    if(j == 4)
                    {
                        xechotien.transform.GetChild(0).gameObject.SetActive(false);
                        xechotien.transform.GetChild(1).gameObject.SetActive(false);
                        xechotien.transform.GetChild(2).gameObject.SetActive(true);
                    }
                }    
            }    
            else
            {
                // End of the return leg: only the gold truck stays visible until thuTien collects
                // it.
                if(Vector3.Distance(xechotien.transform.position, PosCHuyenTien[j].position) == 0)
                {
                    chotien = false;
                    xechotien.SetActive(false);
                    xechohang.SetActive(false);
                    xevang.SetActive(true);
                    btnSetting.instance.Carend();
                }   
            }    
        }     
    }
}
