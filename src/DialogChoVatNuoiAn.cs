using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Feeding dialog for one pen: shows the six foods, greys out those above the player's level and
/// lets the player feed the pen's animals.
/// </summary>
public class DialogChoVatNuoiAn : MonoBehaviour
{
    public static DialogChoVatNuoiAn instance;

    [SerializeField] Text txtName;                  //tên thức ăn
    [SerializeField] Text txttime;
    [SerializeField] Text txtslNl;
    [SerializeField] Text txtslSP1;
    [SerializeField] Text txtslSP2;
    [SerializeField] Text txtExp;
    [SerializeField] Image imgNL;
    [SerializeField] Image imgSP1;

    public int idChuong;
    int idthucan = 0;

    [SerializeField] Image[] mangIcon;

    string tenChuong;
    private void Start()
    {
        instance = this;
    }
    /// <summary>
    /// The name must match a scene object carrying ChuongVatNuoi, since it is looked up by
    /// GameObject.Find here and again when feeding.
    /// </summary>
    public void Open(string name)
    {
        tenChuong = name;
        idChuong = GameObject.Find(tenChuong).GetComponent<ChuongVatNuoi>().idchuong;
        transform.GetChild(0).gameObject.SetActive(true);
        transform.GetChild(1).gameObject.SetActive(true);
        transform.GetChild(2).gameObject.SetActive(true);
        CheckUnLock();
        Manager.instance.tatButton();
    }
    public void Close()
    {
        // While the "huongdan" key exists the dialog stays open, so the guided steps cannot be
        // skipped; dong closes it regardless.
        if (!PlayerPrefs.HasKey("huongdan"))
        {
            transform.GetChild(0).gameObject.SetActive(false);
            transform.GetChild(1).gameObject.SetActive(false);
            transform.GetChild(2).gameObject.SetActive(false);
            Manager.instance.batButton();
        }
    }
    public void dong()
    {
        transform.GetChild(0).gameObject.SetActive(false);
        transform.GetChild(1).gameObject.SetActive(false);
        transform.GetChild(2).gameObject.SetActive(false);
        Manager.instance.batButton();
    }
    public void CheckUnLock()
    {
        // Assumes mangIcon and vn.data each hold at least six entries; fewer throws
        // IndexOutOfRangeException.
        for (int i = 0; i < 6; i++)
        {
            if(PlayerPrefs.GetInt("level") >= Manager.instance.vn.data[i].capmo)
            {
                mangIcon[i].sprite = Manager.instance.vn.data[i].iconThucAn;
            }
            else
            {
                mangIcon[i].sprite = Manager.instance.vn.data[i].iconThucanLock;
            }    
        }    
    }
    public void chonThucAn(int id)
    {
        // A locked food only shows the unlock notice and leaves idthucan unchanged, so btnChoAn
        // still uses the last unlocked choice.
        if (PlayerPrefs.GetInt("level") >= Manager.instance.vn.data[id].capmo)
        {
            idthucan = id;
            if (Application.systemLanguage == SystemLanguage.Vietnamese)
            {
                // Food stock is kept under "slsanphamnhamay" + (id + 12), so food 0 reads key
                // ...12 and food 5 reads key ...17.
                txtName.text = Manager.instance.vn.data[id].tenThucAn + " ( " + PlayerPrefs.GetInt("slsanphamnhamay" + (id+12)) + "/" + PlayerPrefs.GetInt("succhuamax") + " )";
            }
            else if(Application.systemLanguage == SystemLanguage.Indonesian)
            {
                txtName.text = Manager.instance.vn.data[id].tenthucanindo + " ( " + PlayerPrefs.GetInt("slsanphamnhamay" + (id + 12)) + "/" + PlayerPrefs.GetInt("succhuamax") + " )";
            }
            else
            {
                txtName.text = Manager.instance.vn.data[id].nameThucan + " ( " + PlayerPrefs.GetInt("slsanphamnhamay" + (id + 12)) + "/" + PlayerPrefs.GetInt("succhuamax") + " )";
            }
           
            // Minutes and seconds are not zero padded: 125 shows as "2:5".
            txttime.text = Manager.instance.vn.data[id].time/60 + ":" + Manager.instance.vn.data[id].time % 60;
            txtslNl.text = "5";
            // Yield rises by one per pen level above 1, so sanluong 3 at pen level 4 shows 6.
            txtslSP1.text = (Manager.instance.vn.data[id].sanluong + PlayerPrefs.GetInt("level" + tenChuong) - 1).ToString();
            txtslSP2.text = (Manager.instance.vn.data[id].sanluongphan + PlayerPrefs.GetInt("level" + tenChuong) - 1).ToString();
            txtExp.text = Manager.instance.vn.data[id].exp.ToString();
            imgNL.sprite = Manager.instance.vn.data[id].iconThucAn;
            imgSP1.sprite = Manager.instance.vn.data[id].iconsanpham;
        }
        else
        {
            Manager.instance.ThongBaoCanvas(Manager.instance.vn.data[id].tenThucAn + " mở khi đạt cấp " + Manager.instance.vn.data[id].capmo, Manager.instance.vn.data[id].nameThucan + " unlock when reaching level " + Manager.instance.vn.data[id].capmo, Manager.instance.vn.data[id].nameThucan + " buka kunci ketika mencapai level " + Manager.instance.vn.data[id].capmo);
        }    
    }
    public void btnChoAn()
    {
        // Food index must equal the pen id, so each pen accepts exactly one food.
        if(idChuong == idthucan)
            GameObject.Find(tenChuong).SendMessage("choVatNuoiAn");
        else
            Manager.instance.ThongBaoCanvas("Vật nuôi không thể ăn thức ăn này", "Pets cannot eat this food", "Hewan peliharaan tidak bisa makan makanan ini");
    }

    
}
