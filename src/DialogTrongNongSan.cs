/*
 * Drives a planting dialog for one field plot: HienDialogTrongNongSan records the plot's object
 * name, shows the panel, refreshes the selected seed's details and rewires the plant button to
 * message that plot. ChonHatGiong fills the texts and icon from Manager's ns.data entry when the
 * saved player level meets that seed's unlock level, and otherwise shows a three-language notice.
 * checkCapDohatGiong swaps each seed button between its locked and unlocked sprite. The panel is
 * the first three children, which Open, Close and dong toggle together.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogTrongNongSan : MonoBehaviour
{
    /// <summary>
    /// Set in Start, so it is null for any caller that runs before this component's Start.
    /// </summary>
    public static DialogTrongNongSan instance;
    [SerializeField] Text txtNameandAmount;
    [SerializeField] Text txtPrice;
    [SerializeField] Text txtTime;
    [SerializeField] Text txtSanLuong;
    [SerializeField] Text txtExp;
    [SerializeField] Image icon;
    [SerializeField] Image[] mangIconUnlockHatGiong;
    [SerializeField] Button btnTrong;
    /// <summary>
    /// Index into ns.data of the selected seed. It is kept across openings, so the dialog reopens
    /// on the last valid choice, which is 0 after Start.
    /// </summary>
    int idCayTrong;
    string tenOB;
    // Use this for initialization
    void Start()
    {
        instance = this;
        checkCapDohatGiong();
        ChonHatGiong(0);
    }
    public void Open()
    {
        transform.GetChild(0).gameObject.SetActive(true);
        transform.GetChild(1).gameObject.SetActive(true);
        transform.GetChild(2).gameObject.SetActive(true);
        checkCapDohatGiong();
        Manager.instance.LockCam();
        Manager.instance.tatButton();
    }
    public void Close()
    {
        // The children stay visible when the "huongdan" key exists, but the camera and buttons are
        // restored either way.
        if (PlayerPrefs.HasKey("huongdan")==false)
        {
            transform.GetChild(0).gameObject.SetActive(false);
            transform.GetChild(1).gameObject.SetActive(false);
            transform.GetChild(2).gameObject.SetActive(false);
        }
        Manager.instance.UnlockCam();
        Manager.instance.batButton();
    }
    public void dong()
    {
        
        // Hides the panel without unlocking the camera or re-enabling buttons, unlike Close.
        transform.GetChild(0).gameObject.SetActive(false);
        transform.GetChild(1).gameObject.SetActive(false);
        transform.GetChild(2).gameObject.SetActive(false);
    }

    public void ChonHatGiong(int id)
    {
        // idCayTrong changes only when this check passes, so picking a locked seed keeps the
        // previous selection.
        if (PlayerPrefs.GetInt("level") >= Manager.instance.ns.data[id].capmo)
        {
            idCayTrong = id;
            if (Application.systemLanguage == SystemLanguage.Vietnamese)
            {
                txtNameandAmount.text = Manager.instance.ns.data[idCayTrong].ten + " ( " + PlayerPrefs.GetInt("slnongsan" + id) + "/" + PlayerPrefs.GetInt("succhuamax") + " )";
            }
           else if (Application.systemLanguage == SystemLanguage.Indonesian)
            {
                txtNameandAmount.text = Manager.instance.ns.data[idCayTrong].tenindo + " ( " + PlayerPrefs.GetInt("slnongsan" + id) + "/" + PlayerPrefs.GetInt("succhuamax") + " )";
            }
            else
                txtNameandAmount.text = Manager.instance.ns.data[idCayTrong].name + " ( " + PlayerPrefs.GetInt("slnongsan" + id) + "/" + PlayerPrefs.GetInt("succhuamax") + " )";
            txtPrice.text = Manager.instance.ns.data[idCayTrong].giamua + "";
            // Splits seconds into minutes and seconds, so 125 shows as "2:5".
            txtTime.text = "" + Manager.instance.ns.data[idCayTrong].time / 60 + ":" + Manager.instance.ns.data[idCayTrong].time % 60;
            // The yield grows with the plot's own saved level: sanluong 3 on a level 2 plot shows
            // 4.
            txtSanLuong.text = (Manager.instance.ns.data[idCayTrong].sanluong + PlayerPrefs.GetInt("level" + tenOB) - 1) + "";
            txtExp.text = Manager.instance.ns.data[idCayTrong].exp + "";


            icon.sprite = Manager.instance.ns.data[idCayTrong].iconsanpham;
        }
        else
        {
            Manager.instance.ThongBaoCanvas("Bạn cần lên cấp " + Manager.instance.ns.data[id].capmo + " để trồng " + Manager.instance.ns.data[id].ten,
                "You need to reach level " + Manager.instance.ns.data[id].capmo + " to grow " + Manager.instance.ns.data[id].name,
                "Kamu harus mencapai level " + Manager.instance.ns.data[id].capmo + " tumbuh " + Manager.instance.ns.data[id].name);
        }
    }
    public void checkCapDohatGiong()
    {
        // Button i maps to data[i], so this array must not be longer than ns.data.
        for (int i = 0; i < mangIconUnlockHatGiong.Length; i++)
        {
            if (PlayerPrefs.GetInt("level") < Manager.instance.ns.data[i].capmo)
            {
                mangIconUnlockHatGiong[i].sprite = Manager.instance.ns.data[i].iconShopLock;
            }
            else
            {
                mangIconUnlockHatGiong[i].sprite = Manager.instance.ns.data[i].iconShop;
            }
            mangIconUnlockHatGiong[i].SetNativeSize();
        }
    }

    public void HienDialogTrongNongSan(string nameOdat)
    {
        // tenOB is set before ChonHatGiong so the yield uses this plot's level.
        tenOB = nameOdat;
        Open();
        ChonHatGiong(idCayTrong);
        // Removes the previous plot's handler so one click plants on only this plot.
        btnTrong.onClick.RemoveAllListeners();
        btnTrong.onClick.AddListener(delegate
        {
            // idCayTrong is read at click time, so any seed chosen after opening is the one sent.
            GameObject.Find(nameOdat).SendMessage("trongCay", idCayTrong);
        });
    }

}
