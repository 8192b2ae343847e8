/*
 * Runs the order board as a single shared dialog. On first run it seeds the saved order indices
 * for eight slots, then turns on as many order slots as the player's level allows, and draws one
 * chosen order's name, rewards and ingredient progress. DonHang slots call into it through
 * instance to fill the detail panel, record the chosen order in iddhDachon and show the shared
 * completion icon, and CheckDonHang re-checks every slot after stock changes. Open and Close scale
 * the first child instead of deactivating the object, so the dialog stays live while hidden, and a
 * tutorial step saved under "huongdan" can block either action.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogDonHang : MonoBehaviour
{
    public static DialogDonHang instance;
    [SerializeField] private Text txtName;
    /// <summary>
    /// Reward badges; the first child of each holds the Text that HienDetail writes the amount
    /// into.
    /// </summary>
    public GameObject usd, exp, coin;
    /// <summary>
    /// Ingredient cells, at least six: each cell's Image shows the product icon, child 0 holds the
    /// have/need text and child 1 is the marker for enough stock.
    /// </summary>
    public GameObject listNL;
    public Button btnBan, btnDel;
    /// <summary>
    /// Slot objects indexed by slot id; checkSoDh enables the first sodonhang of them, and
    /// DonHang.OnPointerClick swaps their select/unselect sprites.
    /// </summary>
    public GameObject[] dsDH;
    [SerializeField] private Text totalUsd, totalCoin;
    public GameObject detail, wait, iconComplete;
    public Sprite select, unselect;
    /// <summary>
    /// Order index, not slot id, of the order shown in the detail panel; DonHang.xoa compares it
    /// with a slot's iddh to decide whether to redraw the panel.
    /// </summary>
    public int iddhDachon;

    private void Awake()
    {
        // Set before the slots that checkSoDh switches on start, since DonHang.Start reads it.
        instance = this;
        // The single dh0 key decides for all eight: if it exists, every slot index is taken as
        // already saved and left alone.
        if (!PlayerPrefs.HasKey("dh0"))
        {
            // Starting order indices into Manager.mangDH, one per slot key; DonHang.loadDhMoi
            // overwrites a slot's key when it draws a replacement.
            PlayerPrefs.SetInt("dh0", 0);
            PlayerPrefs.SetInt("dh1", 2);
            PlayerPrefs.SetInt("dh2", 15);
            PlayerPrefs.SetInt("dh3", 22);
            PlayerPrefs.SetInt("dh4", 28);
            PlayerPrefs.SetInt("dh5", 29);
            PlayerPrefs.SetInt("dh6", 36);
            PlayerPrefs.SetInt("dh7", 39);
        }
        checkSoDh();
    }

    public void checkTotal()
    {
        // Balances are read straight from PlayerPrefs, so callers must run this after any money
        // change to refresh the labels.
        totalUsd.text = PlayerPrefs.GetInt("usd").ToString();
        totalCoin.text = PlayerPrefs.GetInt("coin").ToString();
    }
    public void Open()
    {
        // During the tutorial only step 13 lets the panel open, and that step also spawns a
        // pointing hand on Oder1; with no tutorial key the panel always opens. The camera lock and
        // total refresh happen either way, even when the panel stays at scale zero.
        if (PlayerPrefs.HasKey("huongdan"))
        {
            if (PlayerPrefs.GetInt("huongdan") == 13)
            {
                Manager.instance.SinhBanTayCanvas(GameObject.Find("Oder1").transform);
                this.transform.GetChild(0).localScale = Vector3.one;
            }
        }
        else
        {
            this.transform.GetChild(0).localScale = Vector3.one;
        }
        Manager.instance.LockCam();
        checkTotal();
    }

    public void Close()
    {
        // Mirrors Open: the panel shrinks only with no tutorial key or at step 16, but the camera
        // is unlocked regardless.
        if (!PlayerPrefs.HasKey("huongdan"))
        {
            this.transform.GetChild(0).localScale = Vector3.zero;
        }
        else if (PlayerPrefs.GetInt("huongdan") == 16)
        {
            this.transform.GetChild(0).localScale = Vector3.zero;
        }
        Manager.instance.UnlockCam();
    }

    public void checkSoDh()
    {
        // Level sets the visible slot count: below 2 gives 1, 2–3 gives 2, 4–5 gives 3, 6 gives 4,
        // 7 gives 5, 8–9 gives 6, 10–11 gives 7, 12 or more gives 8. For example level 9 stores 6
        // and enables dsDH[0] to dsDH[5].
        if (PlayerPrefs.GetInt("level") < 2)
        {
            PlayerPrefs.SetInt("sodonhang",1);
        }
        else if (PlayerPrefs.GetInt("level") >= 2 && PlayerPrefs.GetInt("level") < 4)
        {
            PlayerPrefs.SetInt("sodonhang",2);
        }
        else if (PlayerPrefs.GetInt("level") >= 4 && PlayerPrefs.GetInt("level") < 6)
        {
            PlayerPrefs.SetInt("sodonhang",3);
        }
        else if (PlayerPrefs.GetInt("level") >= 6 && PlayerPrefs.GetInt("level") < 7)
        {
            PlayerPrefs.SetInt("sodonhang",4);
        }
        else if (PlayerPrefs.GetInt("level") >=7 && PlayerPrefs.GetInt("level") < 8)
        {
            PlayerPrefs.SetInt("sodonhang", 5);
        }
        else if (PlayerPrefs.GetInt("level") >= 8 && PlayerPrefs.GetInt("level") < 10)
        {
            PlayerPrefs.SetInt("sodonhang", 6);
        }
        else if (PlayerPrefs.GetInt("level") >= 10 && PlayerPrefs.GetInt("level") < 12)
        {
            PlayerPrefs.SetInt("sodonhang", 7);
        }
        else if (PlayerPrefs.GetInt("level") >= 12)
        {
            PlayerPrefs.SetInt("sodonhang", 8);
        }

        // Only activates slots and never hides any; sodonhang is rewritten on each call, and
        // DonHang.loadDhMoi reads it to size its exclusion list.
        for (int i = 0; i < PlayerPrefs.GetInt("sodonhang"); i++)
        {
            dsDH[i].SetActive(true);
        }
    }

    public void CheckDonHang()
    {
        checkSoDh();
        int dem = 0;
        // FindObjectsOfType returns only active slots, so slots hidden by level are neither
        // rechecked nor counted.
        DonHang[] donhang = GameObject.FindObjectsOfType<DonHang>();
        for (int j = 0; j < donhang.Length; j++)
        {
            // SendMessage runs checkHoanThanh at once, so the hoanThanh read next is already up to
            // date.
            donhang[j].SendMessage("checkHoanThanh");
            if (donhang[j].GetComponent<DonHang>().hoanThanh)
            {
                dem++;
            }
        }
        // The icon is set here from the final count because checkHoanThanh only ever turns it on,
        // never off.
        if (dem == 0)
        {
            iconComplete.SetActive(false);
            
        }
        else
        {
            iconComplete.SetActive(true);
            
        }
        // The boat check applies only from level 10 on, once the pier has started (BenTau.bat).
        if (PlayerPrefs.GetInt("level")>= 10 && ControlTHuyen.instance != null)
        {
            ControlTHuyen.instance.checkSanPham();
        }

    }

    /// <summary>
    /// Fills the detail panel for order index iddh from Manager.mangDH.
    /// </summary>
    public void HienDetail(int iddh)
    {
        // All six cells are hidden first so an order with fewer items leaves no cells from the
        // order shown before.
        for (int l = 0; l < 6; l++)
        {
            listNL.transform.GetChild(l).gameObject.SetActive(false);
        }
        // Vietnamese and Indonesian systems get their own name field; every other language uses
        // name.
        if (Application.systemLanguage == SystemLanguage.Vietnamese)
        {
            txtName.text = Manager.instance.mangDH[iddh].ten;
        }
        else if (Application.systemLanguage == SystemLanguage.Indonesian)
        {
            txtName.text = Manager.instance.mangDH[iddh].tenindo;
        }
        else
        {
            txtName.text = Manager.instance.mangDH[iddh].name;
        }
        usd.transform.GetChild(0).GetComponent<Text>().text = Manager.instance.mangDH[iddh].usd.ToString();
        exp.transform.GetChild(0).GetComponent<Text>().text = Manager.instance.mangDH[iddh].exp.ToString();
        // The coin badge is hidden when the order pays no coin; its text is still written below.
        if (Manager.instance.mangDH[iddh].coin != 0)
        {
            coin.SetActive(true);
        }
        else
        {
            coin.SetActive(false);
        }
        coin.transform.GetChild(0).GetComponent<Text>().text = Manager.instance.mangDH[iddh].coin.ToString();
        // Cell k shows item k, so an order's item count must stay within the six cells hidden
        // above.
        for (int k = 0; k < Manager.instance.mangDH[iddh].item.Length; k++)
        {
            listNL.transform.GetChild(k).gameObject.SetActive(true);
            int idItem = Manager.instance.mangDH[iddh].item[k].idItem;
            int soluong = Manager.instance.mangDH[iddh].item[k].soluong;
            // Each product kind keeps stock under its own PlayerPrefs prefix plus idItem and takes
            // its icon from a different Manager table; the four cases otherwise match.
            switch (Manager.instance.mangDH[iddh].item[k].loai)
            {
                case Manager.Loai.nongsan:
                    listNL.transform.GetChild(k).GetComponent<Image>().sprite = Manager.instance.ns.data[idItem].iconsanpham;
                    // Example: 3 in stock against 5 needed shows "3/5" with child 1 hidden; at 5
                    // or more child 1 shows.
                    listNL.transform.GetChild(k).GetChild(0).GetComponent<Text>().text = PlayerPrefs.GetInt("slnongsan" + idItem).ToString() + "/" + soluong;
                    if (PlayerPrefs.GetInt("slnongsan" + idItem) >= soluong)
                    {
                        listNL.transform.GetChild(k).GetChild(1).gameObject.SetActive(true);
                    }
                    else
                    {
                        listNL.transform.GetChild(k).GetChild(1).gameObject.SetActive(false);
                    }
                    break;
                case Manager.Loai.cayanqua:
                    listNL.transform.GetChild(k).GetComponent<Image>().sprite = Manager.instance.cln.data[idItem].iconsanpham;
                    listNL.transform.GetChild(k).GetChild(0).GetComponent<Text>().text = PlayerPrefs.GetInt("slqua" + idItem).ToString() + "/" + soluong;
                    if (PlayerPrefs.GetInt("slqua" + idItem) >= soluong)
                    {
                        listNL.transform.GetChild(k).GetChild(1).gameObject.SetActive(true);
                    }
                    else
                    {
                        listNL.transform.GetChild(k).GetChild(1).gameObject.SetActive(false);
                    }
                    break;
                case Manager.Loai.spvatnuoi:

                    listNL.transform.GetChild(k).GetComponent<Image>().sprite = Manager.instance.vn.data[idItem].iconsanpham;
                    listNL.transform.GetChild(k).GetChild(0).GetComponent<Text>().text = PlayerPrefs.GetInt("slsanphamvatnuoi" + idItem).ToString() + "/" + soluong;
                    if (PlayerPrefs.GetInt("slsanphamvatnuoi" + idItem) >= soluong)
                    {
                        listNL.transform.GetChild(k).GetChild(1).gameObject.SetActive(true);
                    }
                    else
                    {
                        listNL.transform.GetChild(k).GetChild(1).gameObject.SetActive(false);
                    }

                    break;
                case Manager.Loai.spnhamay:
                    // Factory products take their sprite straight from the mangSpNhaMay array, not
                    // from a data entry's iconsanpham.
                    listNL.transform.GetChild(k).GetComponent<Image>().sprite = Manager.instance.mangSpNhaMay[idItem];
                    listNL.transform.GetChild(k).GetChild(0).GetComponent<Text>().text = PlayerPrefs.GetInt("slsanphamnhamay" + idItem).ToString() + "/" + soluong;
                    if (PlayerPrefs.GetInt("slsanphamnhamay" + idItem) >= soluong)
                    {
                        listNL.transform.GetChild(k).GetChild(1).gameObject.SetActive(true);
                    }
                    else
                    {
                        listNL.transform.GetChild(k).GetChild(1).gameObject.SetActive(false);
                    }

                    break;

            }
        }
    }
}
