/*
 * Sells farm produce and fruit for USD, limited by free storage space. Ids 0–11 map to
 * mangNongSan, backed by Manager.instance.ns.data; ids from 12 map to mangQua, backed by
 * Manager.instance.cln.data at id − 12. selectItem picks an entry and resets the quantity, and
 * btnCong and btntru change the quantity and recompute the price. btnBuy charges the price, adds
 * the quantity to both the per-item PlayerPrefs count and storage, then resets the order. The
 * counts shown in each slot are reread on enable and after every purchase.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopNongSan : MonoBehaviour
{
    [SerializeField]
    GameObject[] mangNongSan, mangQua;

    [SerializeField]
    Text txtName, txtslKho, txtSlItem, txtGia;

    [SerializeField]
    Image iconItem;

    /// <summary>
    /// slMua is the quantity being ordered; idchon is the index within whichever data list nongSan
    /// selects.
    /// </summary>
    int slMua, idchon;

    /// <summary>
    /// True when idchon indexes ns.data, false when it indexes cln.data.
    /// </summary>
    bool nongSan;

    /// <summary>
    /// slMua times the selected item's giaban, or 0 after a reset.
    /// </summary>
    int tienPhaiTra;

    public Sprite select, Unselect;

    [SerializeField]
    Text txtUsd, txtCoin;

    void Start () {
        setName();
        selectItem(0);
    }

    void OnEnable()
    {
        checkSoLuong();
        setTien();
    }

    void setTien()
    {
        txtUsd.text = PlayerPrefs.GetInt("usd").ToString();
        txtCoin.text = PlayerPrefs.GetInt("coin").ToString();
    }

    public void setName()
    {
        for (int i = 0; i < mangNongSan.Length; i++)
        {
            if (Application.systemLanguage == SystemLanguage.Vietnamese)
            {
                mangNongSan[i].transform.GetChild(0).GetComponent<Text>().text = Manager.instance.ns.data[i].ten;
            }
            else if (Application.systemLanguage == SystemLanguage.Indonesian)
            {
                mangNongSan[i].transform.GetChild(0).GetComponent<Text>().text = Manager.instance.ns.data[i].tenindo;
            }
            else
            {
                mangNongSan[i].transform.GetChild(0).GetComponent<Text>().text = Manager.instance.ns.data[i].name;
            }
            // Child 0 of a slot is its name text. The text under child 2 shows the stored count,
            // keyed by slnongsan or slqua plus the slot index.
            mangNongSan[i].transform.GetChild(2).GetChild(0).GetComponent<Text>().text = PlayerPrefs.GetInt("slnongsan" + i).ToString();
        }
        for (int i = 0; i < mangQua.Length; i++)
        {
            if (Application.systemLanguage == SystemLanguage.Vietnamese)
            {
                mangQua[i].transform.GetChild(0).GetComponent<Text>().text = Manager.instance.cln.data[i].ten;
            }
            else if (Application.systemLanguage == SystemLanguage.Indonesian)
            {
                mangQua[i].transform.GetChild(0).GetComponent<Text>().text = Manager.instance.cln.data[i].tenindo;
            }
            else
            {
                mangQua[i].transform.GetChild(0).GetComponent<Text>().text = Manager.instance.cln.data[i].name;
            }
            mangQua[i].transform.GetChild(2).GetChild(0).GetComponent<Text>().text = PlayerPrefs.GetInt("slqua" + i).ToString();
        }
    }

    /// <summary>
    /// Refreshes only the counts, leaving the names that setName wrote.
    /// </summary>
    public void checkSoLuong()
    {
        for (int i = 0; i < mangNongSan.Length; i++)
        {
            mangNongSan[i].transform.GetChild(2).GetChild(0).GetComponent<Text>().text = PlayerPrefs.GetInt("slnongsan" + i).ToString();
        }
        for (int i = 0; i < mangQua.Length; i++)
        {
            mangQua[i].transform.GetChild(2).GetChild(0).GetComponent<Text>().text = PlayerPrefs.GetInt("slqua" + i).ToString();
        }
    }

    public void selectItem(int id)
    {
        // Switching items drops any quantity chosen for the previous one.
        slMua = 0;
        tienPhaiTra = 0;
        // Ids below 12 are produce; for example, id 14 is fruit entry 2.
        if (id < 12)
        {
            idchon = id;
            nongSan = true;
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
            
            // Storage is shown as used over capacity, from succhua and succhuamax.
            txtslKho.text = PlayerPrefs.GetInt("succhua") + "/" + PlayerPrefs.GetInt("succhuamax");
            txtSlItem.text = slMua.ToString();
            txtGia.text = tienPhaiTra.ToString();
            iconItem.sprite = Manager.instance.ns.data[id].iconsanpham;
        }
        else
        {
            idchon = id - 12;
            nongSan = false;
            if (Application.systemLanguage == SystemLanguage.Vietnamese)
            {
                txtName.text = Manager.instance.cln.data[id - 12].sanpham;
            }
            else if (Application.systemLanguage == SystemLanguage.Indonesian)
            {
                txtName.text = Manager.instance.cln.data[id - 12].sanphamindo;
            }
            else
            {
                txtName.text = Manager.instance.cln.data[id - 12].product;
            }
            txtslKho.text = PlayerPrefs.GetInt("succhua") + "/" + PlayerPrefs.GetInt("succhuamax");
            txtSlItem.text = slMua.ToString();
            txtGia.text = tienPhaiTra.ToString();
            iconItem.sprite = Manager.instance.cln.data[id - 12].iconsanpham;
        }

        // Walks ids 0–18, mapping 0–11 to mangNongSan and 12–18 to mangQua at i − 12, and
        // highlights only the selected id.
        for (int i = 0; i < 19; i++)
        {
            if (i == id)
            {
                if (i < 12)
                {
                    mangNongSan[i].GetComponent<Image>().sprite = select;
                }
                else
                {
                    mangQua[i - 12].GetComponent<Image>().sprite = select;
                }
            }
            else
            {
                if (i < 12)
                {
                    mangNongSan[i].GetComponent<Image>().sprite = Unselect;
                }
                else
                {
                    mangQua[i - 12].GetComponent<Image>().sprite = Unselect;
                }
            }
        }
        iconItem.SetNativeSize();
        btnSetting.instance.click();
    }

    public void btnCong()
    {
        // The quantity can rise only while it stays within free storage; with capacity 50 and 45
        // used, it stops at 5.
        if (slMua < PlayerPrefs.GetInt("succhuamax") - PlayerPrefs.GetInt("succhua"))
        {
            slMua++;
            txtSlItem.text = slMua.ToString();
            if (nongSan)
            {
                // The price is recomputed from scratch; for example, 3 units at giaban 20 give 60.
                tienPhaiTra = slMua * Manager.instance.ns.data[idchon].giaban;
            }
            else
            {
                tienPhaiTra = slMua * Manager.instance.cln.data[idchon].giaban;
            }
            txtGia.text = tienPhaiTra.ToString();
        }
        else
        {
            Debug.Log("Không đủ chỗ trống trong kho!");
        }
    }

    public void btntru()
    {
        // The quantity never goes below zero.
        if (slMua > 0)
        {
            slMua--;
            txtSlItem.text = slMua.ToString();
            if (nongSan)
            {
                tienPhaiTra = slMua * Manager.instance.ns.data[idchon].giaban;
            }
            else
            {
                tienPhaiTra = slMua * Manager.instance.cln.data[idchon].giaban;
            }
            txtGia.text = tienPhaiTra.ToString();
        }
    }

    public void btnBuy()
    {
        // The total price is compared with the stored usd balance. A zero order also passes and
        // runs with no cost or quantity, skipping only thuHoach.
        if (tienPhaiTra <= PlayerPrefs.GetInt("usd"))
        {
            if (slMua > 0)
            {
                btnSetting.instance.thuHoach();
            }
            // TangUsd receives a negative amount to charge the player.
            Manager.instance.TangUsd(-tienPhaiTra);
            if (nongSan)
            {
                PlayerPrefs.SetInt("slnongsan" + idchon, PlayerPrefs.GetInt("slnongsan" + idchon) + slMua);
            }
            else
            {
                PlayerPrefs.SetInt("slqua" + idchon, PlayerPrefs.GetInt("slqua" + idchon) + slMua);
            }
            // The stored item count and storage use both grow by slMua, keeping them in step.
            Manager.instance.tangKho(slMua);
            checkSoLuong();
            txtslKho.text = PlayerPrefs.GetInt("succhua") + "/" + PlayerPrefs.GetInt("succhuamax");
            // The order is cleared after buying, so a second press does not repeat the purchase.
            slMua = 0;
            tienPhaiTra = 0;
            txtSlItem.text = slMua.ToString();
            txtGia.text = tienPhaiTra.ToString();
            setTien();
            // CheckDonHang runs last, after every count and balance above has been written.
            DialogDonHang.instance.CheckDonHang();
        }
        else
        {
            Debug.Log("không đủ tiền");
        }
    }
}
