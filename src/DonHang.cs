/*
 * One order slot on the board, numbered by id, holding the order index iddh saved under "dh"+id.
 * On Start it draws its order, checks ingredient stock and resumes any saved replacement wait,
 * drawing a new order if that wait ran out while the game was closed. Clicking it points the
 * shared DialogDonHang panel and its sell and delete buttons at this slot. Selling hands the
 * reward to ControlXe, deducts stock and draws a new order; deleting starts a 60-second countdown
 * (xoa) that saves its remaining seconds and a timestamp each tick and draws a new order at zero.
 * checkXoa marks a slot in that wait and turns Ban into a paid skip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DonHang : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private Text txtName;
    [SerializeField] private Text txtTimeCho;
    [SerializeField] private GameObject usd, coin,exp;
    [SerializeField] private GameObject tick;
    /// <summary>
    /// Index into Manager.mangDH, not the slot number; id is the slot.
    /// </summary>
    [SerializeField] private int iddh;

    /// <summary>
    /// Seconds left in the replacement wait; xoa lowers it once per second.
    /// </summary>
    public int time;
    /// <summary>
    /// Serialized slot number; the dh, timedh and timethoatdh keys are suffixed with it.
    /// </summary>
    [SerializeField] private int id;
    /// <summary>
    /// Number of the order's items that are in stock, rebuilt by checkHoanThanh.
    /// </summary>
    public int dem;
    /// <summary>
    /// hoanThanh is true when every item is in stock; checkXoa is true while the slot waits for a
    /// replacement.
    /// </summary>
    public bool hoanThanh, checkXoa;
    void Start()
    {

        // iddh must be loaded before ganDonHang and checkHoanThanh, which both index mangDH with
        // it.
        iddh = PlayerPrefs.GetInt("dh" + id);
        ganDonHang();
        checkHoanThanh();

        if (PlayerPrefs.HasKey("timedh" + id))
        {
            // Seconds since 1 January 2000 from the local clock, so New Year does not break the
            // elapsed time.
            int timehientai = (System.DateTime.Now - new System.DateTime(2000, 1, 1)).Days * 24*60*60 + System.DateTime.Now.Hour * 60 * 60 + System.DateTime.Now.Minute * 60 + System.DateTime.Now.Second;
            // The wait is over when the seconds since the last saved tick reach the seconds left
            // at that tick. Example: 40 left, saved at T; at T+50, 50 ≥ 40 draws a new order,
            // while at T+15 time becomes 40 − 15 = 25.
            if (timehientai - PlayerPrefs.GetInt("timethoatdh" + id) >= PlayerPrefs.GetInt("timedh" + id))
            {
                checkXoa = false;
                // Child 0 is the order face and child 1 the waiting face.
                transform.GetChild(0).gameObject.SetActive(true);
                transform.GetChild(1).gameObject.SetActive(false);
                loadDhMoi();
                // The keys are removed so the next start finds no wait to resume.
                PlayerPrefs.DeleteKey("timedh" + id);
                PlayerPrefs.DeleteKey("timethoatdh" + id);
            }
            else
            {
                checkXoa = true;
                time = PlayerPrefs.GetInt("timedh" + id) - (timehientai - PlayerPrefs.GetInt("timethoatdh" + id));
                transform.GetChild(0).gameObject.SetActive(false);
                transform.GetChild(1).gameObject.SetActive(true);
                // The shared panel shows the wait only for slot 0, the slot the buttons act on.
                if (id == 0)
                {
                    DialogDonHang.instance.detail.gameObject.SetActive(false);
                    DialogDonHang.instance.wait.gameObject.SetActive(true);
                    DialogDonHang.instance.btnBan.transform.GetChild(0).gameObject.SetActive(false);
                    DialogDonHang.instance.btnBan.transform.GetChild(1).gameObject.SetActive(true);
                }
                // Resumes the countdown from the remaining time; each tick saves a fresh
                // timestamp.
                StartCoroutine(xoa());
            }
        }
        // Slot 0 fills the detail panel at startup, after any new order above, and wires the
        // dialog buttons to itself until another slot is clicked.
        if(id ==0)
        {
            DialogDonHang.instance.HienDetail(iddh);
            DialogDonHang.instance.iddhDachon = iddh;
            DialogDonHang.instance.btnBan.onClick.AddListener(Ban);
            DialogDonHang.instance.btnDel.onClick.AddListener(Xoa);
        }
    }

    /// <summary>
    /// Picks a new order for this slot from the indices unlocked at the current level, leaving out
    /// those held by the slots on the board, this one included.
    /// </summary>
    public void loadDhMoi()
    {

        int so = 0;
        // Level sets the size of the pool through CapDoDH; from level 29 on the pool is fixed at
        // indices 0 to 76.
        if (PlayerPrefs.GetInt("level") < 29)
        {
            so = Manager.instance.CapDoDH[PlayerPrefs.GetInt("level")];
        }
        else
        {
            so = 77;
        }
        // Only the first sodonhang slots are excluded, the count checkSoDh last stored.
        int[] dhTrenBang = new int[PlayerPrefs.GetInt("sodonhang")];
        for (int j = 0; j < dhTrenBang.Length; j++)
        {
            dhTrenBang[j] = PlayerPrefs.GetInt("dh" + j.ToString());
        }
        // Candidates start as every index from 0 to so − 1.
        ArrayList dhConLai = new ArrayList();
        for (int k = 0; k < so; k++)
        {
            dhConLai.Add(k);
        }
        for (int ii = 0; ii < dhTrenBang.Length; ii++)
        {
            for (int i = 0; i < dhConLai.Count; i++)
            {
                if (dhTrenBang[ii] == (int)dhConLai[i])
                {
                    dhConLai.Remove(dhConLai[i]);
                }
            }
        }

        // If the other slots already take every unlocked index, dhConLai is empty and casting the
        // element Random.Range(0,0) returns throws.
        PlayerPrefs.SetInt("dh" + id, (int)dhConLai[Random.Range(0, dhConLai.Count)]);

        // Reading back the saved key keeps iddh equal to what a restart will load.
        iddh = PlayerPrefs.GetInt("dh"+id);
        ganDonHang();
        checkHoanThanh();
    }

    public void ganDonHang()
    {
        // Fills only this slot's name and reward badges; ingredient progress is drawn by
        // DialogDonHang.HienDetail.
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
        // The coin badge is shown only for orders that pay coin; its text is written either way.
        if (Manager.instance.mangDH[iddh].coin != 0)
        {
            coin.SetActive(true);
            
        }
        else
        {
            coin.SetActive(false);
            
        }
        coin.transform.GetChild(0).GetComponent<Text>().text = Manager.instance.mangDH[iddh].coin.ToString();

    }

    public void OnPointerClick(PointerEventData eventData)
    {

        // Tutorial step 14 moves the pointing hand on to btnShipping.
        if (PlayerPrefs.GetInt("huongdan")== 14)
        {
            Manager.instance.SinhBanTayCanvas(GameObject.Find("btnShipping").transform);
        }

        // Restarts the Oder animation state from its beginning.
        gameObject.GetComponent<Animator>().Play("Oder",-1,0);
        DialogDonHang.instance.HienDetail(iddh);
        // Listeners are cleared before adding so the buttons act on this slot alone; otherwise one
        // press would sell or delete for every slot clicked earlier.
        DialogDonHang.instance.btnBan.onClick.RemoveAllListeners();
        DialogDonHang.instance.btnDel.onClick.RemoveAllListeners();
        DialogDonHang.instance.btnBan.onClick.AddListener(Ban);
        DialogDonHang.instance.btnDel.onClick.AddListener(Xoa);
        // The panel's face follows this slot: waiting slots hide the detail and show the skip face
        // of btnBan.
        if (checkXoa)
        {
            DialogDonHang.instance.detail.gameObject.SetActive(false);
            DialogDonHang.instance.wait.gameObject.SetActive(true);
            DialogDonHang.instance.btnBan.transform.GetChild(0).gameObject.SetActive(false);
            DialogDonHang.instance.btnBan.transform.GetChild(1).gameObject.SetActive(true);
        }
        else
        {
            DialogDonHang.instance.detail.gameObject.SetActive(true);
            DialogDonHang.instance.wait.gameObject.SetActive(false);
            DialogDonHang.instance.btnBan.transform.GetChild(0).gameObject.SetActive(true);
            DialogDonHang.instance.btnBan.transform.GetChild(1).gameObject.SetActive(false);
        }
        // Stock is rechecked so the tick and animation match current stock when the order is
        // shown.
        checkHoanThanh();
        // Highlights this slot by index match with id and clears every other slot's highlight.
        for (int i = 0; i < DialogDonHang.instance.dsDH.Length; i++)
        {
            if (id == i)
            {
                DialogDonHang.instance.dsDH[i].GetComponent<Image>().sprite = DialogDonHang.instance.select;
            }
            else
            {
                DialogDonHang.instance.dsDH[i].GetComponent<Image>().sprite = DialogDonHang.instance.unselect;
            }
        }
        DialogDonHang.instance.iddhDachon = iddh;
    }

    public void checkHoanThanh()
    {
        // An order is complete only when every item meets its amount. Example: 3 items with 2 in
        // stock gives dem 2 and hoanThanh false.
        dem = 0;
        for (int i = 0; i < Manager.instance.mangDH[iddh].item.Length; i++)
        {
            int idItem = Manager.instance.mangDH[iddh].item[i].idItem;
            int soluong = Manager.instance.mangDH[iddh].item[i].soluong;

            switch (Manager.instance.mangDH[iddh].item[i].loai)
            {
                case Manager.Loai.nongsan:
                    if (PlayerPrefs.GetInt("slnongsan" + idItem) >= soluong)
                    {
                        dem++;
                    }
                    break;
                case Manager.Loai.cayanqua:
                    if (PlayerPrefs.GetInt("slqua" + idItem) >= soluong)
                    {
                        dem++;
                    }
                    break;
                case Manager.Loai.spvatnuoi:
                    if (PlayerPrefs.GetInt("slsanphamvatnuoi" + idItem) >= soluong)
                    {
                        dem++;
                    }
                    break;
                case Manager.Loai.spnhamay:
                    if (PlayerPrefs.GetInt("slsanphamnhamay" + idItem) >= soluong)
                    {
                        dem++;
                    }
                    break;
            }
        }
        if (dem == Manager.instance.mangDH[iddh].item.Length)
        {
            hoanThanh = true;
            tick.SetActive(true);
            // Turns the shared icon on but never off; DialogDonHang.CheckDonHang handles turning
            // it off.
            DialogDonHang.instance.iconComplete.SetActive(true);
            gameObject.GetComponent<Animator>().enabled = true;
        }
        else
        {
            hoanThanh = false;
            tick.SetActive(false);
            gameObject.GetComponent<Animator>().enabled =false;
            // With the Animator disabled, rotation is reset so the slot does not stay tilted
            // mid-animation.
            gameObject.transform.rotation = Quaternion.identity;
        }

    }

    public void Ban ()
    {
        // Two roles picked by checkXoa: sell a complete order, or during a wait pay 5 coins to
        // skip it.
        if (!checkXoa)
        {
            if (hoanThanh)
            {
                // One delivery at a time: a sale is blocked while ControlXe reports it is running.
                if (!ControlXe.instance.checkHoatDong)
                {
                    //tutorial
                    if (PlayerPrefs.GetInt("huongdan") == 15)
                    {
                        Manager.instance.SinhBanTayCanvas(GameObject.Find("btnShop").transform);
                    }
                    Manager.instance.MoveCam(GameObject.Find("NhaCho").transform.position);
                    // Rewards are handed to ControlXe after the run starts; this method does not
                    // pay them itself.
                    ControlXe.instance.batdauVanchuyen();
                    ControlXe.instance.usd = Manager.instance.mangDH[iddh].usd;
                    ControlXe.instance.coin = Manager.instance.mangDH[iddh].coin;
                    ControlXe.instance.exp = Manager.instance.mangDH[iddh].exp;
                    for (int i1 = 0; i1 < Manager.instance.mangDH[iddh].item.Length; i1++)
                    {
                        int idItem = Manager.instance.mangDH[iddh].item[i1].idItem;
                        int soluong = Manager.instance.mangDH[iddh].item[i1].soluong;

                        switch (Manager.instance.mangDH[iddh].item[i1].loai)
                        {
                            case Manager.Loai.nongsan:
                                PlayerPrefs.SetInt("slnongsan" + idItem, PlayerPrefs.GetInt("slnongsan" + idItem) - soluong);
                                break;
                            case Manager.Loai.cayanqua:
                                PlayerPrefs.SetInt("slqua" + idItem, PlayerPrefs.GetInt("slqua" + idItem) - soluong);
                                break;
                            case Manager.Loai.spvatnuoi:
                                PlayerPrefs.SetInt("slsanphamvatnuoi" + idItem, PlayerPrefs.GetInt("slsanphamvatnuoi" + idItem) - soluong);
                                break;
                            case Manager.Loai.spnhamay:
                                PlayerPrefs.SetInt("slsanphamnhamay" + idItem, PlayerPrefs.GetInt("slsanphamnhamay" + idItem) - soluong);

                                break;
                        }
                        // tangKho gets each amount negated, keeping Manager's storage tally in
                        // step with the stock just removed.
                        Manager.instance.tangKho(-soluong);
                    }
                    // A new order is drawn at once, then the panel is redrawn for it and all slots
                    // are rechecked, since the lower stock can make other orders incomplete.
                    loadDhMoi();
                    checkHoanThanh();
                    DialogDonHang.instance.HienDetail(iddh);
                    DialogDonHang.instance.iddhDachon = iddh;
                    DialogDonHang.instance.checkTotal();
                    DialogDonHang.instance.CheckDonHang();

                }
                else
                {
                    // With the vehicle out, the dialog closes and the camera moves to xevang if it
                    // is visible; otherwise a notice is shown.
                    if (ControlXe.instance.xevang.activeInHierarchy)
                    {
                        DialogDonHang.instance.Close();
                        Manager.instance.MoveCam(ControlXe.instance.xevang.transform.position);
                    }
                    else
                    {
                        Manager.instance.ThongBaoCanvas("Xe chưa về!", "The car is not back!", "Mobil belum kembali!");
                    }
                }

            }
            else
            {
                Manager.instance.ThongBaoCanvas("Đơn hàng chưa hoàn thành!", "The order has not completed yet!", "Pesanan belum selesai!");
            }
        }
        // A skip already paid waits for the next tick with time at 0.
        else if (time > 0)
        {
            // The skip costs 5 coins, checked against the saved balance before TangCoin deducts
            // them.
            if (PlayerPrefs.GetInt("coin") >= 5)
            {
                Manager.instance.TangCoin(-5);
                DialogDonHang.instance.checkTotal();
                time = 0;
            }
            else
            {
                Manager.instance.ThongBaoCanvas("Không đủ vàng!", "Not enough coin", "Koin tidak cukup!");
            }
        }
    }

    public void Xoa ()
    {
        // Deleting is off while any tutorial key exists, and a slot already waiting ignores the
        // press, so a second countdown cannot start.
        if (!PlayerPrefs.HasKey("huongdan"))
        {
            if (!checkXoa)
            {
                checkXoa = true;
                // A deleted order waits 60 seconds before a replacement is drawn.
                time = 60;
                transform.GetChild(0).gameObject.SetActive(false);
                transform.GetChild(1).gameObject.SetActive(true);
                DialogDonHang.instance.detail.gameObject.SetActive(false);
                DialogDonHang.instance.wait.gameObject.SetActive(true);
                DialogDonHang.instance.btnBan.transform.GetChild(0).gameObject.SetActive(false);
                DialogDonHang.instance.btnBan.transform.GetChild(1).gameObject.SetActive(true);
                StartCoroutine(xoa());
            }
        }
        
    }

    IEnumerator xoa()
    {
        // Each run is one tick: wait a second, lower time, save it with the current timestamp
        // (same formula as Start) so a restart can subtract the time spent away, then start itself
        // again until time reaches 0.
        yield return new WaitForSeconds(1f);
        time--;
        PlayerPrefs.SetInt("timedh" + id, time);
        PlayerPrefs.SetInt("timethoatdh" + id, ((System.DateTime.Now - new System.DateTime(2000, 1, 1)).Days * 24 * 60 * 60) + (System.DateTime.Now.Hour * 60 * 60) +
                                        (System.DateTime.Now.Minute * 60) + (System.DateTime.Now.Second));
        if (Application.systemLanguage == SystemLanguage.Vietnamese)
        {
            // Example: time 75 shows 1m 15s.
            txtTimeCho.text = "Đơn hàng tiếp theo trong: " + ( time / 60) + "m " + (time % 60) + "s";
        }
        else if (Application.systemLanguage == SystemLanguage.Indonesian)
        {
            txtTimeCho.text = "Pesanan selanjutnya di: " + (time / 60) + "m " + (time % 60) + "s";
        }
        else
        {
            txtTimeCho.text = "Next order in: " + (time / 60) + "m " + (time % 60) + "s";
        }

        
        if (time > 0)
        {
            StartCoroutine(xoa());
        }
        else
        {
            checkXoa = false;
            transform.GetChild(0).gameObject.SetActive(true);
            transform.GetChild(1).gameObject.SetActive(false);
            // Only the selected slot takes the shared panel back to its new order and ship face.
            bool dangChon = DialogDonHang.instance.iddhDachon == iddh;
            loadDhMoi();
            if (dangChon)
            {
                // A null event is passed because OnPointerClick never reads it; the call rebinds
                // the buttons and redraws the panel for the new order.
                OnPointerClick(null);
            }
            // The saved keys are removed last so the next Start finds no wait to resume.
            PlayerPrefs.DeleteKey("timedh" + id);
            PlayerPrefs.DeleteKey("timethoatdh" + id);
        }
    }
}
