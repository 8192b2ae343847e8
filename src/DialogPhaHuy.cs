/*
 * Confirmation dialog for removing a placed object. HienThongTin opens it, remembers the object's
 * name and fills an icon and a money amount from the Manager data for the given Loai and index;
 * for congtrinh it also fills a worker figure. phahuy then sends "DestroyOb" to the scene object
 * with that name, and cancel only closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogPhaHuy : MonoBehaviour
{
    public enum Loai
    {
        congtrinh, 
        chuong,
        caylaunam,
        trangtri
    }

    public static DialogPhaHuy instance;
    private string tendoiTuong;
    [SerializeField] private Image icon;
    [SerializeField] private Text txtmoney;
    [SerializeField] private Text txtcongNhan;

    // Start is called before the first frame update
    void Start()
    {
        instance = this;
    }

    /// <summary>
    /// Open and Close both call btnSetting.instance.click() after toggling the two children.
    /// </summary>
    public void Open()
    {
        this.transform.GetChild(0).gameObject.SetActive(true);
        this.transform.GetChild(1).gameObject.SetActive(true);
        btnSetting.instance.click();
    }

    public void Close()
    {
        this.transform.GetChild(0).gameObject.SetActive(false);
        this.transform.GetChild(1).gameObject.SetActive(false);
        btnSetting.instance.click();
    }

    public void HienThongTin(Loai loai, int id, string tenOB)
    {
        Open();
        this.tendoiTuong = tenOB;
        switch (loai)
        {
            case Loai.caylaunam:
                this.icon.sprite = Manager.instance.cln.data[id].iconshop;
                // The money shown is the price field minus 10, so a price of 50 shows "+40"; the
                // same rule holds for every kind.
                this.txtmoney.text = "+" + (Manager.instance.cln.data[id].giamuavuonusd - 10).ToString();
                this.txtcongNhan.gameObject.SetActive(false);
                break;
            case Loai.chuong:
                this.icon.sprite = Manager.instance.vn.data[id].iconshop;
                this.txtmoney.text = "+" + (Manager.instance.vn.data[id].giamuausd - 10).ToString();
                this.txtcongNhan.gameObject.SetActive(false);
                break;
            case Loai.congtrinh:
                this.txtcongNhan.gameObject.SetActive(true);
                this.txtmoney.text = "+" + (Manager.instance.ct.data[id].giamuausd - 10).ToString();
                // Entry 1 shows a negative worker count of 4 plus the saved level, so level 2
                // shows "-6". Other entries show congnhan plus the level minus 1, so level 1 shows
                // congnhan itself.
                if (id == 1)
                {
                    this.icon.sprite = Manager.instance.ct.data[id].iconshop;
                    this.txtcongNhan.text = "-" + (4 + PlayerPrefs.GetInt("level" + this.tendoiTuong)).ToString();
                }
                else
                {
                    this.txtcongNhan.text = "+" + (Manager.instance.ct.data[id].congnhan + PlayerPrefs.GetInt("level" + this.tendoiTuong) - 1).ToString();
                    this.icon.sprite = Manager.instance.ct.data[id].iconshop;
                }
                break;
            case Loai.trangtri:
                this.icon.sprite = Manager.instance.tt.data[id].iconshop;
                this.txtmoney.text = "+" + (Manager.instance.tt.data[id].giamuausd - 10).ToString();
                this.txtcongNhan.gameObject.SetActive(false);
                break;
            default:
                break;
        }
        // Runs after every case, including default, which keeps the previous sprite.
        this.icon.SetNativeSize();
    }

    public void phahuy()
    {
        // GameObject.Find only finds active objects, so this depends on the object named in
        // HienThongTin still being active under that exact name.
        GameObject.Find(this.tendoiTuong).SendMessage("DestroyOb");
    }

    public void cancel()
    {
        this.Close();
    }
}
