using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Growth timer dialog for a crop plot, offering fertilizer or a coin skip.
/// </summary>
public class DialogXemTime : MonoBehaviour
{
    public static DialogXemTime instance;
    public Text txtTime;
    public Text txtCoinSkip;

    public Text txtNamePhanBon;
    public Text txtSlPhanBon;

    public Image imgIconCay;
    public Image imgFill;
    public Image IconSanPham;
    int idcaytrong;                                 // vị trí cây đang sử dụng dialog này
    string tenDoiTuong;
    public int vang;

    private void Start()
    {
        instance = this;
        // "a" marks that no plot is selected; Open stores the plot name and Close puts "a" back.
        PlayerPrefs.SetString("chonodat", "a");
    }
    public void Open(int id, string name)
    {
        tenDoiTuong = name;
        PlayerPrefs.SetString("chonodat", name);
        idcaytrong = id;
        transform.GetChild(0).gameObject.SetActive(true);
        transform.GetChild(1).gameObject.SetActive(true);
        Manager.instance.tatButton();
    }
    public void Close()
    {
        // During the tutorial the dialog closes only at step 12; at any other step it stays open.
        if(!PlayerPrefs.HasKey("huongdan"))
        {
            transform.GetChild(0).gameObject.SetActive(false);
            transform.GetChild(1).gameObject.SetActive(false);
            transform.GetChild(2).gameObject.SetActive(false);
            PlayerPrefs.SetString("chonodat", "a");
            Manager.instance.batButton();
        }    
        else
        {
            if(PlayerPrefs.GetInt("huongdan") == 12)
            {
                transform.GetChild(0).gameObject.SetActive(false);
                transform.GetChild(1).gameObject.SetActive(false);
                transform.GetChild(2).gameObject.SetActive(false);
                PlayerPrefs.SetString("chonodat", "a");
                Manager.instance.batButton();
            }    
        }
    }
    public void ChonPhanBon()
    {
        // Each plot takes fertilizer only once, tracked by "dungphanbon" + the plot name.
        if(PlayerPrefs.GetInt("dungphanbon"+tenDoiTuong) == 0)
        {
            transform.GetChild(2).gameObject.SetActive(true);
            if (Application.systemLanguage == SystemLanguage.Vietnamese)
            {
                txtNamePhanBon.text = "Phân bón";
            }
            else if (Application.systemLanguage == SystemLanguage.Indonesian)
            {
                txtNamePhanBon.text = "Humus";
            }
            else
            {
                txtNamePhanBon.text = "Humus";
            }
            IconSanPham.sprite = Manager.instance.ns.data[idcaytrong].iconsanpham;
            IconSanPham.SetNativeSize();
            // Fertilizer stock is item 22; a single unit is needed.
            txtSlPhanBon.text = PlayerPrefs.GetInt("slsanphamnhamay22") +"/"+ "1";
        }
        else
        {
            Debug.Log("Bạn đã dùng phân bón rồi!");
        }
            
    }
    public void btnDungPhanBon()
    {
        if(PlayerPrefs.GetInt("slsanphamnhamay22") > 0)
        {
            // Stock is reduced before the message is sent, and the plot must exist in the scene
            // under tenDoiTuong.
            PlayerPrefs.SetInt("slsanphamnhamay22", PlayerPrefs.GetInt("slsanphamnhamay22") - 1);
            GameObject.Find(tenDoiTuong).SendMessage("DungPhanBon");
            Close();
            Manager.instance.tangKho(-1);
        }    
        else
        {
            Manager.instance.ThongBaoCanvas("Không đủ phân bón!", "Not enough Dung fertilizer!", "Tidak cukup pupuk kotoran!");
        }    
    }
    public void btnSkip()
    {
        // vang is set from outside the dialog; equal coins are enough to skip.
        if(vang <= PlayerPrefs.GetInt("coin"))
        {
            Manager.instance.TangCoin(-vang);
            GameObject.Find(tenDoiTuong).SendMessage("DungVangQuaNhanh");
            Close();
        }    
        else
        {
            Manager.instance.ThongBaoCanvas("Không đủ vàng!", "Not enough coin!", "Koin tidak cukup!");
        }    
    }    

}
