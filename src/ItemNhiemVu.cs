using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

/// <summary>
/// One row in the mission list, bound to DataMission.instance.listNV[idNhiemVu]. Progress lives in
/// PlayerPrefs "nhiemvu"+id, and a collected mission is marked with "hoanthanhnhiemvu"+id = 1.
/// </summary>
public class ItemNhiemVu : MonoBehaviour {
    //nội dung
    [SerializeField] Text txtName, txtdetail;
    [SerializeField] Text txtExp, txtCoinOrUsd;
    [SerializeField] Image icon, iconUSDorCoin;
    /// <summary>
    /// This must be a valid index into DataMission.instance.listNV, or every method here throws.
    /// Start reads it, so it has to be set before the first frame.
    /// </summary>
    public int idNhiemVu;
    public Button btnShow, btnCollect;
    //USD và coin
    [SerializeField] Sprite usd, coin;
    //kiểm tra xem được hoàn thành chưa
    public bool checkhoanthanh;
    /// <summary>
    /// Chooses the branch in ButtonShow: "nvxaydung", "nvthuhoach", "nvmorongdat", "nvnangcap" or
    /// "nvsanxuat". Any other value makes the go-to button do nothing.
    /// </summary>
    public string loaiNV;
    /// <summary>
    /// Sub-kind read inside ButtonShow. Which values matter depends on loaiNV, for example
    /// "trangtri", "nongsan" or "kho".
    /// </summary>
    public string loai;
    //cập nhật lại số liệu
    void Start()
    {
        // Runs only once, so anything that changes progress later has to call setDetail again to
        // refresh the row.
        setDetail();
    }
    //cập nhạt số hiển thị    
    public void setDetail()
    {
        // name
        if (Application.systemLanguage == SystemLanguage.Vietnamese)
        {
            txtName.text = DataMission.instance.listNV[idNhiemVu].ten;
            // Progress is shown as "(current/target)". With a current of 3 and soluong 5 it reads
            // "(3/5)". A missing key reads as 0.
            txtdetail.text = DataMission.instance.listNV[idNhiemVu].chitiet + " (" + PlayerPrefs.GetInt("nhiemvu" + idNhiemVu) + "/" + DataMission.instance.listNV[idNhiemVu].soluong + ")";
        }
        else if (Application.systemLanguage == SystemLanguage.Indonesian)
        {
            txtName.text = DataMission.instance.listNV[idNhiemVu].tenindo;
            txtdetail.text = DataMission.instance.listNV[idNhiemVu].chitietindo + " (" + PlayerPrefs.GetInt("nhiemvu" + idNhiemVu) + "/" + DataMission.instance.listNV[idNhiemVu].soluong + ")";
        }
        else
        {
            txtName.text = DataMission.instance.listNV[idNhiemVu].Name;
            txtdetail.text = DataMission.instance.listNV[idNhiemVu].detail + " (" + PlayerPrefs.GetInt("nhiemvu" + idNhiemVu) + "/" + DataMission.instance.listNV[idNhiemVu].soluong + ")";
        }

        //icon
        icon.sprite = DataMission.instance.listNV[idNhiemVu].icon;
        // The exp text is always overwritten. The coin/usd text below keeps its old value when
        // both coin and usd are 0.
        txtExp.text = "+" + DataMission.instance.listNV[idNhiemVu].exp;
        //check nhiệm vụ có gold hay usd
        //nếu mission là coin hoàn thành thì đặt icon và số lương là coin
        if (DataMission.instance.listNV[idNhiemVu].coin > 0)
        {
            iconUSDorCoin.sprite = coin;
            // Shows only one currency. When both coin and usd are positive, the usd block that
            // follows overwrites this one.
            txtCoinOrUsd.text = "+" + DataMission.instance.listNV[idNhiemVu].coin;
        }
        //nếu mission là usd hoàn thành thì đặt icon và số lương là usd
        if (DataMission.instance.listNV[idNhiemVu].usd > 0)
        {
            iconUSDorCoin.sprite = usd;
            txtCoinOrUsd.text = "+" + DataMission.instance.listNV[idNhiemVu].usd;
        }
        //nếu số lần thu hoạch bằng số lượng thì bật nút collect
        if (PlayerPrefs.GetInt("nhiemvu" + idNhiemVu) >= DataMission.instance.listNV[idNhiemVu].soluong)
        {
            //bật nút thu thập
            btnCollect.gameObject.SetActive(true);
            //Tắt nút show
            btnShow.gameObject.SetActive(false);
            //bật cờ hoàn thành
            checkhoanthanh = true;
            //chech notifycation hiện chấm đỏ
            if (!DialogMission.instance.iconnew.activeInHierarchy)
            {
                // The completion dot is only turned on when the "new" badge is hidden, so both are
                // never shown at once. It is never turned off here.
                DialogMission.instance.iconComplete.SetActive(true);
            }
        }
        else
        {
            //tắt nút thu thập
            btnCollect.gameObject.SetActive(false);
            //bật nút show
            btnShow.gameObject.SetActive(true);
            //tăt cờ hoàn thành
            checkhoanthanh = false;
        }
    }
    //hoàn thành thu thập
    public void BtnCollect()
    {
        // Checked again on click because the button state may be stale, so a reward is never paid
        // below the target count.
        if (PlayerPrefs.GetInt("nhiemvu" + idNhiemVu) >= DataMission.instance.listNV[idNhiemVu].soluong)
        {
            //nếu đang làm hướng dẫn thì đặt cờ đã hoàn thành cho từng nhiệm vụ
            if (PlayerPrefs.HasKey("huongdan"))
            {
                // While the "huongdan" key exists, only the one mission tied to the current
                // tutorial step pays out. Values 21–24 match missions 0–3, and any other step
                // ignores the click without a message.
                if (PlayerPrefs.GetInt("huongdan") == 23)
                {
                    // Each tutorial branch runs the same reward sequence as the normal path, then
                    // places the pointer hand on the next target.
                    if(idNhiemVu == 2)
                    {
                        //cộng điểm kinh nghiệm
                        Manager.instance.TangKinhNghiem(DataMission.instance.listNV[idNhiemVu].exp);
                        //tăng coin
                        Manager.instance.TangCoin(DataMission.instance.listNV[idNhiemVu].coin);
                        //tăng usd
                        Manager.instance.TangUsd(DataMission.instance.listNV[idNhiemVu].usd);
                        //đặt cờ
                        PlayerPrefs.SetInt("hoanthanhnhiemvu" + idNhiemVu, 1);
                        //tắt sự kiện nhiệm vụ này nếu đang làm chỉ dẫn
                        gameObject.SetActive(false);
                        //cập nhật lại số tiền của vụ
                        DialogMission.instance.setMoney();
                        //tắt cờ
                        checkhoanthanh = false;
                        //kiểm tra xem hoanf thành hết nhiệm vụ chưa
                        DialogMission.instance.checkHoanthanhNV();
                        //sinh hiệu ứng
                        DialogMission.instance.SinhHieuUng();
                        // Fails if that object path is not active in the scene. Find returns null
                        // and .transform throws.
                        Manager.instance.SinhBanTayCanvas(GameObject.Find("Nhiem vu 3/btnCollect").transform);
                    }
                    
                }
                // These are separate ifs rather than else-ifs. That only works because the reward
                // sequence does not change "huongdan" in this method, so only one branch can run
                // per click.
                if (PlayerPrefs.GetInt("huongdan") == 24)
                {
                    if(idNhiemVu == 3)
                    {
                        //cộng điểm kinh nghiệm
                        Manager.instance.TangKinhNghiem(DataMission.instance.listNV[idNhiemVu].exp);
                        //tăng coin
                        Manager.instance.TangCoin(DataMission.instance.listNV[idNhiemVu].coin);
                        //tăng usd
                        Manager.instance.TangUsd(DataMission.instance.listNV[idNhiemVu].usd);
                        //đặt cờ
                        PlayerPrefs.SetInt("hoanthanhnhiemvu" + idNhiemVu, 1);
                        //tắt sự kiện nhiệm vụ này nếu đang làm chỉ dẫn
                        gameObject.SetActive(false);
                        //cập nhật lại số tiền của vụ
                        DialogMission.instance.setMoney();
                        //tắt cờ
                        checkhoanthanh = false;
                        //kiểm tra xem hoanf thành hết nhiệm vụ chưa
                        DialogMission.instance.checkHoanthanhNV();
                        //sinh hiệu ứng
                        DialogMission.instance.SinhHieuUng();
                        // Step 24 hands over to the level-up dialog's close button instead of
                        // another mission row.
                        Manager.instance.SinhBanTayCanvas(GameObject.Find("DialogLenLevel/dialog/btnClose").transform);
                    }
                    
                }
                //Nếu là hướng dẫn
                if (PlayerPrefs.GetInt("huongdan") == 22)
                {
                    if (idNhiemVu == 1)
                    {
                        //cộng điểm kinh nghiệm
                        Manager.instance.TangKinhNghiem(DataMission.instance.listNV[idNhiemVu].exp);
                        //tăng coin
                        Manager.instance.TangCoin(DataMission.instance.listNV[idNhiemVu].coin);
                        //tăng usd
                        Manager.instance.TangUsd(DataMission.instance.listNV[idNhiemVu].usd);
                        //đặt cờ
                        PlayerPrefs.SetInt("hoanthanhnhiemvu" + idNhiemVu, 1);
                        //tắt sự kiện nhiệm vụ này nếu đang làm chỉ dẫn
                        gameObject.SetActive(false);
                        //cập nhật lại số tiền của vụ
                        DialogMission.instance.setMoney();
                        //tắt cờ
                        checkhoanthanh = false;
                        //kiểm tra xem hoanf thành hết nhiệm vụ chưa
                        DialogMission.instance.checkHoanthanhNV();
                        //sinh hiệu ứng
                        DialogMission.instance.SinhHieuUng();
                        Manager.instance.SinhBanTayCanvas(GameObject.Find("Nhiem vu 2/btnCollect").transform);
                    }
                    
                }
                //Nếu là hướng dẫn
                if (PlayerPrefs.GetInt("huongdan") == 21)
                {
                    if (idNhiemVu == 0)
                    {
                        //cộng điểm kinh nghiệm
                        Manager.instance.TangKinhNghiem(DataMission.instance.listNV[idNhiemVu].exp);
                        //tăng coin
                        Manager.instance.TangCoin(DataMission.instance.listNV[idNhiemVu].coin);
                        //tăng usd
                        Manager.instance.TangUsd(DataMission.instance.listNV[idNhiemVu].usd);
                        //đặt cờ
                        PlayerPrefs.SetInt("hoanthanhnhiemvu" + idNhiemVu, 1);
                        //tắt sự kiện nhiệm vụ này nếu đang làm chỉ dẫn
                        gameObject.SetActive(false);
                        //cập nhật lại số tiền của vụ
                        DialogMission.instance.setMoney();
                        //tắt cờ
                        checkhoanthanh = false;
                        //kiểm tra xem hoanf thành hết nhiệm vụ chưa
                        DialogMission.instance.checkHoanthanhNV();
                        //sinh hiệu ứng
                        DialogMission.instance.SinhHieuUng();
                        Manager.instance.SinhBanTayCanvas(GameObject.Find("Nhiem vu 1/btnCollect").transform);
                    }
                    
                }
            }
            else
            {
                //cộng điểm kinh nghiệm
                Manager.instance.TangKinhNghiem(DataMission.instance.listNV[idNhiemVu].exp);
                //tăng coin
                Manager.instance.TangCoin(DataMission.instance.listNV[idNhiemVu].coin);
                //tăng usd
                Manager.instance.TangUsd(DataMission.instance.listNV[idNhiemVu].usd);
                //đặt cờ
                PlayerPrefs.SetInt("hoanthanhnhiemvu" + idNhiemVu, 1);
                // Hides this row at once. The code below still runs, because disabling a
                // GameObject does not stop the current method.
                gameObject.SetActive(false);
                //cập nhật lại số tiền của vụ
                DialogMission.instance.setMoney();
                //tắt cờ
                checkhoanthanh = false;
                //kiểm tra xem hoanf thành hết nhiệm vụ chưa
                DialogMission.instance.checkHoanthanhNV();
                //sinh hiệu ứng
                DialogMission.instance.SinhHieuUng();
            }
            

            

            //bật âm tahnh nó bằng ở trên vì số tiền bị cập nhật rồi
            btnSetting.instance.hoanthanhnv();
        }
        else
        {
            // Vietnamese, English and Indonesian texts. ThongBaoCanvas picks one.
            Manager.instance.ThongBaoCanvas("Bạn chưa hoàn thành nhiệm vụ", "You not complete mision", "Kamu tidak menyelesaikan misi");
        }
    }
    //hiển thị đến nhiệm vụ cần làm
    public void ButtonShow()
    {
        //nếu nhiệm vụ liên quan tới xây dựng
        switch (loaiNV)
        {
            // Building missions close the list and open the shop on a tab: 2 for decorations
            // ("trangtri"), otherwise 0.
            case "nvxaydung":
                //tắt dialog nhiệm vụ đi
                DialogMission.instance.Close();
                //bật cửa hàng
                DialogShop.instance.Open();
                if (loai == "trangtri")
                {
                    DialogShop.instance.choonshop(2);
                }
                else
                {
                    DialogShop.instance.choonshop(0);
                }
                break;
            // Each sub-kind has its own try/catch. GameObject.Find returns null when the building
            // is missing, and the NullReferenceException that follows is turned into a "build it
            // first" notice.
            case "nvthuhoach":
                //nếu nhiệm vụ liên quan tới nông sản
                if (loai == "nongsan")
                {
                    //mở odat đầu tiên
                    try
                    {
                        //đóng di
                        DialogMission.instance.Close();
                        //di chuyển tới đó
                        Manager.instance.MoveCam(GameObject.Find("congtrinh00").transform.position);
                        //sinh bàn tay
                        DialogMission.instance.sinhbantay(GameObject.Find("congtrinh00").transform, false);
                    }
                    catch
                    {
                        // The catch also swallows any other exception thrown inside the try, and
                        // by then the dialog is already closed.
                        Manager.instance.ThongBaoCanvas("Bạn cần xây ô đất trước!", "You need build field", "Kamu perlu membangun bidang");
                    }

                }
                //nếu liên quan tới sản vật nuôi
                if (loai == "spvatnuoi")
                {
                    // Targets "chuong"+id+"0", meaning the first pen of that animal. Child 1 is
                    // where the hand is placed.
                    try
                    {
                        //đóng di
                        DialogMission.instance.Close();
                        //di chuyển tới đó
                        Manager.instance.MoveCam(GameObject.Find("chuong" + DataMission.instance.listNV[idNhiemVu].id + "0").transform.position);
                        //sinh bàn tay
                        DialogMission.instance.sinhbantay(GameObject.Find("chuong" + DataMission.instance.listNV[idNhiemVu].id + "0").transform.GetChild(1), false);
                    }
                    catch
                    {
                        // Uses the mission id as an index into Manager.instance.vn.data to name
                        // the missing building.
                        Manager.instance.ThongBaoCanvas("Bạn cần xây " + Manager.instance.vn.data[DataMission.instance.listNV[idNhiemVu].id].ten, "You need build " + Manager.instance.vn.data[DataMission.instance.listNV[idNhiemVu].id].name, "Kamu perlu membangun " + Manager.instance.vn.data[DataMission.instance.listNV[idNhiemVu].id].name);
                    }

                }
                //nếu liên quna tới cây ăn quả
                if (loai == "spcayanqua")
                {
                    // Perennial trees follow the same pattern with the "caylaunam" prefix and
                    // cln.data.
                    try
                    {
                        //đóng di
                        DialogMission.instance.Close();
                        //di chuyển tới đó
                        Manager.instance.MoveCam(GameObject.Find("caylaunam" + DataMission.instance.listNV[idNhiemVu].id + "0").transform.position);
                        //sinh bàn tay
                        DialogMission.instance.sinhbantay(GameObject.Find("caylaunam" + DataMission.instance.listNV[idNhiemVu].id + "0").transform.GetChild(1), false);
                    }
                    catch
                    {
                        Manager.instance.ThongBaoCanvas("Bạn cần xây " + Manager.instance.cln.data[DataMission.instance.listNV[idNhiemVu].id].ten, "You need build " + Manager.instance.cln.data[DataMission.instance.listNV[idNhiemVu].id].name, "Kamu perlu membangun " + Manager.instance.cln.data[DataMission.instance.listNV[idNhiemVu].id].name);
                    }

                }

                break;
            // The camera goes to the first MoThemODat found with unLock == 1. FindObjectsOfType
            // has no guaranteed order, and if none match only the dialog closes.
            case "nvmorongdat":
                //tắt dialog
                DialogMission.instance.Close();
                //lấy ra mảng có mo dat
                MoThemODat[] mothem = FindObjectsOfType<MoThemODat>();
                //kiểm tra xem mảng có cái nào
                for (int i = 0; i < mothem.Length; i++)
                {
                    //nếu lấy được cục odatd 
                    if (mothem[i].GetComponent<MoThemODat>().unLock == 1)
                    {
                        //di chuyển cam tới đó
                        Manager.instance.MoveCam(mothem[i].transform.position);
                        //sinh bàn tay
                        DialogMission.instance.sinhbantay(mothem[i].transform.GetChild(1), false);
                        //thoat luon giờ
                        break;
                    }
                }
                // This break leaves the switch. The one inside the loop only stops the search.
                break;
            //nhiệm vụ lien quan đến nâng cấp
            case "nvnangcap":               
                //nếu là kho

                if (loai == "kho")
                {
                    // A coroutine is used so the warehouse dialog opens only after the camera pan
                    // has had time to finish.
                    StartCoroutine(delayKho());
                }
                //nếu là công trình
                if (loai == "congtrinh")
                {
                    // Upgrade targets use the "congtrinh"+id+"0" naming and ct.data for the
                    // notice.
                    try
                    {
                        //đóng di
                        DialogMission.instance.Close();
                        //di chuyển tới đó
                        Manager.instance.MoveCam(GameObject.Find("congtrinh" + DataMission.instance.listNV[idNhiemVu].id + "0").transform.position);
                        //sinh bàn tay
                        DialogMission.instance.sinhbantay(GameObject.Find("congtrinh" + DataMission.instance.listNV[idNhiemVu].id + "0").transform.GetChild(1), false);
                    }
                    catch
                    {
                        Manager.instance.ThongBaoCanvas("Bạn cần xây " + Manager.instance.ct.data[DataMission.instance.listNV[idNhiemVu].id].ten, "You need build " + Manager.instance.ct.data[DataMission.instance.listNV[idNhiemVu].id].name, "Kamu perlu membangun " + Manager.instance.ct.data[DataMission.instance.listNV[idNhiemVu].id].name);
                    }

                }
                break;
            // For factory products, the mission id range chooses the building: 12–17 →
            // congtrinh20, 0–4 → congtrinh50, 5–6 → congtrinh60, 7–11 → congtrinh70, 18 →
            // congtrinh30, 22 → congtrinh40.
            case "nvsanxuat":
                //nếu loaij là nhà máy đặc biệt thì mở dialog nâng cấp
                if (loai == "spnhamay")
                {
                    
                    //Đối với nhà xay
                    if (DataMission.instance.listNV[idNhiemVu].id >= 12 && DataMission.instance.listNV[idNhiemVu].id <= 17)
                    {
                        // Each range block closes the mission dialog itself, so the ids outside
                        // every range (19–21, 23+) leave it open.
                        try
                        {
                            //đóng di
                            DialogMission.instance.Close();
                            //di chuyển tới đó
                            Manager.instance.MoveCam(GameObject.Find("congtrinh20").transform.position);
                            //sinh bàn tay
                            DialogMission.instance.sinhbantay(GameObject.Find("congtrinh20").transform.GetChild(1), false);
                        }
                        catch
                        {
                            Manager.instance.ThongBaoCanvas("Bạn cần xây Nhà máy xay", "You need build Crop mill", "Kamu perlu membangun Kilang pabrik");
                        }
                    }
                    //Đối với lò bánh mì
                    if (DataMission.instance.listNV[idNhiemVu].id >= 0 && DataMission.instance.listNV[idNhiemVu].id <= 4)
                    {
                        try
                        {
                            //đóng di
                            DialogMission.instance.Close();
                            //di chuyển tới đó
                            Manager.instance.MoveCam(GameObject.Find("congtrinh50").transform.position);
                            //sinh bàn tay
                            DialogMission.instance.sinhbantay(GameObject.Find("congtrinh50").transform.GetChild(1), false);
                        }
                        catch
                        {
                            Manager.instance.ThongBaoCanvas("Bạn cần xây lò bánh mì", "You need build bread oven", "Kamu perlu membuat roti oven");
                        }
                    }
                    //Đối với lò nướng
                    if (DataMission.instance.listNV[idNhiemVu].id >= 5 && DataMission.instance.listNV[idNhiemVu].id <= 6)
                    {
                        try
                        {
                            //đóng di
                            DialogMission.instance.Close();
                            //di chuyển tới đó
                            Manager.instance.MoveCam(GameObject.Find("congtrinh60").transform.position);
                            //sinh bàn tay
                            DialogMission.instance.sinhbantay(GameObject.Find("congtrinh60").transform.GetChild(1), false);
                        }
                        catch
                        {
                            Manager.instance.ThongBaoCanvas("Bạn cần xây Lò nướng", "You need build Grill Oven", "Kamu perlu membuat Oven Panggangan");
                        }
                    }
                    //Đối với lò gato
                    if (DataMission.instance.listNV[idNhiemVu].id >= 7 && DataMission.instance.listNV[idNhiemVu].id <= 11)
                    {
                        try
                        {
                            //đóng di
                            DialogMission.instance.Close();
                            //di chuyển tới đó
                            Manager.instance.MoveCam(GameObject.Find("congtrinh70").transform.position);
                            //sinh bàn tay
                            DialogMission.instance.sinhbantay(GameObject.Find("congtrinh70").transform.GetChild(1), false);
                        }
                        catch
                        {
                            Manager.instance.ThongBaoCanvas("Bạn cần xây Lò gato", "You need build gato Oven", "Kamu perlu membuat Oven Gato");
                        }
                    }
                    //Đối với bồn chứa
                    if (DataMission.instance.listNV[idNhiemVu].id == 18)
                    {
                        try
                        {
                            //đóng di
                            DialogMission.instance.Close();
                            //di chuyển tới đó
                            Manager.instance.MoveCam(GameObject.Find("congtrinh30").transform.position);
                            //sinh bàn tay
                            DialogMission.instance.sinhbantay(GameObject.Find("congtrinh30").transform.GetChild(1), false);
                        }
                        catch
                        {
                            Manager.instance.ThongBaoCanvas("Bạn cần xây bồn chứa", "You need build silo", "Kamu perlu membangun silo");
                        }
                    }
                    //Đối với ủ phân
                    if (DataMission.instance.listNV[idNhiemVu].id == 22)
                    {
                        try
                        {
                            //đóng di
                            DialogMission.instance.Close();
                            //di chuyển tới đó
                            Manager.instance.MoveCam(GameObject.Find("congtrinh40").transform.position);
                            //sinh bàn tay
                            DialogMission.instance.sinhbantay(GameObject.Find("congtrinh40").transform.GetChild(1), false);
                        }
                        catch
                        {
                            Manager.instance.ThongBaoCanvas("Bạn cần xây hố ủ phân", "You need build composer", "Kamu perlu membuat komposer");
                        }
                    }
                }
                //nếu là nhà máy đặc biệt và là vật nuôi
                if (loai == "spnhamay")
                {
                    //nếu là ong
                    if (DataMission.instance.listNV[idNhiemVu].id == 25)
                    {

                        // Ids 25 and 26 have no building to move to, so only a notice is shown.
                        Manager.instance.ThongBaoCanvas("Thu hoạch ở chuồng vật nuôi", "Harvested in animal sheds", "Dipanen di kandang hewan");
                    }
                    //nếu là mật ong
                    if (DataMission.instance.listNV[idNhiemVu].id == 26)
                    {

                        Manager.instance.ThongBaoCanvas("Thu hoạch ở vườn cây lâu năm", "Harvest in perennial garden", "Panen di kebun abadi");
                    }
                }
                // Any loaiNV outside the listed cases falls out of the switch with no effect.
                break;

        }
    }
    //delay kho một phát đợi di chuyển xong
    IEnumerator delayKho()
    {
        //đóng di
        DialogMission.instance.Close();
        //di chuyển tới đó
        Manager.instance.MoveCam(GameObject.Find("NhaKho").transform.position);
        //delay di chuyển
        yield return new WaitForSeconds(0.5f);
        //mở dialog kho
        DialogKho.instance.OpenDialogKho();
        //chọn kho
        DialogUpgrade.instance.Chon("NhaKho", DialogUpgrade.Loaitang.tangkho, 0, DialogUpgrade.Loai.kho);
        //bật bạn tay nâng cấp
        DialogMission.instance.sinhbantay(GameObject.Find("dialogKho/dialogDepot/btnKho").transform, true);
    }    
}
