/*
 * Shows the decoration catalogue from Manager.instance.tt.data, lets the player select an entry,
 * and starts placing a bought copy in the scene. Start labels every slot through set and then
 * selects entry 0. That selection fills the detail panel and caches the coin price, USD price and
 * unlock level in fields that the two buy methods read. Slot i in mangTrangTri is paired with data
 * entry i. A successful buy spawns the decoration prefab near the camera, tells it the payment
 * currency by message, and closes the shop dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopDeco : MonoBehaviour
{

    [SerializeField]
    Text txtTotalCoin, txtTotalUsd;

    [SerializeField]
    GameObject[] mangTrangTri;

    [SerializeField]
    GameObject tickLevel;
    [SerializeField]
    Text txtName, txtTimeXay, txtEnergy;
    [SerializeField]
    Text txtExp, txtLevel, txtUsd, txtCoin;
    /// <summary>
    /// Index of the selected entry in both mangTrangTri and tt.data; set by selectDeco.
    /// </summary>
    int idTrangTri;

    /// <summary>
    /// Cached from the selected entry, so the buy buttons need not read the data again.
    /// </summary>
    int coin, usd, capmo;

    [SerializeField]
    Sprite select, unselect;

    void Start () {
        set();
        showTien();
        selectDeco(0);
    }

    void OnEnable()
    {
        showTien();
    }
    public void showTien()
    {
        txtTotalCoin.text = PlayerPrefs.GetInt("coin").ToString();
        txtTotalUsd.text = PlayerPrefs.GetInt("usd").ToString();
    }

    public void set()
    {
        for (int i = 0; i < mangTrangTri.Length; i++)
        {
            if (Application.systemLanguage == SystemLanguage.Vietnamese)
            {
                // Child 0 of a slot holds its caption text and child 1 holds its icon image.
                mangTrangTri[i].transform.GetChild(0).GetComponent<Text>().text = Manager.instance.tt.data[i].ten;
            }
            else if (Application.systemLanguage == SystemLanguage.Indonesian)
            {
                mangTrangTri[i].transform.GetChild(0).GetComponent<Text>().text = Manager.instance.tt.data[i].tenindo;
            }
            else
            {
                mangTrangTri[i].transform.GetChild(0).GetComponent<Text>().text = Manager.instance.tt.data[i].name;
            }
            
            mangTrangTri[i].transform.GetChild(1).GetComponent<Image>().sprite = Manager.instance.tt.data[i].iconshop;
            // SetNativeSize resizes the icon to the sprite's own pixel size, so icons of different
            // sizes keep their proportions.
            mangTrangTri[i].transform.GetChild(1).GetComponent<Image>().SetNativeSize();
        }
    }

    public void selectDeco(int id)
    {
        idTrangTri = id;
        coin = Manager.instance.tt.data[idTrangTri].giamuacoin;
        usd = Manager.instance.tt.data[idTrangTri].giamuausd;
        if (Application.systemLanguage == SystemLanguage.Vietnamese)
        {
            txtName.text = Manager.instance.tt.data[idTrangTri].ten;
            txtLevel.text = "Cấp : " + Manager.instance.tt.data[idTrangTri].capmo;
            txtUsd.text = Manager.instance.tt.data[idTrangTri].giamuausd + " Đô la";
            txtCoin.text = Manager.instance.tt.data[idTrangTri].giamuacoin + " Vàng";
        }
        else if (Application.systemLanguage == SystemLanguage.Indonesian)
        {
            txtName.text = Manager.instance.tt.data[idTrangTri].tenindo;
            txtLevel.text = "Tingkat: " + Manager.instance.tt.data[idTrangTri].capmo;
            txtUsd.text = Manager.instance.tt.data[idTrangTri].giamuausd + " Usd";
            txtCoin.text = Manager.instance.tt.data[idTrangTri].giamuacoin + " Koin";
        }
        else
        {
            txtName.text = Manager.instance.tt.data[idTrangTri].name;
            txtLevel.text = "Level: " + Manager.instance.tt.data[idTrangTri].capmo;
            txtUsd.text = Manager.instance.tt.data[idTrangTri].giamuausd + " Usd";
            txtCoin.text = Manager.instance.tt.data[idTrangTri].giamuacoin + " Coin";
        }
        // Build time in seconds, shown as minutes:seconds without padding, so 125 becomes "2:5".
        txtTimeXay.text = (Manager.instance.tt.data[idTrangTri].timexay / 60) + ":" + Manager.instance.tt.data[idTrangTri].timexay % 60;
        txtEnergy.text = "+ " + Manager.instance.tt.data[idTrangTri].energy;
        txtExp.text = "+ " + Manager.instance.tt.data[idTrangTri].exp;
        // The level tick shows only once the stored level reaches the unlock level.
        if (PlayerPrefs.GetInt("level") < Manager.instance.tt.data[idTrangTri].capmo)
        {
            tickLevel.SetActive(false);
        }
        else
        {
            tickLevel.SetActive(true);
        }
        capmo = Manager.instance.tt.data[idTrangTri].capmo;

        // Only the slot matching id gets the select sprite; every other slot is reset to unselect.
        for (int i = 0; i < mangTrangTri.Length; i++)
        {
            if (i == id)
            {
                mangTrangTri[i].GetComponent<Image>().sprite = select;
            }
            else
            {
                mangTrangTri[i].GetComponent<Image>().sprite = unselect;
            }
        }
        btnSetting.instance.click();
    }

    public void ButtonBuyByCoin()
    {
        // Level is checked before money, so a locked item reports the level message even when the
        // player can afford it.
        if (capmo <= PlayerPrefs.GetInt("level"))
        {
            if (PlayerPrefs.GetInt("coin") >= coin)
            {
                // The copy is created at the camera's x and y, with z fixed at -4.
                Vector3 vitriCamera = GameObject.Find("Main Camera").transform.position;
                GameObject trangtri = Instantiate(Manager.instance.tt.data[idTrangTri].trangtri, new Vector3(vitriCamera.x, vitriCamera.y, -4f), Quaternion.identity);
                // The name is "trangtri" followed by the index and the stored sltrangtri count for
                // that index; for example, index 2 with count 5 gives "trangtri25".
                trangtri.name = "trangtri" + idTrangTri + PlayerPrefs.GetInt("sltrangtri" + idTrangTri);
                trangtri.SendMessage("BeginMove");
                trangtri.SendMessage("checkTrung");
                // checkUsd receives false here and true in ButtonBuyByUsd. Apart from the balance
                // checked and the message shown, this is the only difference between the two buy
                // paths.
                trangtri.SendMessage("checkUsd", false);
                // The totals are refreshed right after spawning; this class never changes the
                // balances itself.
                showTien();
                DialogShop.instance.Close();
            }
            else
            {
                Manager.instance.ThongBaoCanvas("Không đủ vàng!", "Not enough coin!", "Koin tidak cukup!");
            }
        }
        else
        {
            Manager.instance.ThongBaoCanvas("Không đủ cấp độ!", "Not enough level!", "Levelnya tidak cukup!");
        }
    }


    /// <summary>
    /// Same steps as ButtonBuyByCoin, but checks the usd balance against the cached USD price.
    /// </summary>
    public void ButtonBuyByUsd()
    {
        if (capmo <= PlayerPrefs.GetInt("level"))
        {
            if (PlayerPrefs.GetInt("usd") >= usd)
            {
                Vector3 vitriCamera = GameObject.Find("Main Camera").transform.position;
                GameObject trangtri = Instantiate(Manager.instance.tt.data[idTrangTri].trangtri, new Vector3(vitriCamera.x, vitriCamera.y, -4f), Quaternion.identity);
                trangtri.name = "trangtri" + idTrangTri + PlayerPrefs.GetInt("sltrangtri" + idTrangTri);
                trangtri.SendMessage("BeginMove");
                trangtri.SendMessage("checkTrung");
                trangtri.SendMessage("checkUsd", true);
                showTien();
                DialogShop.instance.Close();
            }
            else
            {
                Manager.instance.ThongBaoCanvas("Không đủ tiền!", "Not enough money!", "Tidak cukup uang!");
            }
        }
        else
        {
            Manager.instance.ThongBaoCanvas("Không đủ cấp độ!", "Not enough level!", "Levelnya tidak cukup!");
        }
    }
}
