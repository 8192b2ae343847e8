/*
 * Shows and runs the upgrade dialog for one selected object, with costs read from PlayerPrefs and
 * Manager data. Chon must be called first to store the object's name, upgrade kind, data index and
 * category. Open then fills the panel through hienLoai and hienLoaiTang. The nangcap buttons use
 * the coin and usd values that hienLoai last computed. They spend one worker and send "nangCap" to
 * the scene object whose name matches the stored name.
 */
using UnityEngine;
using UnityEngine.UI;
public class DialogUpgrade : MonoBehaviour
{
    /// <summary>
    /// Set in Start, so other scripts can reach the dialog only after this component has started.
    /// </summary>
    public static DialogUpgrade instance;

    /// <summary>
    /// Holds the name of the selected object. It is both the PlayerPrefs key suffix (for "level"
    /// and "levelupgrade") and the GameObject name that GameObject.Find looks up.
    /// </summary>
    string tenOb;
    int idob;

    [SerializeField] Image icon1, icon2, icontang;
    [SerializeField] Text txtLevel1, txtLevel2, txtTime, txtExp, txtLevelNeed, txtWorker, txtTotalUsd, txtTotalCoin, txtUsd, txtCoin;
    [SerializeField] GameObject available;

    [SerializeField] Sprite Kho;

    [SerializeField] GameObject tangsl, giamTime, tangkho, tangcongnhan;
    /// <summary>
    /// Upgrade prices for the next level, computed by hienLoai and read later by the two nangcap
    /// methods.
    /// </summary>
    int coin, usd;

    public Loaitang loai1;
    public Loai loaiob;

    [SerializeField] Button btnCoin, btnUsd;
    void Start()
    {
        instance = this;
    }
    public void Open()
    {

            // A missing key reads as 0, so an object that was never upgraded counts as level 0 and
            // can open the dialog. From stored level 5 upward, only the max-level notice is shown.
            if (PlayerPrefs.GetInt("level"+tenOb) < 5)
            {

                transform.GetChild(0).gameObject.SetActive(true);
                transform.GetChild(1).gameObject.SetActive(true);
                // hienLoai needs idob, loaiob and tenOb from a prior Chon call. It indexes Manager
                // data with idob.
                hienLoai();
                hienLoaiTang();
                txtTotalCoin.text = PlayerPrefs.GetInt("coin").ToString();
                txtTotalUsd.text = PlayerPrefs.GetInt("usd").ToString();
                // The same btnSetting.instance.click() call is made on open and on close.
                btnSetting.instance.click();

            }
            else
                Manager.instance.ThongBaoCanvas("Công trình đã đạt cấp cao nhất",
                    "The building has reached the highest level",
                    "Bangunan telah mencapai level tertinggi");
        




}
    /// <summary>
    /// Hides the same two children that Open shows. The nangcap methods call this before they apply
    /// the upgrade.
    /// </summary>
    public void CLose()
    {
        transform.GetChild(0).gameObject.SetActive(false);

        transform.GetChild(1).gameObject.SetActive(false);
        btnSetting.instance.click();
    }
    /// <summary>
    /// Only stores the selection. Nothing is shown until Open runs.
    /// </summary>
    public void Chon(string name,Loaitang loaitang,int id,Loai loai)
    {
        tenOb = name;
        loai1 = loaitang;
        idob = id;
        loaiob = loai;

    }
    /// <summary>
    /// Decides which one of the four bonus panels hienLoaiTang shows.
    /// </summary>
    public enum Loaitang
    {
        tangsanluong=0,
        giamthoigian=1,
        tangkho=2,
        tangcongnhan=3,
    }
    /// <summary>
    /// Decides which Manager data table (ct, cln, vn) or the fixed Kho values hienLoai uses.
    /// </summary>
    public enum Loai
    {
        congtrinh=0,
        vuonanqua=1,
        chuongvatnuoi=2,
        kho=3,

    }
   

    /// <summary>
    /// Turns on exactly one bonus GameObject for the four defined values. Any other value leaves
    /// all four as they were.
    /// </summary>
    public void hienLoaiTang()
    {
        switch (loai1)
        {
            case Loaitang.tangsanluong:
                {
                    tangsl.SetActive(true);
                    giamTime.SetActive(false);
                    tangkho.SetActive(false);
                    tangcongnhan.SetActive(false);
                }
                break;
            case Loaitang.giamthoigian:
                {
                    tangsl.SetActive(false);
                    giamTime.SetActive(true);
                    tangkho.SetActive(false);
                    tangcongnhan.SetActive(false);

                }
                break;
            case Loaitang.tangkho:
                {
                    tangsl.SetActive(false);
                    giamTime.SetActive(false);
                    tangkho.SetActive(true);
                    tangcongnhan.SetActive(false);

                }
                break;
            case Loaitang.tangcongnhan:
                {
                    tangsl.SetActive(false);
                    giamTime.SetActive(false);
                    tangkho.SetActive(false);
                    tangcongnhan.SetActive(true);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Fills the icons, prices, build time, level labels, worker count and button state for the
    /// selected object.
    /// </summary>
    public void hienLoai()
    {
        switch (loaiob)
        {
            case Loai.congtrinh:
                {
                    icon1.sprite = Manager.instance.ct.data[idob].iconshop;
                    icon2.sprite = Manager.instance.ct.data[idob].iconshop;
                    // Price grows linearly with the stored level: coin adds 2 and usd adds 10 per
                    // level. For example, at level 2 the price is giamuacoin + 4 and giamuausd +
                    // 20.
                    coin = Manager.instance.ct.data[idob].giamuacoin+2*PlayerPrefs.GetInt("level" + tenOb);
                    usd= Manager.instance.ct.data[idob].giamuausd + 10 * PlayerPrefs.GetInt("level" + tenOb);
                    txtCoin.text = coin.ToString();
                    txtUsd.text = usd.ToString();
                    // timexay is split into minutes and seconds by integer division and modulo.
                    // For example, 90 gives "1:30".
                    txtTime.text = (Manager.instance.ct.data[idob].timexay / 60) + ":" + (Manager.instance.ct.data[idob].timexay % 60);
                }
                break;
            case Loai.vuonanqua:
                {
                    icon1.sprite = Manager.instance.cln.data[idob].iconshop;
                    icon2.sprite = Manager.instance.cln.data[idob].iconshop;
                    coin = Manager.instance.cln.data[idob].giamuavuoncoin + 2 * PlayerPrefs.GetInt("level" + tenOb);
                    usd = Manager.instance.cln.data[idob].giamuavuonusd + 10 * PlayerPrefs.GetInt("level" + tenOb);
                    txtCoin.text = coin.ToString();
                    txtUsd.text = usd.ToString();
                    txtTime.text = (Manager.instance.cln.data[idob].timexay / 60) + ":" + (Manager.instance.cln.data[idob].timexay % 60);
                    
                }
                break;
            case Loai.chuongvatnuoi:
                {
                    icon1.sprite = Manager.instance.vn.data[idob].iconshop;
                    icon2.sprite = Manager.instance.vn.data[idob].iconshop;
                    coin = Manager.instance.vn.data[idob].giamuacoin + 2 * PlayerPrefs.GetInt("level" + tenOb);
                    usd = Manager.instance.vn.data[idob].giamuausd + 10 * PlayerPrefs.GetInt("level" + tenOb);
                    txtCoin.text = coin.ToString();
                    txtUsd.text = usd.ToString();
                    txtTime.text = (Manager.instance.vn.data[idob].timexay / 60) + ":" + (Manager.instance.vn.data[idob].timexay % 60);
                }
                break;
            case Loai.kho:
                {
                    icon1.sprite = Kho;
                    icon2.sprite =Kho;
                    // The storage case uses fixed base prices. At level 3 this gives coin 10 + 6 =
                    // 16 and usd 200 + 30 = 230, with a fixed time of "1:00".
                    coin = 10 + 2 * PlayerPrefs.GetInt("level" + tenOb);
                    usd = 200 + 10 * PlayerPrefs.GetInt("level" + tenOb);
                    txtCoin.text = coin.ToString();
                    txtUsd.text = usd.ToString();
                    txtTime.text = "1:00";
                }
                break;
            default:
                break;
        }
  
        // The labels show the current level and the next level (current + 1), plus the required
        // level from "levelupgrade" + name. The language comes from the device system language,
        // and English is the fallback.
        if (Application.systemLanguage == SystemLanguage.Vietnamese)
        {
            txtLevel1.text = "Cấp độ " + PlayerPrefs.GetInt("level" + tenOb);
            txtLevel2.text = "Cấp độ " + (PlayerPrefs.GetInt("level" + tenOb) + 1);
            txtLevelNeed.text = "Cần đạt cấp độ " + PlayerPrefs.GetInt("levelupgrade" + tenOb);
        }
        else if (Application.systemLanguage == SystemLanguage.Indonesian)
        {
            txtLevel1.text = "Tingkat " + PlayerPrefs.GetInt("level" + tenOb);
            txtLevel2.text = "Tingkat " + (PlayerPrefs.GetInt("level" + tenOb) + 1);
            txtLevelNeed.text = "Perlu mencapai level " + PlayerPrefs.GetInt("levelupgrade" + tenOb);
        }
        else
        {
            txtLevel1.text = "Level " + PlayerPrefs.GetInt("level" + tenOb);
            txtLevel2.text = "Level " + (PlayerPrefs.GetInt("level" + tenOb) + 1);
            txtLevelNeed.text = "Need to reach level " + PlayerPrefs.GetInt("levelupgrade" + tenOb);
        }



        txtWorker.text = PlayerPrefs.GetInt("congnhan")+"/1";
        // Fixed at 5, the same experience amount the upgrade methods pass to IconFlyExp.
        txtExp.text = "5";

        // Compares the object's required level with the unsuffixed "level" key. When the
        // requirement is met, the "available" overlay is hidden and both pay buttons are enabled.
        // Otherwise the overlay shows and both buttons are disabled.
        if (PlayerPrefs.GetInt("levelupgrade" + tenOb) <= PlayerPrefs.GetInt("level"))
        {
            available.SetActive(false);
            btnCoin.interactable = true;
            btnUsd.interactable = true;
        }
        else
        {
            available.SetActive(true);
            btnCoin.interactable = false;
            btnUsd.interactable = false;
        }

    }
    /// <summary>
    /// Checks for at least one worker first, then enough coin against the price computed by
    /// hienLoai. A failed check only shows a three-language notice.
    /// </summary>
    public void nangcapBangCoin()
    {
        
        if (PlayerPrefs.GetInt("congnhan") > 0)
        {
            if (PlayerPrefs.GetInt("coin") >= coin)
            {
                CLose();
                // SendMessage calls nangCap on any script of the object found by name, and
                // GameObject.Find looks the object up again for the experience icon's start
                // position (its child 1).
                GameObject.Find(tenOb).SendMessage("nangCap");
                Manager.instance.TangCoin(-coin);
                Manager.instance.tangCongNhan(-1);
                Manager.instance.IconFlyExp(5, GameObject.Find(tenOb).transform.GetChild(1).position);
            }
            else
                Manager.instance.ThongBaoCanvas("Không đủ vàng", "Not enough gold", "Tidak cukup emas");
        }
        else
            Manager.instance.ThongBaoCanvas("Không đủ công nhân", "Not enough worker", "Tidak cukup pekerja");
    }
    /// <summary>
    /// Same flow as the coin upgrade, but it checks and deducts the usd price through TangUsd.
    /// </summary>
    public void nangCapBangUsd()
    {
        
        if (PlayerPrefs.GetInt("congnhan") > 0)
        {
            if (PlayerPrefs.GetInt("usd") >= usd)
            {
                CLose();
                GameObject.Find(tenOb).SendMessage("nangCap");
                Manager.instance.TangUsd(-usd);
                Manager.instance.tangCongNhan(-1);
                Manager.instance.IconFlyExp(5, GameObject.Find(tenOb).transform.GetChild(1).position);
            }
            else
                Manager.instance.ThongBaoCanvas("Không đủ tiền", "Not enough money", "Tidak cukup uang");
        }
        else
            Manager.instance.ThongBaoCanvas("Không đủ công nhân", "Not enough worker", "Tidak cukup pekerja");
    }
    /// <summary>
    /// Shows a generic "cannot upgrade now" notice in the three supported languages.
    /// </summary>
    public void ThongBaoChuaMo()
    {
        Manager.instance.ThongBaoCanvas("Chưa thể nâng cấp lúc này!", "you can not upgrade at this moment!", "Anda tidak dapat memutakhirkan saat ini!");
    }
}
