/*
 * Runs the storage dialog. It fills four groups of slot objects with each stored product's
 * localized name, icon and saved count, and lets the player pick one slot. The player then adjusts
 * a sale quantity between zero and the saved count, and sells it. Counts live in PlayerPrefs under
 * a per-category key prefix plus the product index. SelectItem stores the selected item's
 * category, index, unit price and bounds in fields that Cong, Tru and btnBan read. Clicks on
 * ItemKho slots reach SelectItem through the static instance.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
public class DialogKho : MonoBehaviour
{
    /// <summary>
    /// Set in Start. ItemKho slots and other scripts reach the dialog through it, so it stays null
    /// until this component's Start has run.
    /// </summary>
    static public DialogKho instance;
    // mang vat pham
    [SerializeField] GameObject[] mangNongSan;
    [SerializeField] GameObject[] mangCaylauNam;
    [SerializeField] GameObject[] mangVatNuoi;
    [SerializeField] GameObject[] mangSPNHAMAY;
    [SerializeField] Text txtName;
    [SerializeField] Text txtSlKho;
    [SerializeField] Text txtSlItem;
    [SerializeField] Text txtGia;
    [SerializeField] Text txtTotalCoin;
    [SerializeField] Text txtTotalUSD;
    [SerializeField] Image iconItem;
    /// <summary>
    /// Quantity chosen for sale. Cong and Tru keep it between 0 and soluongmax.
    /// </summary>
    private int soluong;
    /// <summary>
    /// Sale total, recomputed as soluong times gia1item after each change. For example, 4 items at
    /// 10 gives 40.
    /// </summary>
    private int giatien;
    private int gia1item;
    /// <summary>
    /// Saved count of the selected item, taken at selection or after the last sale. It is the upper
    /// bound for Cong.
    /// </summary>
    private int soluongmax;
    private int idvatpham;
    /// <summary>
    /// Category string of the selection. It must match a case label in SelectItem and btnBan, which
    /// are the ItemKho.Loai names; otherwise the default branch leaves the previous values in
    /// place.
    /// </summary>
    private string loaivp;
    /// <summary>
    /// Highlight sprite for the selected slot; every other slot gets unselect.
    /// </summary>
    public Sprite select;
    public Sprite unselect;
    // Start is called before the first frame update
    void Start()
    {
        instance = this;
        // SetItem runs before the first SelectItem so the slots have names, icons and ids before
        // one is highlighted.
        SetItem();
        checkTotal();
        // Preselects the first farm item, slot 0, so the detail panel has content on first show.
        SelectItem(0, "nongsan", 0);
    }
    /// <summary>
    /// Reads both currency totals straight from PlayerPrefs, so it must run after any call that
    /// changes them for the new values to show.
    /// </summary>
    void checkTotal()
    {
        txtTotalCoin.text = PlayerPrefs.GetInt("coin").ToString();
        txtTotalUSD.text = PlayerPrefs.GetInt("usd").ToString();
    }
    public void OpenDialogKho()
    {
        checkTotal();
        // Shows capacity as used/max, e.g. 30/50, from the saved succhua and succhuamax.
        txtSlKho.text = PlayerPrefs.GetInt("succhua") + "/" + PlayerPrefs.GetInt("succhuamax");
        // Showing and hiding toggles only the first child, leaving this object and its script
        // active.
        transform.GetChild(0).gameObject.SetActive(true);
        // Only the counts are refreshed on open; SetItem wrote the names, icons and ids once.
        checkSoLuong();
        // Reselecting resets the quantity to the current saved count, discarding any adjustment
        // from a previous opening.
        SelectItem(0, "nongsan", 0);
        btnSetting.instance.click();
        Manager.instance.LockCam();
    }
    public void CloseDialogKho()
    {
        transform.GetChild(0).gameObject.SetActive(false);
        btnSetting.instance.click();
        Manager.instance.UnlockCam();
    }
    /// <summary>
    /// Fills every slot once from Manager's tables. Index i of each array is paired with entry i of
    /// its table, so each table needs at least as many entries as its array has slots.
    /// </summary>
    public void SetItem()
    {
        for (int i = 0; i < mangNongSan.Length; i++)
        {
            // Language picks the name field: sanpham for Vietnamese, sanphamindo for Indonesian,
            // and product for anything else. The same three-way choice repeats in every group and
            // in SelectItem.
            if (Application.systemLanguage == SystemLanguage.Vietnamese)
            {
                mangNongSan[i].transform.GetChild(0).GetComponent<Text>().text = Manager.instance.ns.data[i].sanpham;
            }
            else if (Application.systemLanguage == SystemLanguage.Indonesian)
            {
                mangNongSan[i].transform.GetChild(0).GetComponent<Text>().text = Manager.instance.ns.data[i].sanphamindo;
            }
            else
            {
                mangNongSan[i].transform.GetChild(0).GetComponent<Text>().text = Manager.instance.ns.data[i].product;
            }
            mangNongSan[i].transform.GetChild(1).GetComponent<Image>().sprite = Manager.instance.ns.data[i].iconsanpham;
            // SetNativeSize resizes the Image to the sprite's own pixel size, so icons of
            // different sizes keep their proportions.
            mangNongSan[i].transform.GetChild(1).GetComponent<Image>().SetNativeSize();
            mangNongSan[i].transform.GetChild(2).GetChild(0).GetComponent<Text>().text = PlayerPrefs.GetInt("slnongsan" + i).ToString();
            // The slot's index within its group is stored on ItemKho and comes back to SelectItem
            // on click as id.
            mangNongSan[i].GetComponent<ItemKho>().id = i;
        }
        for (int i = 0; i < mangCaylauNam.Length; i++)
        {
            if (Application.systemLanguage == SystemLanguage.Vietnamese)
            {
                mangCaylauNam[i].transform.GetChild(0).GetComponent<Text>().text = Manager.instance.cln.data[i].sanpham;
            }
            else if (Application.systemLanguage == SystemLanguage.Indonesian)
            {
                mangCaylauNam[i].transform.GetChild(0).GetComponent<Text>().text = Manager.instance.cln.data[i].sanphamindo;
            }
            else
            {
                mangCaylauNam[i].transform.GetChild(0).GetComponent<Text>().text = Manager.instance.cln.data[i].product;
            }
            mangCaylauNam[i].transform.GetChild(1).GetComponent<Image>().sprite = Manager.instance.cln.data[i].iconsanpham;
            mangCaylauNam[i].transform.GetChild(1).GetComponent<Image>().SetNativeSize();
            mangCaylauNam[i].transform.GetChild(2).GetChild(0).GetComponent<Text>().text = PlayerPrefs.GetInt("slqua" + i).ToString();
            mangCaylauNam[i].GetComponent<ItemKho>().id = i;
        }
        for(int i = 0; i < mangVatNuoi.Length; i++)
        {
            if(Application.systemLanguage == SystemLanguage.Vietnamese)
            {
                mangVatNuoi[i].transform.GetChild(0).GetComponent<Text>().text = Manager.instance.vn.data[i].sanpham;
            }else if(Application.systemLanguage == SystemLanguage.Indonesian)
            {
                mangVatNuoi[i].transform.GetChild(0).GetComponent<Text>().text = Manager.instance.vn.data[i].sanphamindo;
            }
            else
            {
                mangVatNuoi[i].transform.GetChild(0).GetComponent<Text>().text = Manager.instance.vn.data[i].product;
            }
            mangVatNuoi[i].transform.GetChild(1).GetComponent<Image>().sprite = Manager.instance.vn.data[i].iconsanpham;
            mangVatNuoi[i].transform.GetChild(1).GetComponent<Image>().SetNativeSize();
            mangVatNuoi[i].transform.GetChild(2).GetChild(0).GetComponent<Text>().text = PlayerPrefs.GetInt("slsanphamvatnuoi" + i).ToString();
            mangVatNuoi[i].GetComponent<ItemKho>().id = i;
        }
        // Factory products take names from mangTenSPNhaMay and icons from the separate
        // mangSpNhaMay array.
        for(int i = 0; i < mangSPNHAMAY.Length; i++)
        {
            if(Application.systemLanguage == SystemLanguage.Vietnamese)
            {
                mangSPNHAMAY[i].transform.GetChild(0).GetComponent<Text>().text = Manager.instance.mangTenSPNhaMay[i].vni;
            }
            else if(Application.systemLanguage == SystemLanguage.Indonesian)
            {
                mangSPNHAMAY[i].transform.GetChild(0).GetComponent<Text>().text = Manager.instance.mangTenSPNhaMay[i].indo;
            }
            else
            {
                mangSPNHAMAY[i].transform.GetChild(0).GetComponent<Text>().text = Manager.instance.mangTenSPNhaMay[i].eng;
            }
            mangSPNHAMAY[i].transform.GetChild(1).GetComponent<Image>().sprite = Manager.instance.mangSpNhaMay[i];
            mangSPNHAMAY[i].transform.GetChild(1).GetComponent<Image>().SetNativeSize();
            mangSPNHAMAY[i].transform.GetChild(2).GetChild(0).GetComponent<Text>().text = PlayerPrefs.GetInt("slsanphamnhamay" + i).ToString();
            mangSPNHAMAY[i].GetComponent<ItemKho>().id = i;
        }
    }
    /// <summary>
    /// Rewrites only the count labels from PlayerPrefs, using the same key prefixes as SetItem.
    /// </summary>
    public void checkSoLuong()
    {
        for (int i = 0; i < mangNongSan.Length; i++)
        {
            mangNongSan[i].transform.GetChild(2).GetChild(0).GetComponent<Text>().text = PlayerPrefs.GetInt("slnongsan" + i).ToString();
        }
        for (int i = 0; i < mangCaylauNam.Length; i++)
        {
            mangCaylauNam[i].transform.GetChild(2).GetChild(0).GetComponent<Text>().text = PlayerPrefs.GetInt("slqua" + i).ToString();
        }
        for (int i = 0; i < mangVatNuoi.Length; i++)
        {
            mangVatNuoi[i].transform.GetChild(2).GetChild(0).GetComponent<Text>().text = PlayerPrefs.GetInt("slsanphamvatnuoi" + i).ToString();
        }
        for (int i = 0; i < mangSPNHAMAY.Length; i++)
        {
            mangSPNHAMAY[i].transform.GetChild(2).GetChild(0).GetComponent<Text>().text = PlayerPrefs.GetInt("slsanphamnhamay" + i).ToString();
        }
    }
    /// <summary>
    /// id indexes within the category named by loai. stt is the slot's position across all four
    /// groups and only drives the highlight.
    /// </summary>
    public void SelectItem(int id, string loai, int stt)
    {
        loaivp = loai;
        idvatpham = id;
        switch (loai)
        {
            case "nongsan":
                if (Application.systemLanguage == SystemLanguage.Vietnamese)
                {
                    txtName.text = Manager.instance.ns.data[id].sanpham;
                }
                else if (Application.systemLanguage == SystemLanguage.Indonesian)
                {
                    txtName.text = Manager.instance.ns.data[id].sanphamindo;
                }
                else
                {
                    txtName.text = Manager.instance.ns.data[id].product;
                }
                iconItem.sprite = Manager.instance.ns.data[id].iconsanpham;
                // Quantity starts at the full saved count, so the default sale is everything in
                // stock. For example, 5 items at giaban 10 gives giatien 50.
                soluong = PlayerPrefs.GetInt("slnongsan" + id);
                giatien = PlayerPrefs.GetInt("slnongsan" + id) * Manager.instance.ns.data[id].giaban;
                gia1item = Manager.instance.ns.data[id].giaban;
                break;
            case "caylaunam":
                if (Application.systemLanguage == SystemLanguage.Vietnamese)
                {
                    txtName.text = Manager.instance.cln.data[id].sanpham;
                }
                else if (Application.systemLanguage == SystemLanguage.Indonesian)
                {
                    txtName.text = Manager.instance.cln.data[id].sanphamindo;
                }
                else
                {
                    txtName.text = Manager.instance.cln.data[id].product;
                }
                iconItem.sprite = Manager.instance.cln.data[id].iconsanpham;
                soluong = PlayerPrefs.GetInt("slqua" + id);
                giatien = PlayerPrefs.GetInt("slqua" + id) * Manager.instance.cln.data[id].giaban;
                gia1item = Manager.instance.cln.data[id].giaban;
                break;
            case "spvatnuoi":
                if (Application.systemLanguage == SystemLanguage.Vietnamese)
                {
                    txtName.text = Manager.instance.vn.data[id].sanpham;
                }
                else if (Application.systemLanguage == SystemLanguage.Indonesian)
                {
                    txtName.text = Manager.instance.vn.data[id].sanphamindo;
                }
                else
                {
                    txtName.text = Manager.instance.vn.data[id].product;
                }
                iconItem.sprite = Manager.instance.vn.data[id].iconsanpham;
                soluong = PlayerPrefs.GetInt("slsanphamvatnuoi" + id);
                giatien = PlayerPrefs.GetInt("slsanphamvatnuoi" + id) * Manager.instance.vn.data[id].giaban;
                gia1item = Manager.instance.vn.data[id].giaban;
                break;
            case "spnhamay":
                if (Application.systemLanguage == SystemLanguage.Vietnamese)
                {
                    txtName.text = Manager.instance.mangTenSPNhaMay[id].vni;
                }
                else if (Application.systemLanguage == SystemLanguage.Indonesian)
                {
                    txtName.text = Manager.instance.mangTenSPNhaMay[id].indo;
                }
                else
                {
                    txtName.text = Manager.instance.mangTenSPNhaMay[id].eng;
                }
                iconItem.sprite = Manager.instance.mangSpNhaMay[id];
                soluong = PlayerPrefs.GetInt("slsanphamnhamay" + id);
                giatien = PlayerPrefs.GetInt("slsanphamnhamay" + id) * Manager.instance.mangTenSPNhaMay[id].giaban;
                gia1item = Manager.instance.mangTenSPNhaMay[id].giaban;
                break;
            // An unknown category changes nothing here, so the lines below reuse the previous
            // item's quantity and price.
            default:
                break;
        }
        // The starting quantity becomes the ceiling for Cong.
        soluongmax = soluong;
        txtSlItem.text = soluong.ToString();
        txtGia.text = giatien.ToString();
        txtSlKho.text = PlayerPrefs.GetInt("succhua") + "/" + PlayerPrefs.GetInt("succhuamax");
        iconItem.SetNativeSize();
        btnSetting.instance.click();
        //chon item
        for (int i = 0; i < 52; i++)
        {
            // Slots are numbered 0-11 for mangNongSan, 12-18 for mangCaylauNam, 19-24 for
            // mangVatNuoi and 25-51 for mangSPNHAMAY. For example, stt 20 highlights
            // mangVatNuoi[1] and resets the other 51.
            Sprite hinh = (i == stt) ? select : unselect;
            if (i < 12)
            {
                mangNongSan[i].GetComponent<Image>().sprite = hinh;
            }
            else if (i < 19)
            {
                mangCaylauNam[i - 12].GetComponent<Image>().sprite = hinh;
            }
            else if (i < 25)
            {
                mangVatNuoi[i - 19].GetComponent<Image>().sprite = hinh;
            }
            else
            {
                mangSPNHAMAY[i - 25].GetComponent<Image>().sprite = hinh;
            }
        }
    }
    public void Cong()
    {
        // Capped at the count captured by SelectItem or by the last sale; at the cap, only a log
        // line is written.
        if (soluong < soluongmax)
        {
            soluong++;
            // The total is recomputed rather than adjusted, e.g. going from 4 to 5 items at 10
            // gives 50.
            giatien = soluong * gia1item;
            txtSlItem.text = soluong.ToString();
            txtGia.text = giatien.ToString();
        }
        else
        {
            Debug.Log("vat pham da dat gioi han");
        }
        btnSetting.instance.click();
    }
    public void Tru()
    {
        // Zero is the floor; a sale of zero then gets the notice in btnBan.
        if (soluong > 0)
        {
            soluong--;
            giatien = soluong * gia1item;
            txtSlItem.text = soluong.ToString();
            txtGia.text = giatien.ToString();
        }
        else
        {
            Debug.Log("vat pham khong the nho hon 0");
        }
        btnSetting.instance.click();
    }
    /// <summary>
    /// Sells the chosen quantity of the selected item. The total and the negated quantity go to
    /// Manager first; then the saved count is reduced and the panel is reset to what remains.
    /// </summary>
    public void btnBan()
    {
        Manager.instance.TangUsd(giatien);
        Manager.instance.tangKho(-soluong);
        // Whether soluong is positive only picks the feedback. The Manager calls above have
        // already run with the current values, which are both 0 for an empty sale.
        if (soluong > 0)
        {
            btnSetting.instance.thuHoach();
        }
        else
        {
            // Notice text is passed in Vietnamese, English and Indonesian.
            Manager.instance.ThongBaoCanvas("Không đủ sản phẩm để bán!", "Not enough products to sell!", "Tidak cukup produk untuk dijual!");
        }
        switch (loaivp)
        {
            case "nongsan":
                // Subtracts the sold quantity from the stored count, then makes the remainder both
                // the new ceiling and the new quantity. For example, 5 stored and 4 sold leaves 1,
                // with giatien 1 × 10 = 10.
                PlayerPrefs.SetInt("slnongsan" + idvatpham, PlayerPrefs.GetInt("slnongsan" + idvatpham) - soluong);
                soluongmax = PlayerPrefs.GetInt("slnongsan" + idvatpham);
                soluong = soluongmax;
                giatien = soluong * gia1item;
                txtSlItem.text = soluong.ToString();
                txtGia.text = giatien.ToString();
                // Updates only the sold slot's label instead of calling checkSoLuong.
                mangNongSan[idvatpham].transform.GetChild(2).GetChild(0).GetComponent<Text>().text = PlayerPrefs.GetInt("slnongsan" + idvatpham).ToString();
                break;
            case "caylaunam":
                PlayerPrefs.SetInt("slqua" + idvatpham, PlayerPrefs.GetInt("slqua" + idvatpham) - soluong);
                soluongmax = PlayerPrefs.GetInt("slqua" + idvatpham);
                soluong = soluongmax;
                giatien = soluong * gia1item;
                txtSlItem.text = soluong.ToString();
                txtGia.text = giatien.ToString();
                mangCaylauNam[idvatpham].transform.GetChild(2).GetChild(0).GetComponent<Text>().text = PlayerPrefs.GetInt("slqua" + idvatpham).ToString();
                break;
            case "spvatnuoi":
                PlayerPrefs.SetInt("slsanphamvatnuoi" + idvatpham, PlayerPrefs.GetInt("slsanphamvatnuoi" + idvatpham) - soluong);
                soluongmax = PlayerPrefs.GetInt("slsanphamvatnuoi" + idvatpham);
                soluong = soluongmax;
                giatien = soluong * gia1item;
                txtSlItem.text = soluong.ToString();
                txtGia.text = giatien.ToString();
                mangVatNuoi[idvatpham].transform.GetChild(2).GetChild(0).GetComponent<Text>().text = PlayerPrefs.GetInt("slsanphamvatnuoi" + idvatpham).ToString();
                break;
            case "spnhamay":
                PlayerPrefs.SetInt("slsanphamnhamay" + idvatpham, PlayerPrefs.GetInt("slsanphamnhamay" + idvatpham) - soluong);
                soluongmax = PlayerPrefs.GetInt("slsanphamnhamay" + idvatpham);
                soluong = soluongmax;
                giatien = soluong * gia1item;
                txtSlItem.text = soluong.ToString();
                txtGia.text = giatien.ToString();
                mangSPNHAMAY[idvatpham].transform.GetChild(2).GetChild(0).GetComponent<Text>().text = PlayerPrefs.GetInt("slsanphamnhamay" + idvatpham).ToString();
                break;
            default:
                break;
        }
        // Runs after the Manager calls so the header and capacity text pick up their saved
        // results.
        checkTotal();
        txtSlKho.text = PlayerPrefs.GetInt("succhua") + "/" + PlayerPrefs.GetInt("succhuamax");
        // Asks the order dialog to recheck its orders after the stock change.
        DialogDonHang.instance.CheckDonHang();
    }
}
