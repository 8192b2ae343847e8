/*
 * Drives a factory's production dialog, with all progress kept in PlayerPrefs keys that end with
 * the factory name. OpenDialog stores the factory index and name, then ShowInfo wires one button
 * per product and showDetail draws the production queue. Picking a product with btnChonSanPham
 * sets idtrongNM, check and the ingredient tally dem. SanXuat reads those to append the product to
 * the queue, and truNguyenLieu deducts the ingredients. "slosanxuat" holds how many slots are
 * unlocked and "dangsanxuat" how many are filled, while MoO2, MoO3 and btnYesMoO buy extra slots
 * with coins. Close and the tutorial coroutine delay strip the button listeners that ShowInfo
 * adds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogNhaMay : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so it stays null until this component's Start has run.
    /// </summary>
    public static DialogNhaMay instance;
    [SerializeField]
    Text txtName, txtVang;
    [SerializeField]
    GameObject listSx, listSp;
    public Text txtTime;
    [SerializeField]
    GameObject[] mangItemSx;
    [SerializeField]
    GameObject[] mangNl;
    [SerializeField]
    Text txtTen, txtTTTime, txtCapMo;
    /// <summary>
    /// Index into Manager.instance.ct.data for the open factory; tenNhaMay is appended to every
    /// per-factory PlayerPrefs key.
    /// </summary>
    int idNhaMay;
    string tenNhaMay;
    [SerializeField]
    Sprite usd, dangsx, khongsx;
    /// <summary>
    /// Coin price of the slot unlock awaiting confirmation, set by MoO2 (10) or MoO3 (20) and
    /// charged by btnYesMoO.
    /// </summary>
    int vangMoO;
    public GameObject btnMo2, btnMo3;
    /// <summary>
    /// Index into the factory's vp array of the product last picked with btnChonSanPham.
    /// </summary>
    int idtrongNM;
    /// <summary>
    /// True once a product has been picked; SanXuat refuses to run while it is false, and Close and
    /// delay reset it.
    /// </summary>
    bool check = false;
    /// <summary>
    /// How many of the picked product's ingredients the player holds enough of; SanXuat starts
    /// production only when this equals the ingredient count.
    /// </summary>
    int dem;
    public GameObject btndungVang, btnTatSx;
    // Start is called before the first frame update
    void Start()
    {
        instance = this;
    }

    public void OpenDialog(int id, string name)
    {
        // Hides the selected product's name until btnChonSanPham scales it back to one.
        txtName.transform.localScale = Vector3.zero;
        idNhaMay = id;
        tenNhaMay = name;
        transform.GetChild(0).gameObject.SetActive(true);
        transform.GetChild(1).gameObject.SetActive(true);
        transform.GetChild(2).gameObject.SetActive(true);
        // The slot 2 and 3 unlock buttons follow the unlocked count: 1 shows both, 2 shows only
        // slot 3's, 3 shows neither; any other value, including 0 for a missing key, leaves them
        // as they were.
        if (PlayerPrefs.GetInt("slosanxuat" + tenNhaMay) == 1)
        {
            btnMo2.SetActive(true);
            btnMo3.SetActive(true);
        }
        else if (PlayerPrefs.GetInt("slosanxuat" + tenNhaMay) == 2)
        {
            btnMo2.SetActive(false);
            btnMo3.SetActive(true);
        }
        else if (PlayerPrefs.GetInt("slosanxuat" + tenNhaMay) == 3)
        {
            btnMo2.SetActive(false);
            btnMo3.SetActive(false);
        }
        // ShowInfo runs first to wire the product buttons, then showDetail draws this factory's
        // queue.
        ShowInfo();
        showDetail();
        // Records the open factory's name under "chon" and calls Manager's tatButton, which Close
        // pairs with batButton.
        PlayerPrefs.SetString("chon", tenNhaMay);
        Manager.instance.tatButton();
    }

    public void Close()
    {

        // While the "huongdan" key exists, the panels stay open and the listeners stay attached,
        // and only batButton runs; delay performs the same teardown for the tutorial path.
        if (!PlayerPrefs.HasKey("huongdan"))
        {
            check = false;
            transform.GetChild(0).gameObject.SetActive(false);
            transform.GetChild(1).gameObject.SetActive(false);
            transform.GetChild(2).gameObject.SetActive(false);
            transform.GetChild(3).gameObject.SetActive(false);
            // Six is the fixed item-button count; removing the listeners keeps the next ShowInfo
            // from stacking a second handler on each button.
            for (int i = 0; i < 6; i++)
            {
                mangItemSx[i].SetActive(false);
                mangItemSx[i].GetComponent<Button>().onClick.RemoveAllListeners();
                mangItemSx[i].transform.GetChild(0).GetComponent<Button>().onClick.RemoveAllListeners();
            }
        }
        Manager.instance.batButton();
    }

    public void ShowInfo()
    {
        // One button per product in this factory, so mangItemSx must hold at least as many buttons
        // as vp has products.
        for (int i = 0; i < Manager.instance.ct.data[idNhaMay].vp.Length; i++)
        {
            mangItemSx[i].SetActive(true);
            // A product shows its locked icon while the player's "level" is below its capmo, e.g.
            // level 4 against capmo 5.
            if (PlayerPrefs.GetInt("level") < Manager.instance.ct.data[idNhaMay].vp[i].capmo)
            {
                mangItemSx[i].GetComponent<Image>().sprite = Manager.instance.ct.data[idNhaMay].vp[i].iconLock;
            }
            else
            {
                mangItemSx[i].GetComponent<Image>().sprite = Manager.instance.ct.data[idNhaMay].vp[i].iconOpen;
            }
            // Copies i so each delegate captures its own index; with the shared loop variable,
            // every button would report the final value of i.
            int idchon = i;
            mangItemSx[i].GetComponent<Button>().onClick.AddListener(delegate
            {
                btnChonSanPham(idchon);
            });
            // The item's first child is the info button, which opens the ingredient panel instead
            // of selecting the product.
            mangItemSx[i].transform.GetChild(0).GetComponent<Button>().onClick.AddListener(delegate
            {
                ShowThongTin(idchon);
            });
        }
    }

    /// <summary>
    /// Ingredient info panel for product idchon. Up to four ingredient rows are shown.
    /// </summary>
    public void ShowThongTin(int idchon)
    {
        // Child 3 is the ingredient info panel; all rows are hidden first so a product with fewer
        // ingredients leaves no stale rows.
        transform.GetChild(3).gameObject.SetActive(true);
        for (int i = 0; i < 4; i++)
        {
            mangNl[i].SetActive(false);
        }
        // Vietnamese and Indonesian systems get tenvp and tenvpindo; every other language falls
        // back to namevp.
        if (Application.systemLanguage == SystemLanguage.Vietnamese)
        {
            txtTen.text = Manager.instance.ct.data[idNhaMay].vp[idchon].tenvp;
        }
        else if (Application.systemLanguage == SystemLanguage.Indonesian)
        {
            txtTen.text = Manager.instance.ct.data[idNhaMay].vp[idchon].tenvpindo;
        }
        else
        {
            txtTen.text = Manager.instance.ct.data[idNhaMay].vp[idchon].namevp;
        }
        
        // Production time drops 10 seconds for each factory level above 1 and prints as minutes
        // and seconds: timesanxuat 300 at "level"+name 3 gives 280, shown as "4 m.40 s.".
        txtTTTime.text = (Manager.instance.ct.data[idNhaMay].vp[idchon].timesanxuat - (PlayerPrefs.GetInt("level" + tenNhaMay) - 1) * 10) / 60 + " m." + (Manager.instance.ct.data[idNhaMay].vp[idchon].timesanxuat - (PlayerPrefs.GetInt("level" + tenNhaMay) - 1) * 10) % 60 + " s.";
        txtCapMo.text = Manager.instance.ct.data[idNhaMay].vp[idchon].capmo.ToString();
        for (int i = 0; i < Manager.instance.ct.data[idNhaMay].vp[idchon].nl.Length; i++)
        {
            mangNl[i].SetActive(true);
            int loai = Manager.instance.ct.data[idNhaMay].vp[idchon].nl[i].id;
            int sl = Manager.instance.ct.data[idNhaMay].vp[idchon].nl[i].sl;
            // Each ingredient kind takes its icon from a different Manager table and its stock
            // from its own key prefix; rows show held/required, except money, which shows only the
            // price.
            switch (Manager.instance.ct.data[idNhaMay].vp[idchon].nl[i].loai.ToString())
            {
                case "nongsan":
                    mangNl[i].GetComponent<Image>().sprite = Manager.instance.ns.data[loai].iconsanpham;
                    mangNl[i].transform.GetChild(0).GetComponent<Text>().text = PlayerPrefs.GetInt("slnongsan" + loai) + "/" + sl;
                    break;
                case "qua":
                    mangNl[i].GetComponent<Image>().sprite = Manager.instance.cln.data[loai].iconsanpham;
                    mangNl[i].transform.GetChild(0).GetComponent<Text>().text = PlayerPrefs.GetInt("slqua" + loai) + "/" + sl;
                    break;
                case "spvatnuoi":
                    mangNl[i].GetComponent<Image>().sprite = Manager.instance.vn.data[loai].iconsanpham;
                    mangNl[i].transform.GetChild(0).GetComponent<Text>().text = PlayerPrefs.GetInt("slsanphamvatnuoi" + loai) + "/" + sl;
                    break;
                case "spnhamay":
                    mangNl[i].GetComponent<Image>().sprite = Manager.instance.mangSpNhaMay[loai];
                    mangNl[i].transform.GetChild(0).GetComponent<Text>().text = PlayerPrefs.GetInt("slsanphamnhamay" + loai) + "/" + sl;
                    break;
                case "tien":
                    mangNl[i].GetComponent<Image>().sprite = usd;
                    mangNl[i].transform.GetChild(0).GetComponent<Text>().text = sl.ToString();
                    break;
            }
            mangNl[i].GetComponent<Image>().SetNativeSize();
        }
    }

    public void btnChonSanPham(int idchon)
    {
        // At tutorial step 37 a pointer hand is placed on the produce button, whether or not the
        // level check below passes.
        if (PlayerPrefs.GetInt("huongdan") == 37)
        {
            Manager.instance.SinhBanTayCanvas(GameObject.Find("btnSanXuatVatPham").transform);
        }
        // Picking needs the player's level to reach capmo; otherwise only the warning shows and
        // the previous selection is kept.
        if (Manager.instance.ct.data[idNhaMay].vp[idchon].capmo <= PlayerPrefs.GetInt("level"))
        {
            idtrongNM = idchon;
            transform.GetChild(3).gameObject.SetActive(false);
            txtName.transform.localScale = Vector3.one;
            check = true;
            if (Application.systemLanguage == SystemLanguage.Vietnamese)
            {
                txtTen.text = Manager.instance.ct.data[idNhaMay].vp[idchon].tenvp;
                txtName.text = Manager.instance.ct.data[idNhaMay].vp[idchon].tenvp;
            }
            else if (Application.systemLanguage == SystemLanguage.Indonesian)
            {
                txtTen.text = Manager.instance.ct.data[idNhaMay].vp[idchon].tenvpindo;
                txtName.text = Manager.instance.ct.data[idNhaMay].vp[idchon].tenvpindo;
            }
            else
            {
                txtTen.text = Manager.instance.ct.data[idNhaMay].vp[idchon].namevp;
                txtName.text = Manager.instance.ct.data[idNhaMay].vp[idchon].namevp;
            }
            // Previews the picked product's locked icon in the next empty slot, whose index equals
            // the filled count; with three slots filled, no preview is placed.
            if (PlayerPrefs.GetInt("dangsanxuat" + tenNhaMay) < 3)
            {
                listSx.transform.GetChild(PlayerPrefs.GetInt("dangsanxuat" + tenNhaMay)).transform.GetChild(0).localScale = Vector3.one;
                listSx.transform.GetChild(PlayerPrefs.GetInt("dangsanxuat" + tenNhaMay)).transform.GetChild(0).GetComponent<Image>().sprite = Manager.instance.ct.data[idNhaMay].vp[idchon].iconLock;
            }
            // Recounts from zero on every pick. An ingredient counts when the held stock is at
            // least the requirement, and money is checked against "usd". A kind outside these five
            // cases never counts, so a product that needs one cannot start.
            dem = 0;
            for (int i = 0; i < Manager.instance.ct.data[idNhaMay].vp[idchon].nl.Length; i++)
            {
                int loai = Manager.instance.ct.data[idNhaMay].vp[idchon].nl[i].id;
                int sl = Manager.instance.ct.data[idNhaMay].vp[idchon].nl[i].sl;
                switch (Manager.instance.ct.data[idNhaMay].vp[idchon].nl[i].loai.ToString())
                {
                    case "nongsan":
                        if (sl > PlayerPrefs.GetInt("slnongsan" + loai))
                        {
                        }
                        else
                            dem++;
                        break;
                    case "qua":
                        if (sl > PlayerPrefs.GetInt("slqua" + loai))
                        {
                        }
                        else
                            dem++;
                        break;
                    case "spvatnuoi":
                        if (sl > PlayerPrefs.GetInt("slsanphamvatnuoi" + loai))
                        {
                        }
                        else
                            dem++;
                        break;
                    case "spnhamay":
                        if (sl > PlayerPrefs.GetInt("slsanphamnhamay" + loai))
                        {
                        }
                        else
                            dem++;
                        break;
                    case "tien":
                        if (sl > PlayerPrefs.GetInt("usd"))
                        {
                        }
                        else
                            dem++;
                        break;
                }
            }
        }
        else
        {
            Manager.instance.ThongBaoCanvas("Không đủ cấp độ!", "Not enough level!", "Levelnya tidak cukup!");
        }

    }

    public void MoO2()
    {
        // Slot 2 can only be bought while exactly one slot is unlocked; the shared confirm handler
        // is rebound each time so it fires once.
        if (PlayerPrefs.GetInt("slosanxuat" + tenNhaMay) == 1)
        {
            DialogDungVang.instance.Open("Bạn có muốn dùng 10 vàng để mở khóa ô này?", "Do you want to use 10 gold to unlock this box?", "Apakah kamu ingin menggunakan 10 emas untuk membuka kunci kotak ini?");
            DialogDungVang.instance.btnCo.onClick.RemoveAllListeners();
            DialogDungVang.instance.btnCo.onClick.AddListener(btnYesMoO);
            vangMoO = 10;
        }
    }

    /// <summary>
    /// Runs from the confirm dialog's yes button for either slot; the unlocked count decides which
    /// unlock button to hide before that count is incremented.
    /// </summary>
    public void btnYesMoO()
    {
        if (vangMoO > PlayerPrefs.GetInt("coin"))
        {
            Manager.instance.ThongBaoCanvas("Không đủ vàng!", "Not enough coin!", "Koin tidak cukup!");
        }
        else
        {
            Manager.instance.TangCoin(-vangMoO);
            DialogDungVang.instance.Close();
            if (PlayerPrefs.GetInt("slosanxuat" + tenNhaMay) == 1)
            {
                btnMo2.SetActive(false);
            }
            if (PlayerPrefs.GetInt("slosanxuat" + tenNhaMay) == 2)
            {
                btnMo3.SetActive(false);
            }
            PlayerPrefs.SetInt("slosanxuat" + tenNhaMay, PlayerPrefs.GetInt("slosanxuat" + tenNhaMay) + 1);
        }
        // btnTatSx is refreshed even when coins were short, and shows only when every unlocked
        // slot is filled.
        if (PlayerPrefs.GetInt("dangsanxuat" + tenNhaMay) < PlayerPrefs.GetInt("slosanxuat" + tenNhaMay))
        {
            btnTatSx.SetActive(false);
        }
        else btnTatSx.SetActive(true);
    }

    public void MoO3()
    {
        // Slot 3 requires slot 2 first, since it opens only when exactly two slots are unlocked.
        if (PlayerPrefs.GetInt("slosanxuat" + tenNhaMay) == 2)
        {
            DialogDungVang.instance.Open("Bạn có muốn dùng 20 vàng để mở khóa ô này?", "Do you want to use 20 gold to unlock this box?", "Apakah kamu ingin menggunakan 20 emas untuk membuka kunci kotak ini?");
            DialogDungVang.instance.btnCo.onClick.RemoveAllListeners();
            DialogDungVang.instance.btnCo.onClick.AddListener(btnYesMoO);
            vangMoO = 20;
        }
    }

    public void SanXuat()
    {
        if (check)
        {
            // The checks run in order: a product is picked, a slot is free (filled below
            // unlocked), then every ingredient is covered.
            if (PlayerPrefs.GetInt("dangsanxuat" + tenNhaMay) < PlayerPrefs.GetInt("slosanxuat" + tenNhaMay))
            {
                if (dem == Manager.instance.ct.data[idNhaMay].vp[idtrongNM].nl.Length)
                {
                    // The filled count is incremented first, so the new product's keys use the
                    // 1-based slot number: with one slot filled, the product is stored under
                    // "idtrongnhamay2"+name and its time under "time2"+name.
                    PlayerPrefs.SetInt("dangsanxuat" + tenNhaMay, PlayerPrefs.GetInt("dangsanxuat" + tenNhaMay) + 1);
                    PlayerPrefs.SetInt("idtrongnhamay" + PlayerPrefs.GetInt("dangsanxuat" + tenNhaMay) + tenNhaMay, idtrongNM);
                    PlayerPrefs.SetInt("time" + PlayerPrefs.GetInt("dangsanxuat" + tenNhaMay) + tenNhaMay, Manager.instance.ct.data[idNhaMay].vp[idtrongNM].timesanxuat - (PlayerPrefs.GetInt("level" + tenNhaMay) - 1) * 10);
                    // Only when the queue was empty is the scene object with the factory's name
                    // sent "sanxuat"; later items just wait in their slots.
                    if (PlayerPrefs.GetInt("dangsanxuat" + tenNhaMay) == 1)
                    {
                        GameObject.Find(tenNhaMay).SendMessage("sanxuat", idtrongNM);
                    }
                    // Deducting stock also reruns the selection, so dem reflects what remains if
                    // the button is pressed again.
                    truNguyenLieu();
                    showDetail();
                    // At tutorial step 38, Close keeps the panels open because the "huongdan" key
                    // exists, so the delay coroutine hides them itself.
                    if (PlayerPrefs.GetInt("huongdan") == 38)
                    {
                        ControlXe.instance.xongnhanh();
                        Close();
                        StartCoroutine(delay());
                    }
                }
                else
                {
                    Manager.instance.ThongBaoCanvas("Không đủ nguyên liệu!", "Not enough material!", "Tidak cukup bahan!");
                }
            }
            else
            {
                Manager.instance.ThongBaoCanvas("Không đủ ô sản xuất!", "Not enough production cells!", "Tidak cukup kotak produksi!");
            }
        }
        else
        {
            Manager.instance.ThongBaoCanvas("Bạn chưa chọn vật phẩm!", "You have not selected an item!", "Kamu belum memilih item!");
        }

    }

    IEnumerator delay()
    {
        // Same teardown as Close, but applied whether or not the tutorial key exists.
        check = false;
        transform.GetChild(0).gameObject.SetActive(false);
        transform.GetChild(1).gameObject.SetActive(false);
        transform.GetChild(2).gameObject.SetActive(false);
        transform.GetChild(3).gameObject.SetActive(false);
        for (int i = 0; i < 6; i++)
        {
            mangItemSx[i].SetActive(false);
            mangItemSx[i].GetComponent<Button>().onClick.RemoveAllListeners();
            mangItemSx[i].transform.GetChild(0).GetComponent<Button>().onClick.RemoveAllListeners();
        }
        // After one second the camera moves to the "XeVang" object and a pointer hand is spawned
        // there.
        yield return new WaitForSeconds(1f);
        Manager.instance.MoveCam(GameObject.Find("XeVang").transform.position);
        Manager.instance.SinhBanTay(GameObject.Find("XeVang").transform.position);
    }

    public void truNguyenLieu()
    {
        // Each ingredient's stock key drops by its required amount and tangKho receives the
        // negative amount; money goes through TangUsd instead.
        for (int i = 0; i < Manager.instance.ct.data[idNhaMay].vp[idtrongNM].nl.Length; i++)
        {
            int loai = Manager.instance.ct.data[idNhaMay].vp[idtrongNM].nl[i].id;
            int sl = Manager.instance.ct.data[idNhaMay].vp[idtrongNM].nl[i].sl;
            switch (Manager.instance.ct.data[idNhaMay].vp[idtrongNM].nl[i].loai.ToString())
            {
                case "nongsan":
                    PlayerPrefs.SetInt("slnongsan" + loai, PlayerPrefs.GetInt("slnongsan" + loai) - sl);
                    Manager.instance.tangKho(-sl);
                    break;
                case "qua":
                    PlayerPrefs.SetInt("slqua" + loai, PlayerPrefs.GetInt("slqua" + loai) - sl);
                    Manager.instance.tangKho(-sl);
                    break;
                case "spvatnuoi":
                    PlayerPrefs.SetInt("slsanphamvatnuoi" + loai, PlayerPrefs.GetInt("slsanphamvatnuoi" + loai) - sl);
                    Manager.instance.tangKho(-sl);
                    break;
                case "spnhamay":
                    PlayerPrefs.SetInt("slsanphamnhamay" + loai, PlayerPrefs.GetInt("slsanphamnhamay" + loai) - sl);
                    Manager.instance.tangKho(-sl);
                    break;
                case "tien":
                    Manager.instance.TangUsd(-sl);
                    break;
            }
        }
        // Afterwards the orders are rechecked and the product is reselected to refresh dem and the
        // preview. btnSetting is then notified for factory 2, for factories 3 and 4, and for
        // factories 5 to 7.
        DialogDonHang.instance.CheckDonHang();
        btnChonSanPham(idtrongNM);
        if (idNhaMay == 2)
        {
            btnSetting.instance.nhamayxay();
        }
        if (idNhaMay == 3 || idNhaMay == 4)
        {
            btnSetting.instance.siloAndcomposer();
        }
        if (idNhaMay == 5 || idNhaMay == 6 || idNhaMay == 7)
        {
            btnSetting.instance.Fire();
        }
    }
    public void showDetail()
    {
        // With a queue, all three slot icons are hidden and then only the filled ones are
        // revealed; slot i shows the product stored under "idtrongnhamay"+(i+1).
        if (PlayerPrefs.GetInt("dangsanxuat" + tenNhaMay) > 0)
        {
            for (int i = 0; i < 3; i++)
            {
                listSx.transform.GetChild(i).transform.GetChild(0).localScale = Vector3.zero;
            }
            listSp.SetActive(true);
            txtTime.gameObject.SetActive(true);
            // Only the first slot's frame switches between dangsx and khongsx.
            listSx.transform.GetChild(0).GetComponent<Image>().sprite = dangsx;
            for (int i = 0; i < PlayerPrefs.GetInt("dangsanxuat" + tenNhaMay); i++)
            {
                listSx.transform.GetChild(i).transform.GetChild(0).localScale = Vector3.one;
                listSx.transform.GetChild(i).transform.GetChild(0).GetComponent<Image>().sprite
                    = Manager.instance.mangSpNhaMay[Manager.instance.ct.data[idNhaMay].vp[PlayerPrefs.GetInt("idtrongnhamay" + (i + 1) + tenNhaMay)].idvatpham];
            }
            // The output panel always describes slot 1, the product in progress, showing its icon,
            // sanluong and exp.
            listSp.transform.GetChild(0).GetComponent<Image>().sprite
                    = Manager.instance.mangSpNhaMay[Manager.instance.ct.data[idNhaMay].vp[PlayerPrefs.GetInt("idtrongnhamay1" + tenNhaMay)].idvatpham];
            listSp.transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = Manager.instance.ct.data[idNhaMay].vp[PlayerPrefs.GetInt("idtrongnhamay1" + tenNhaMay)].sanluong.ToString();
            listSp.transform.GetChild(1).transform.GetChild(0).GetComponent<Text>().text = Manager.instance.ct.data[idNhaMay].vp[PlayerPrefs.GetInt("idtrongnhamay1" + tenNhaMay)].exp.ToString();
            btndungVang.SetActive(true);
        }
        else
        {
            // An empty queue hides the output panel, the timer and btndungVang, and clears every
            // slot icon.
            listSp.SetActive(false);
            txtTime.gameObject.SetActive(false);
            listSx.transform.GetChild(0).GetComponent<Image>().sprite = khongsx;
            for (int i = 0; i < listSx.transform.childCount; i++)
            {
                listSx.transform.GetChild(i).transform.GetChild(0).localScale = Vector3.zero;
            }
            btndungVang.SetActive(false);
        }
        // btnTatSx shows once the filled count reaches the unlocked count, e.g. 2 of 2.
        if (PlayerPrefs.GetInt("dangsanxuat" + tenNhaMay) < PlayerPrefs.GetInt("slosanxuat" + tenNhaMay))
        {
            btnTatSx.SetActive(false);
        }
        else btnTatSx.SetActive(true);
    }
    public void btnDungVang()
    {
        // For 5 coins the first slot's stored time is set to 0, a buff effect plays at the factory
        // object's position, and the dialog closes.
        if (PlayerPrefs.GetInt("coin") >= 5)
        {
            PlayerPrefs.SetInt("time1" + tenNhaMay, 0);
            Manager.instance.TangCoin(-5);
            Manager.instance.buff(GameObject.Find(tenNhaMay).transform.position);
            Close();
        }
        else
        {
            Manager.instance.ThongBaoCanvas("Không đủ vàng!", "Not enough coin", "Koin tidak cukup");
        }
    }

    public void btnNangCap()
    {
        // Upgrading is offered only while the queue is empty.
        if (PlayerPrefs.GetInt("dangsanxuat"+tenNhaMay)==0)
        {
            DialogUpgrade.instance.Open();
        }else
        {
            Manager.instance.ThongBaoCanvas("Không thể nâng cấp lúc này!", "Can't upgrade now!", "Tidak bisa meningkatkan sekarang!");
        }
    }
}
