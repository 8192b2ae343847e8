/*
 * Shows a details panel for one selected map object. It fills one of six panels with a localized
 * name, icons and a five-row table read from Manager.instance data. A caller first passes the
 * object's name, Loai and index to SelectOB, then calls Open. Open resets the factory product
 * index, shows the dialog, dispatches on Loai through hienThongTin and locks the camera. While the
 * dialog is open, Next and Prev step through entries for the odat and nhamay kinds, and Close
 * hides every panel and unlocks the camera. Each table highlights the row whose number matches the
 * level saved in PlayerPrefs under "level" plus the object name.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DialogInfo : MonoBehaviour
{
    /// <summary>
    /// Picks which panel and which data table hienThongTin uses; nhakho has no case there, so
    /// selecting it opens the dialog with no panel shown.
    /// </summary>
    public enum Loai
    {
        odat,
        nhakho,
        nhadan,
        nhamay,
        chuongvatnuoi,
        caylaunam,
        trangtri
    }

    /// <summary>
    /// Assigned in Start, so callers that reach it before this component's Start has run get null.
    /// </summary>
    public static DialogInfo instance;

    /// <summary>
    /// In all but infotrangtri, children 1 to 5 of each panel are the five level rows, and child 0,
    /// where used, holds the header icons; infotrangtri uses only its child 1.
    /// </summary>
    [SerializeField] private GameObject infoField;
    [SerializeField] private GameObject infoNhaDan;
    [SerializeField] private GameObject infotrangtri;
    [SerializeField] private GameObject infochuong;
    [SerializeField] private GameObject infoCayLauNam;
    [SerializeField] private GameObject infoNhaMay;

    /// <summary>
    /// Shared header widgets: txtName is rewritten by every ThongTin method, while icon1 and icon2
    /// are set only for odat.
    /// </summary>
    [SerializeField] private Text txtName;
    [SerializeField] private Image icon1;
    [SerializeField] private Image icon2;

    /// <summary>
    /// Selection state set by SelectOB: id indexes the data array of the table for loai (for
    /// nhamay, the entry whose vp array is browsed), and tenOB forms the PlayerPrefs level key.
    /// </summary>
    private Loai loai;
    private string tenOB;
    private int id;
    /// <summary>
    /// Index into the vp array for the nhamay kind; Open resets it to 0 and Next and Prev move it.
    /// </summary>
    private int idspNhaMay;
    // Start is called before the first frame update
    void Start()
    {
        instance = this;
    }

    /// <summary>
    /// Requires SelectOB to have been called first; otherwise loai holds its default odat and id
    /// holds 0.
    /// </summary>
    public void Open()
    {
        // Reset before hienThongTin so a factory always opens at its first product, even if Next
        // was used the last time the dialog was open.
        this.idspNhaMay = 0;
        this.transform.GetChild(0).gameObject.SetActive(true);
        this.transform.GetChild(1).gameObject.SetActive(true);
        this.hienThongTin();
        // The camera stays locked until Close calls UnlockCam.
        Manager.instance.LockCam();
    }

    public void Close()
    {
        // All six panels are deactivated rather than just the shown one, because which panel was
        // shown depends on the loai at Open time.
        this.transform.GetChild(0).gameObject.SetActive(false);
        this.transform.GetChild(1).gameObject.SetActive(false);
        Manager.instance.UnlockCam();
        infoField.SetActive(false);
        infoNhaDan.SetActive(false);
        infotrangtri.SetActive(false);
        infochuong.SetActive(false);
        infoCayLauNam.SetActive(false);
        infoNhaMay.SetActive(false);
    }

    /// <summary>
    /// Only stores the selection; nothing is displayed until Open runs hienThongTin.
    /// </summary>
    public void SelectOB(string name, Loai select, int idchon)
    {
        this.loai = select;
        this.tenOB = name;
        this.id = idchon;
    }

    /// <summary>
    /// Activates the panel for loai and fills it; it does not deactivate other panels and relies on
    /// Close having done so.
    /// </summary>
    public void hienThongTin()
    {
        switch (this.loai)
        {
            case Loai.odat:
                this.infoField.SetActive(true);
                ThongTinOdat(id);
                break;
            case Loai.nhamay:
                this.infoNhaMay.SetActive(true);
                ThongTinNhaMay();
                break;
            case Loai.nhadan:
                this.infoNhaDan.SetActive(true);
                ThongTinNhaDan();
                break;
            case Loai.chuongvatnuoi:
                this.infochuong.SetActive(true);
                ThongTinChuong();
                break;
            case Loai.caylaunam:
                this.infoCayLauNam.SetActive(true);
                this.ThongTinCayLauNam();
                break;
            case Loai.trangtri:
                this.infotrangtri.SetActive(true);
                ThongTintrangtri();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Takes the index as a parameter so Next and Prev can reuse it with the updated id.
    /// </summary>
    private void ThongTinOdat(int  idcay)
    {
        // The name field is chosen by system language: Vietnamese uses ten, Indonesian uses
        // tenindo, and every other language uses name; the same pattern repeats in each ThongTin
        // method.
        if (Application.systemLanguage == SystemLanguage.Vietnamese)
        {
            txtName.text = Manager.instance.ns.data[idcay].ten;
        }
        else if (Application.systemLanguage == SystemLanguage.Indonesian)
        {
            txtName.text = Manager.instance.ns.data[idcay].tenindo;
        }
        else
        {
            txtName.text = Manager.instance.ns.data[idcay].name;
        }

        this.icon1.sprite = Manager.instance.ns.data[idcay].iconShop;
        this.icon2.sprite = Manager.instance.ns.data[idcay].iconShop;

        // SetNativeSize resizes each image to its new sprite so icons of different sizes are not
        // stretched.
        icon1.SetNativeSize();
        icon2.SetNativeSize();

        // Rows 1 to 5 show one level each; child 0 of this panel is not touched.
        for(int i = 1; i < 6; i++)
        {
            this.infoField.transform.GetChild(i).GetChild(1).GetComponent<Text>().text = "-" + Manager.instance.ns.data[idcay].giamua.ToString();
            // Quotient and remainder of time by 60 joined with a colon, without zero padding: a
            // time of 125 shows "2:5".
            this.infoField.transform.GetChild(i).GetChild(2).GetComponent<Text>().text = (Manager.instance.ns.data[idcay].time / 60).ToString() + ":" + (Manager.instance.ns.data[idcay].time % 60).ToString();
            // Yield grows by one per level: sanluong 3 gives +3 on row 1 up to +7 on row 5.
            this.infoField.transform.GetChild(i).GetChild(3).GetComponent<Text>().text = "+" + (Manager.instance.ns.data[idcay].sanluong + i - 1).ToString();
            this.infoField.transform.GetChild(i).GetChild(4).GetComponent<Text>().text = "+" + Manager.instance.ns.data[idcay].exp.ToString();
            // PlayerPrefs.GetInt returns 0 for a missing key, so an object with no saved level
            // highlights no row; a level above 5 also matches no row.
            if (i == PlayerPrefs.GetInt("level" + this.tenOB))
            {
                this.infoField.transform.GetChild(i).GetComponent<Image>().color = new Color32(53, 219, 11, 255);
            }
            else
            {
                this.infoField.transform.GetChild(i).GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            }
        }
    }

    /// <summary>
    /// Always reads ct.data[1] and ignores id, so the name comes from that one entry whatever was
    /// selected.
    /// </summary>
    private void ThongTinNhaDan()
    {
        if (Application.systemLanguage == SystemLanguage.Vietnamese)
        {
            txtName.text = Manager.instance.ct.data[1].ten;
        }
        else if (Application.systemLanguage == SystemLanguage.Indonesian)
        {
            txtName.text = Manager.instance.ct.data[1].tenindo;
        }
        else
        {
            txtName.text = Manager.instance.ct.data[1].name;
        }

        for (int i = 1; i < 6; i++)
        {
            // The value is 8 plus 4 per level above the first: 8, 12, 16, 20 and 24 for rows 1 to
            // 5.
            this.infoNhaDan.transform.GetChild(i).GetChild(1).GetComponent<Text>().text = (8 + (i - 1) * 4).ToString();
            if (i == PlayerPrefs.GetInt("level" + this.tenOB))
            {
                this.infoNhaDan.transform.GetChild(i).GetComponent<Image>().color = new Color32(53, 219, 11, 255);
            }
            else
            {
                this.infoNhaDan.transform.GetChild(i).GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            }
        }
    }

    /// <summary>
    /// Has no level table; only the name and the energy value in child 1 are set.
    /// </summary>
    private void ThongTintrangtri()
    {

        if (Application.systemLanguage == SystemLanguage.Vietnamese)
        {
            this.txtName.text = Manager.instance.tt.data[id].ten;
        }
        else if (Application.systemLanguage == SystemLanguage.Indonesian)
        {
            this.txtName.text = Manager.instance.tt.data[id].tenindo;
        }
        else
        {
            this.txtName.text = Manager.instance.tt.data[id].name;
        }

        this.infotrangtri.transform.GetChild(1).GetChild(1).GetComponent<Text>().text = "+" + Manager.instance.tt.data[id].energy.ToString();
    }

    private void ThongTinChuong()
    {
        if (Application.systemLanguage == SystemLanguage.Vietnamese)
        {
            this.txtName.text = Manager.instance.vn.data[id].ten;
        }
        else if (Application.systemLanguage == SystemLanguage.Indonesian)
        {
            this.txtName.text = Manager.instance.vn.data[id].tenindo;
        }
        else
        {
            this.txtName.text = Manager.instance.vn.data[id].name;
        }

        // Header child 0 holds two icons, at its children 1 and 3, and each is resized to its
        // sprite.
        this.infochuong.transform.GetChild(0).GetChild(1).GetComponent<Image>().sprite = Manager.instance.vn.data[id].iconThucAn;
        this.infochuong.transform.GetChild(0).GetChild(1).GetComponent<Image>().SetNativeSize();

        this.infochuong.transform.GetChild(0).GetChild(3).GetComponent<Image>().sprite = Manager.instance.vn.data[id].iconsanpham;
        this.infochuong.transform.GetChild(0).GetChild(3).GetComponent<Image>().SetNativeSize();

        for (int i = 1; i < 6; i++)
        {

            // Column 1 is the constant -5 for every level.
            this.infochuong.transform.GetChild(i).GetChild(1).GetComponent<Text>().text = "-5";
            this.infochuong.transform.GetChild(i).GetChild(2).GetComponent<Text>().text = (Manager.instance.vn.data[id].time / 60).ToString() + ":" + (Manager.instance.vn.data[id].time % 60).ToString();
            this.infochuong.transform.GetChild(i).GetChild(3).GetComponent<Text>().text = "+" + (Manager.instance.vn.data[id].sanluong + i - 1).ToString();
            // Both sanluong and sanluongphan rise by one per level, like the odat yield.
            this.infochuong.transform.GetChild(i).GetChild(4).GetComponent<Text>().text = "+" + (Manager.instance.vn.data[id].sanluongphan + i -1).ToString();
            this.infochuong.transform.GetChild(i).GetChild(5).GetComponent<Text>().text = "+" + Manager.instance.vn.data[id].exp;
            if (i == PlayerPrefs.GetInt("level" + this.tenOB))
            {
                this.infochuong.transform.GetChild(i).GetComponent<Image>().color = new Color32(53, 219, 11, 255);
            }
            else
            {
                this.infochuong.transform.GetChild(i).GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            }
        }
    }

    private void ThongTinCayLauNam()
    {
        if (Application.systemLanguage == SystemLanguage.Vietnamese)
        {
            this.txtName.text = Manager.instance.cln.data[id].ten;
        }
        else if (Application.systemLanguage == SystemLanguage.Indonesian)
        {
            this.txtName.text = Manager.instance.cln.data[id].tenindo;
        }
        else
        {
            this.txtName.text = Manager.instance.cln.data[id].name;
        }

        // Only one header icon here, at child 2 of child 0.
        this.infoCayLauNam.transform.GetChild(0).GetChild(2).GetComponent<Image>().sprite = Manager.instance.cln.data[id].iconsanpham;
        this.infoCayLauNam.transform.GetChild(0).GetChild(2).GetComponent<Image>().SetNativeSize();
        for (int i = 1; i < 6; i++)
        {
            this.infoCayLauNam.transform.GetChild(i).GetChild(1).GetComponent<Text>().text = (Manager.instance.cln.data[id].time / 60).ToString() + ":" + (Manager.instance.cln.data[id].time % 60).ToString();
            this.infoCayLauNam.transform.GetChild(i).GetChild(2).GetComponent<Text>().text = "+" + (Manager.instance.cln.data[id].sanluong + i - 1).ToString();
            // slLaKho follows the same plus-one-per-level rule as sanluong.
            this.infoCayLauNam.transform.GetChild(i).GetChild(3).GetComponent<Text>().text = "+" + (Manager.instance.cln.data[id].slLaKho + i-1).ToString();
            this.infoCayLauNam.transform.GetChild(i).GetChild(4).GetComponent<Text>().text = "+" + Manager.instance.cln.data[id].exp.ToString();

            if (i == PlayerPrefs.GetInt("level" + this.tenOB))
            {
                this.infoCayLauNam.transform.GetChild(i).GetComponent<Image>().color = new Color32(53, 219, 11, 255);
            }
            else
            {
                this.infoCayLauNam.transform.GetChild(i).GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            }
        }
    }

    /// <summary>
    /// Reads the product at idspNhaMay from the vp array of ct.data[id], so id must select an entry
    /// with at least one product.
    /// </summary>
    private void ThongTinNhaMay()
    {

        if (Application.systemLanguage == SystemLanguage.Vietnamese)
        {
            this.txtName.text = Manager.instance.ct.data[id].vp[idspNhaMay].tenvp;
        }
        else if (Application.systemLanguage == SystemLanguage.Indonesian)
        {
            this.txtName.text = Manager.instance.ct.data[id].vp[idspNhaMay].tenvpindo;
        }
        else
        {
            this.txtName.text = Manager.instance.ct.data[id].vp[idspNhaMay].namevp;
        }

        this.infoNhaMay.transform.GetChild(0).GetChild(2).GetComponent<Image>().sprite = Manager.instance.ct.data[id].vp[idspNhaMay].iconOpen;
        this.infoNhaMay.transform.GetChild(0).GetChild(2).GetComponent<Image>().SetNativeSize();
        for (int i = 1; i < 6; i++) 
        {
            // Production time drops by 10 per level before being split by 60: timesanxuat 100
            // gives 100, 90, 80, 70 and 60, shown as "1:40" down to "1:0".
            this.infoNhaMay.transform.GetChild(i).GetChild(1).GetComponent<Text>().text = ((Manager.instance.ct.data[id].vp[idspNhaMay].timesanxuat - (i - 1) * 10) / 60).ToString() + ":" + ((Manager.instance.ct.data[id].vp[idspNhaMay].timesanxuat - (i - 1) * 10) % 60).ToString();
            // Yield and exp stay the same on every row.
            this.infoNhaMay.transform.GetChild(i).GetChild(2).GetComponent<Text>().text = "+" + (Manager.instance.ct.data[id].vp[idspNhaMay].sanluong).ToString();
            this.infoNhaMay.transform.GetChild(i).GetChild(3).GetComponent<Text>().text = "+" + (Manager.instance.ct.data[id].vp[idspNhaMay].exp).ToString();
            
            if (i == PlayerPrefs.GetInt("level" + this.tenOB))
            {
                this.infoNhaMay.transform.GetChild(i).GetComponent<Image>().color = new Color32(53, 219, 11, 255);
            }
            else
            {
                this.infoNhaMay.transform.GetChild(i).GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            }
        }
        
    }

    /// <summary>
    /// Only odat and nhamay can be stepped through; every other kind ignores the call.
    /// </summary>
    public void Next()
    {
        switch (this.loai)
        {
            case Loai.odat:
                // Stops at the last entry rather than wrapping. Changing id here does not change
                // tenOB, so the highlighted row still follows the level saved for the object given
                // to SelectOB.
                if (this.id < Manager.instance.ns.data.Length - 1)
                {
                    this.id++;
                    ThongTinOdat(this.id);
                }
                break;
            case Loai.nhamay:
                // Bounded by the vp length of the current factory entry; the panel is refilled in
                // place without being reactivated.
                if (this.idspNhaMay < Manager.instance.ct.data[this.id].vp.Length - 1)
                {
                    this.idspNhaMay++;
                    this.ThongTinNhaMay();
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Mirror of Next, stopping at index 0 instead of wrapping.
    /// </summary>
    public void Prev()
    {
        switch (this.loai)
        {
            case Loai.odat:
                if (this.id > 0)
                {
                    this.id--;
                    ThongTinOdat(this.id);
                }
                break;
            case Loai.nhamay:
                if (this.idspNhaMay > 0)
                {
                    this.idspNhaMay--;
                    this.ThongTinNhaMay();
                }
                break;
            default:
                break;
        }
    }
}
