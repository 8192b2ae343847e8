/*
 * Keeps the farm game's shared progress in PlayerPrefs, mirrors it on the HUD texts, and converts
 * between isometric grid nodes and world positions. Awake seeds a new save when the "level" key is
 * missing, fills the HUD and starts the tutorial if the "huongdan" key exists. Start then rebuilds
 * placed objects from saved coordinates. Currency, experience and energy changes go through the
 * Tang methods, and reaching the experience cap raises the level and opens the level dialog.
 * myArray marks occupied (1) and free (0) cells; a wandering visitor is spawned by a coroutine,
 * walked one cell at a time in Update on free cells only, and removed while the grid is shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using System;
public class Manager : MonoBehaviour
{

    /// <summary>
    /// Assigned in Awake; other scripts and dongDialogLenLv reach this object through it, so reads
    /// before Awake has run see null.
    /// </summary>
    public static Manager instance;
    // Cho phép bạn thay đổi màu sắc hiển thị của lưới trong Scene View.
    [SerializeField] Color gizmosColor;

    // kích thước bản đồ theo trục x
    [SerializeField] int sizeX;

    // kích thước bản đồ theo trục z
    [SerializeField] int sizeZ;

    // cho phép ẩn hiện lưới
    [SerializeField] bool showGrid;

    // khoảng cách giữa 2 điểm nút trong bản đồ ( 2 điểm nút có cùng trục x , z )
    [SerializeField] int cellSize;

    /// <summary>
    /// Multiplies (x + z) into local Y in both node-to-position methods and divides in
    /// FindNodeInMaps, so it must not be zero.
    /// </summary>
    [SerializeField] float W_H_RATE;

    /// <summary>
    /// Sized sizeX by sizeZ in Awake. SetArray writes 1 and RemoveArray writes 0 for the cell under
    /// a position, and the visitor only spawns on or steps onto cells holding 0.
    /// </summary>
    public int[,] myArray;
    /// <summary>
    /// Awake loops over each of these data arrays to seed one counter per index, and Start reads
    /// their prefabs to rebuild saved objects.
    /// </summary>
    public DataNongSan ns;
    public DataCayLauNam cln;
    public DataCongTrinh ct;
    public DataVatNuoi vn;
    public DataTrangTri tt;
    public GameObject Luoi;
    [SerializeField] Text txtUsd, txtCoin, txtExp, txtLevel, txtEnergy;
    [SerializeField] Image imgExp;
    [SerializeField] private GameObject iconFly;
    public Sprite[] mangSpNhaMay;
    /// <summary>
    /// One factory product with its name in the same Vietnamese, English and Indonesian order used
    /// by ThongBao, plus a sale price.
    /// </summary>
    [System.Serializable]
    public struct tenSPNhaMAY
    {
        public string vni;
        public string eng;
        public string indo;
        public int giaban;
    }
    public tenSPNhaMAY[] mangTenSPNhaMay;
    [SerializeField] private Text txtCongNhan;
    [SerializeField] private GameObject animThuNho;
    [SerializeField] private GameObject animnongsan;
    [SerializeField] GameObject thongBao;
    [SerializeField] GameObject DialogLenLV;

    /// <summary>
    /// Handle of the current visitor cycle. BatLuoi stops it, and TatLuoi and sinhNhanVat replace
    /// it with a new cycle.
    /// </summary>
    Coroutine sinhChar;

    /// <summary>
    /// An order entry: a name in three forms, the usd, coin and exp it pays, and the list of Items
    /// it asks for.
    /// </summary>
    [System.Serializable]
    public struct mangDonHang
    {
        public string name;
        public string ten;
        public string tenindo;
        public int usd, coin, exp;
        public Item[] item;
    }


    [System.Serializable]
    public enum Loai
    {
        nongsan,
        cayanqua,
        spvatnuoi,
        spnhamay
    }
    [System.Serializable]
    public struct Item
    {
        public Loai loai;
        public int idItem;
        public int soluong;
    }
    public mangDonHang[] mangDH;
    public int[] CapDoDH;

    /// <summary>
    /// Rewards listed for one level. hienDialogLenLevel indexes mangLVNew by the new level number,
    /// and an ItemLv with soluong 0 is shown as a "new" label instead of a count.
    /// </summary>
    [System.Serializable]
    public struct mangLenLevel
    {
        public ItemLv[] items;
    }
    [System.Serializable]
    public struct ItemLv
    {
        public Sprite icon;
        public int soluong;
    }
    public mangLenLevel[] mangLVNew;

    [SerializeField] Transform content;
    [SerializeField] GameObject obLevel;

    [SerializeField] GameObject[] mangNhanVat;

    [SerializeField] GameObject BanTay;
    [SerializeField] GameObject hieuung;
    [SerializeField] GameObject BanTaykeo;

    public RectTransform scrol;

    public GameObject Buff;

    /// <summary>
    /// Hidden by tatButton and shown again by batButton through scale, not SetActive.
    /// </summary>
    public GameObject[] mangButtonOff;
    private void Awake()
    {
        // When the tutorial key is still present from an earlier session, the whole save is erased
        // and the step counter restarts at 1. DeleteAll also removes "level", so the new-game
        // block below then reseeds every default.
        if (PlayerPrefs.HasKey("huongdan"))
        {
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetInt("huongdan", 1);
        }

        instance = this;
        // The loop leaves every cell free (0) before any object marks its cell.
        myArray = new int[sizeX, sizeZ];
        for (int i = 0; i < sizeX; i++)
        {
            for (int j = 0; j < sizeZ; j++)
            {
                myArray[i, j] = 0;
            }
        }
        // A missing "level" key marks a first run; these are the starting balances, experience cap
        // 30 and storage cap 200.
        if (!PlayerPrefs.HasKey("level"))
        {
            PlayerPrefs.SetInt("huongdan", 1);
            PlayerPrefs.SetInt("level", 1);
            PlayerPrefs.SetInt("usd", 1000);
            PlayerPrefs.SetInt("coin", 50);
            PlayerPrefs.SetInt("energy", 20);
            PlayerPrefs.SetInt("kinhnghiem", 0);
            PlayerPrefs.SetInt("kinhnghiemmax", 30);
            PlayerPrefs.SetInt("succhuamax", 200);
            PlayerPrefs.SetInt("succhua", 0);
            PlayerPrefs.SetInt("congnhan", 10);
            PlayerPrefs.SetInt("hangrao", 0);
            PlayerPrefs.SetString("name", "Nhập tên");


            // Every crop counter starts at 0. Crop 0 then gets 5 units, and tangKho(5) adds the
            // same 5 to the storage fill "succhua" so stored goods and used capacity agree.
            for (int i = 0; i < ns.data.Length; i++)
            {
                PlayerPrefs.SetInt("slnongsan" + i, 0);
            }
            PlayerPrefs.SetInt("slnongsan" + 0, 5);
            tangKho(5);
            for (int i = 0; i < cln.data.Length; i++)
            {
                PlayerPrefs.SetInt("slqua" + i, 0);
            }
            // These counts decide how many saved objects of each index Start tries to restore.
            for (int i = 0; i < ct.data.Length; i++)
            {
                PlayerPrefs.SetInt("slcongtrinh" + i, 0);
            }
            for (int i = 0; i < vn.data.Length; i++)
            {
                PlayerPrefs.SetInt("slchuong" + i, 0);
                PlayerPrefs.SetInt("slsanphamvatnuoi" + i, 0);
            }
            for (int i = 0; i < tt.data.Length; i++)
            {
                PlayerPrefs.SetInt("sltrangtri" + i, 0);
            }

            for (int i = 0; i < cln.data.Length; i++)
            {
                PlayerPrefs.SetInt("slcaylaunam" + i, 0);
            }
            for (int i = 0; i < mangSpNhaMay.Length; i++)
            {
                PlayerPrefs.SetInt("slsanphamnhamay" + i, 0);
            }
            // Starting values for buying extra land: current and maximum plots, the level
            // requirement and the coin and usd prices.
            PlayerPrefs.SetInt("mothemdat", 6);
            PlayerPrefs.SetInt("mothemdatmax", 7);
            PlayerPrefs.SetInt("levelmodat", 2);
            PlayerPrefs.SetInt("giamothemdatcoin", 10);
            PlayerPrefs.SetInt("giamothemdatusd", 100);
            PlayerPrefs.SetInt("music", 1);
            PlayerPrefs.SetInt("sound", 1);
        }
        // The experience bar is kinhnghiem / kinhnghiemmax as a float, for example 0 / 30 = 0 on a
        // new save. The cap must stay above zero.
        txtCoin.text = PlayerPrefs.GetInt("coin").ToString();
        txtUsd.text = PlayerPrefs.GetInt("usd").ToString();
        txtExp.text = PlayerPrefs.GetInt("kinhnghiem").ToString() + "/" + PlayerPrefs.GetInt("kinhnghiemmax").ToString();
        imgExp.fillAmount = (float)PlayerPrefs.GetInt("kinhnghiem") / PlayerPrefs.GetInt("kinhnghiemmax");
        txtLevel.text = PlayerPrefs.GetInt("level").ToString();
        txtEnergy.text = PlayerPrefs.GetInt("energy").ToString();
        txtCongNhan.text = PlayerPrefs.GetInt("congnhan").ToString();
        // "move" and "chon" are reset on every launch, not only for new saves.
        PlayerPrefs.SetInt("move", 1);
        PlayerPrefs.SetString("chon", "a");
        if (PlayerPrefs.HasKey("huongdan"))
        {
            batdauhuongdan();
        }
    }
    /// <summary>
    /// Grants exactly the missing experience, so TangKinhNghiem levels up once. For example, at
    /// 12/30 it adds 18. Coin and usd grants follow.
    /// </summary>
    public void tangcap()
    {
        TangKinhNghiem(PlayerPrefs.GetInt("kinhnghiemmax") - PlayerPrefs.GetInt("kinhnghiem"));
        TangCoin(100);
        TangUsd(10000);
    }
    void Start()
    {
        // Starts the first visitor cycle, which waits 5 to 7 seconds before spawning.
        sinhChar = StartCoroutine(sinhNhanVat());
        // For each prefab index i, entries j from 0 up to the saved count are restored, but only
        // those with a saved x key. The y key is read without its own check, so a missing y reads
        // as 0.
        for (int i = 0; i < ct.data.Length; i++)
        {
            for (int j = 0; j < PlayerPrefs.GetInt("slcongtrinh" + i); j++)
            {
                if (PlayerPrefs.HasKey("xcongtrinh" + i + "" + j))
                {
                    GameObject ct1 = Instantiate(ct.data[i].congtrinh, (new Vector2(PlayerPrefs.GetFloat("xcongtrinh" + i + "" + j), PlayerPrefs.GetFloat("ycongtrinh" + i + "" + j))), Quaternion.identity);

                    ct1.name = "congtrinh" + i + j;
                }
            }
        }

        // Same restore pattern for animal pens, using the slchuong counts and xchuong/ychuong
        // keys.
        for (int i = 0; i < vn.data.Length; i++)
        {
            for (int j = 0; j < PlayerPrefs.GetInt("slchuong" + i); j++)
            {
                if (PlayerPrefs.HasKey("xchuong" + i + "" + j))
                {
                    GameObject ct1 = Instantiate(vn.data[i].chuong, (new Vector2(PlayerPrefs.GetFloat("xchuong" + i + "" + j), PlayerPrefs.GetFloat("ychuong" + i + "" + j))), Quaternion.identity);


                    ct1.name = "chuong" + i + j;
                }
            }
        }
        // Same restore pattern for decorations.
        for (int i = 0; i < tt.data.Length; i++)
        {
            for (int j = 0; j < PlayerPrefs.GetInt("sltrangtri" + i); j++)
            {
                if (PlayerPrefs.HasKey("xtrangtri" + i + "" + j))
                {
                    GameObject ct1 = Instantiate(tt.data[i].trangtri, (new Vector2(PlayerPrefs.GetFloat("xtrangtri" + i + "" + j), PlayerPrefs.GetFloat("ytrangtri" + i + "" + j))), Quaternion.identity);


                    ct1.name = "trangtri" + i + j;
                }
            }
        }
        // Same restore pattern for orchards, using the vuon prefab of each entry.
        for (int i = 0; i < cln.data.Length; i++)
        {
            for (int j = 0; j < PlayerPrefs.GetInt("slcaylaunam" + i); j++)
            {
                if (PlayerPrefs.HasKey("xcaylaunam" + i + "" + j))
                {
                    GameObject ct1 = Instantiate(cln.data[i].vuon, (new Vector2(PlayerPrefs.GetFloat("xcaylaunam" + i + "" + j), PlayerPrefs.GetFloat("ycaylaunam" + i + "" + j))), Quaternion.identity);


                    ct1.name = "caylaunam" + i + j;
                }
            }
        }

    }

    /// <summary>
    /// SinhBanTayCanvas also moves the step counter forward by one. GameObject.Find only sees
    /// active objects, so btnShop and DialogShop must be active here. Scrolling of the ScrollRect
    /// at child path 0/6/1 of DialogShop stays off until XongHuongDan turns it back on.
    /// </summary>
    public void batdauhuongdan()
    {
        if (PlayerPrefs.HasKey("huongdan"))
        {
            SinhBanTayCanvas(GameObject.Find("btnShop").transform);
            LockCam();
            GameObject.Find("DialogShop").transform.GetChild(0).GetChild(6).GetChild(1).GetComponent<ScrollRect>().enabled = false;
        }
    }
    /// <summary>
    /// While the tutorial key exists, the camera jump is refused and a notice is shown instead.
    /// </summary>
    public void btnHome()
    {
        if (!PlayerPrefs.HasKey("huongdan"))
        {
            MoveCam(GameObject.Find("MainHouse").transform.position);
        }
        else
        {
            ThongBaoCanvas("Hãy làm theo hướng dẫn!", "Follow the tutorial!", "Ikuti tutorialnya");
        }
    }
    /// <summary>
    /// A negative amount spends. Nothing here stops the balance from going below zero, so any check
    /// that the player can afford something has to run before the call.
    /// </summary>
    public void TangUsd(int soluong)
    {
        PlayerPrefs.SetInt("usd", PlayerPrefs.GetInt("usd") + soluong);
        txtUsd.text = PlayerPrefs.GetInt("usd").ToString();
    }
    public void TangCoin(int soluong)
    {
        PlayerPrefs.SetInt("coin", PlayerPrefs.GetInt("coin") + soluong);
        txtCoin.text = PlayerPrefs.GetInt("coin").ToString();
    }
    public void tangCongNhan(int soluong)
    {
        PlayerPrefs.SetInt("congnhan", PlayerPrefs.GetInt("congnhan") + soluong);
        txtCongNhan.text = PlayerPrefs.GetInt("congnhan").ToString();
    }
    /// <summary>
    /// Levels up at most once per call: the cap is subtracted once, and the remainder can still
    /// exceed the new cap. The cap step is chosen from the level before the increment: +10 below 5,
    /// +35 for 5 to 9, +80 for 10 to 14, +100 for 15 to 19 and +200 from 20. For example, at level
    /// 3 with 25/30, adding 10 gives 35, which becomes 5/40 at level 4.
    /// </summary>
    public void TangKinhNghiem(int soluong)
    {
        PlayerPrefs.SetInt("kinhnghiem", PlayerPrefs.GetInt("kinhnghiem") + soluong);
        if (PlayerPrefs.GetInt("kinhnghiem") >= PlayerPrefs.GetInt("kinhnghiemmax"))
        {
            PlayerPrefs.SetInt("kinhnghiem", PlayerPrefs.GetInt("kinhnghiem") - PlayerPrefs.GetInt("kinhnghiemmax"));

            if (PlayerPrefs.GetInt("level") < 5)
            {
                PlayerPrefs.SetInt("kinhnghiemmax", PlayerPrefs.GetInt("kinhnghiemmax") + 10);
            }
            if (PlayerPrefs.GetInt("level") >= 5 && PlayerPrefs.GetInt("level") < 10)
            {
                PlayerPrefs.SetInt("kinhnghiemmax", PlayerPrefs.GetInt("kinhnghiemmax") + 35);
            }
            if (PlayerPrefs.GetInt("level") >= 10 && PlayerPrefs.GetInt("level") < 15)
            {
                PlayerPrefs.SetInt("kinhnghiemmax", PlayerPrefs.GetInt("kinhnghiemmax") + 80);
            }
            if (PlayerPrefs.GetInt("level") >= 15 && PlayerPrefs.GetInt("level") < 20)
            {
                PlayerPrefs.SetInt("kinhnghiemmax", PlayerPrefs.GetInt("kinhnghiemmax") + 100);
            }
            if (PlayerPrefs.GetInt("level") >= 20)
            {
                PlayerPrefs.SetInt("kinhnghiemmax", PlayerPrefs.GetInt("kinhnghiemmax") + 200);
            }
            PlayerPrefs.SetInt("level", PlayerPrefs.GetInt("level") + 1);
            txtLevel.text = PlayerPrefs.GetInt("level").ToString();
            hienDialogLenLevel();
        }
        txtExp.text = PlayerPrefs.GetInt("kinhnghiem").ToString() + "/" + PlayerPrefs.GetInt("kinhnghiemmax").ToString();
        imgExp.fillAmount = (float)PlayerPrefs.GetInt("kinhnghiem") / PlayerPrefs.GetInt("kinhnghiemmax");
    }
    /// <summary>
    /// Runs after the level number has already been raised. Level rewards are granted before the
    /// missions are regenerated, and the land-expansion limit and its level requirement each go up
    /// by one with every level.
    /// </summary>
    public void hienDialogLenLevel()
    {
        DialogMission.instance.Close();
        tangquakhilenlevel();
        DialogMission.instance.sinhNhiemvutrongGame();
        DialogLenLV.SetActive(true);
        DialogLenLV.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = PlayerPrefs.GetInt("level").ToString();
        PlayerPrefs.SetInt("mothemdatmax", PlayerPrefs.GetInt("mothemdatmax") + 1);
        PlayerPrefs.SetInt("levelmodat", PlayerPrefs.GetInt("levelmodat") + 1);
        TangCoin(5);
        TangUsd(200);
        btnSetting.instance.quaLevel();

        // Only levels below 32 rebuild the reward list, so mangLVNew needs an entry for every
        // level up to 31.
        if (PlayerPrefs.GetInt("level") < 32)
        {
            if (content.childCount > 1)
            {
                // The first two children of content are kept. Destroy takes effect at the end of
                // the frame, so childCount stays the same while this loop runs.
                for (int i = 2; i < content.childCount; i++)
                {
                    Destroy(content.GetChild(i).gameObject);
                }
            }
            for (int i = 0; i < mangLVNew[PlayerPrefs.GetInt("level")].items.Length; i++)
            {
                GameObject obj1 = Instantiate(obLevel, content);
                obj1.GetComponent<Image>().sprite = mangLVNew[PlayerPrefs.GetInt("level")].items[i].icon;

                // A count of 0 marks a newly unlocked item and shows the word "new" in the system
                // language, with English for any other language.
                if (mangLVNew[PlayerPrefs.GetInt("level")].items[i].soluong == 0)
                {
                    if (Application.systemLanguage == SystemLanguage.Vietnamese)
                    {
                        obj1.transform.GetChild(0).GetComponent<Text>().text = "Mới";
                    }
                    else if (Application.systemLanguage == SystemLanguage.Indonesian)
                    {
                        obj1.transform.GetChild(0).GetComponent<Text>().text = "Baru";
                    }
                    else
                    {
                        obj1.transform.GetChild(0).GetComponent<Text>().text = "New";
                    }
                }
                else
                {
                    obj1.transform.GetChild(0).GetComponent<Text>().text = mangLVNew[PlayerPrefs.GetInt("level")].items[i].soluong.ToString();
                }
            }
        }




    }
    /// <summary>
    /// Step 25 of the tutorial counter puts the hand back on the shop button when this dialog
    /// closes.
    /// </summary>
    public void dongDialogLenLv()
    {
        DialogLenLV.SetActive(false);
        if (PlayerPrefs.GetInt("huongdan") == 25)
        {
            SinhBanTayCanvas(GameObject.Find("btnShop").transform);
        }
        if (PlayerPrefs.GetInt("level") == 10)
        {
            // The five pier cargo slots are generated only once, when slot 0 has never been saved.
            // Reaching level 10 again or reopening the dialog keeps the existing slots.
            if (!PlayerPrefs.HasKey("loaihang0"))
            {
                for (int i = 0; i < 5; i++)
                {

                    // The integer Random.Range excludes its upper bound, so loai is 0 to 2 and the
                    // quantities are 10 to 19, 20 to 29 and 5 to 14.
                    int loai = UnityEngine.Random.Range(0, 3);
                    int idvp = 0, sl = 0;
                    switch (loai)
                    {
                        case 0:
                            idvp = UnityEngine.Random.Range(0, instance.ns.data.Length);
                            // Rerolls until the item's unlock level capmo is at most the current
                            // level. Each data set needs at least one unlocked entry, or the loop
                            // never ends.
                            while (instance.ns.data[idvp].capmo > PlayerPrefs.GetInt("level"))
                            {
                                idvp = UnityEngine.Random.Range(0, instance.ns.data.Length);
                            }
                            sl = UnityEngine.Random.Range(10, 20);
                            break;
                        case 1:
                            idvp = UnityEngine.Random.Range(0, instance.cln.data.Length);
                            while (instance.cln.data[idvp].capmo > PlayerPrefs.GetInt("level"))
                            {
                                idvp = UnityEngine.Random.Range(0, instance.cln.data.Length);
                            }
                            sl = UnityEngine.Random.Range(20, 30);
                            break;
                        case 2:
                            idvp = UnityEngine.Random.Range(0, instance.vn.data.Length);
                            while (instance.vn.data[idvp].capmo > PlayerPrefs.GetInt("level"))
                            {
                                idvp = UnityEngine.Random.Range(0, instance.vn.data.Length);
                            }
                            sl = UnityEngine.Random.Range(5, 15);
                            break;

                    }
                    Debug.Log(idvp);
                    PlayerPrefs.SetInt("loaihang" + i, loai);
                    PlayerPrefs.SetInt("idhang" + i, idvp);
                    PlayerPrefs.SetInt("slhang" + i, sl);
                }
            }
            StartCoroutine(delayLV10());


        }
    }
    /// <summary>
    /// The one-second wait outlasts the 0.8 s MoveCam tween, and ThongBaoCanvas spawns at the
    /// camera's position, so the notice appears where the camera stops.
    /// </summary>
    IEnumerator delayLV10()
    {
        GameObject.Find("BenTau").GetComponent<BenTau>().bat();
        MoveCam(GameObject.Find("ControlThuyen").transform.position);
        yield return new WaitForSeconds(1f);

        ThongBaoCanvas("Mở khóa bến tàu", "Unlocked Pier", "Buka kunci dermaga");
    }
    public void tangEnergy(int soluong)
    {
        PlayerPrefs.SetInt("energy", PlayerPrefs.GetInt("energy") + soluong);
        txtEnergy.text = PlayerPrefs.GetInt("energy").ToString();
    }
    /// <summary>
    /// Changes only the storage fill. There is no check against "succhuamax" and no HUD update.
    /// </summary>
    public void tangKho(int soluong)
    {
        PlayerPrefs.SetInt("succhua", PlayerPrefs.GetInt("succhua") + soluong);
    }
    /// <summary>
    /// Draws sizeX + 1 and sizeZ + 1 lines so that both outer edges of the grid are outlined. Each
    /// line end goes through NodeToLocalPos and then this transform.
    /// </summary>
    void OnDrawGizmos()
    {
        if (showGrid)
        {
            // Cho phép bạn thay đổi màu sắc hiển thị của lưới trong Scene View.
            Gizmos.color = gizmosColor;

            // Vẽ các đường hướng theo trục z, các nút có cùng giá trị trục x
            for (int i = 0; i <= sizeX; i++)
            {
                Vector3 yLineStart = NodeToLocalPos(i, 0);
                Vector3 yLineEnd = NodeToLocalPos(i, sizeZ);
                Gizmos.DrawLine(transform.TransformPoint(yLineStart), transform.TransformPoint(yLineEnd));
            }

            // Vẽ các đường hướng theo trục x, các nút có cùng giá trị trục z
            for (int i = 0; i <= sizeZ; i++)
            {
                Vector3 xLineStart = NodeToLocalPos(0, i);
                Vector3 xLineEnd = NodeToLocalPos(sizeX, i);
                Gizmos.DrawLine(transform.TransformPoint(xLineStart), transform.TransformPoint(xLineEnd));
            }
        }
    }
    float Y_CORRECT = Mathf.Cos(-30 * Mathf.Deg2Rad) * Mathf.Sqrt(2.0f);
    /// <summary>
    /// Isometric projection of a cell corner: x − z gives the horizontal offset and (x + z) ×
    /// W_H_RATE the vertical one, divided by 100 into world units. With cellSize 100 and W_H_RATE
    /// 0.5, node (2,1) gives x 200 and z 100, so the result is (1, 1.5).
    /// </summary>
    public Vector2 NodeToLocalPos(int nodeX, int nodeZ)
    {
        // tạo khoảng cách giữa các điểm nút
        float x = nodeX * cellSize;
        float y = 0f;
        float z = nodeZ * cellSize;



        float localX = x - z;
        float localY = (y * Y_CORRECT) + (x + z) * W_H_RATE;

        localX = localX / 100;
        localY = localY / 100;
        return new Vector2(localX, localY);
    }
    /// <summary>
    /// This is the inverse of NodeToLocalPos. Local (1, 0.5) with cellSize 100 and W_H_RATE 0.5
    /// gives x=100 and z=(50−50)/1=0, so the node is (1,0). The integer division by cellSize
    /// floors non-negative values to the node index.
    /// </summary>
    public Vector2 FindNodeInMaps(Vector3 target)
    {
        Vector3 localTarget = transform.InverseTransformPoint(target);
        float x = localTarget.x * 100;
        // Here x holds node x − node z, and localY × 100 equals (node x + node z) × W_H_RATE.
        // Subtracting x × W_H_RATE and halving leaves node z.
        int z = Mathf.RoundToInt(((localTarget.y * 100) - (x * W_H_RATE)) / (2 * W_H_RATE));

        // Adding z back to x − z recovers node x. Both divisions by cellSize are integer
        // divisions, so a negative value truncates toward zero. Positions off the grid give
        // indices outside myArray, and SetArray or RemoveArray then throw.
        int nodeX = Mathf.FloorToInt(Mathf.RoundToInt(x + z) / cellSize);
        int nodeZ = Mathf.FloorToInt(z / cellSize);
        return new Vector2(nodeX, nodeZ);
    }
    /// <summary>
    /// Same projection as NodeToLocalPos, shifted by half a cell to the cell centre. cellSize / 2
    /// is integer division, so an odd cellSize such as 25 shifts by 12. With cellSize 100 and
    /// W_H_RATE 0.5, node (0,0) maps to (0, 0.5).
    /// </summary>
    public Vector2 NodeToCenterLocalPos(float nodeX, float nodeZ)
    {
        // tạo khoảng cách giữa các điểm nút
        float x = nodeX * cellSize + cellSize / 2;
        float y = 0f;
        float z = nodeZ * cellSize + cellSize / 2;



        float localX = x - z;
        float localY = (y * Y_CORRECT) + (x + z) * W_H_RATE;

        localX = localX / 100;
        localY = localY / 100;
        return new Vector2(localX, localY);
    }
    /// <summary>
    /// Snaps a world position to the corner of the cell under it and fixes z at −4.
    /// </summary>
    public Vector3 posNew(Vector3 pos)
    {
        Vector2 index = FindNodeInMaps(pos);
        Vector2 localPos = NodeToLocalPos((int)index.x, (int)index.y);
        Vector2 worldPos = transform.TransformPoint(localPos);
        return new Vector3(worldPos.x, worldPos.y, -4);
    }
    /// <summary>
    /// Same snap as posNew, but returns only x and y.
    /// </summary>
    public Vector2 posStart(Vector3 pos)
    {
        Vector2 index = FindNodeInMaps(pos);
        Vector2 localPos = NodeToLocalPos((int)index.x, (int)index.y);
        Vector2 worldPos = transform.TransformPoint(localPos);
        return new Vector2(worldPos.x, worldPos.y);
    }
    /// <summary>
    /// Marks the single cell under pos as occupied, which keeps the visitor out of it.
    /// </summary>
    public void SetArray(Vector3 pos)
    {
        Vector2 index = FindNodeInMaps(pos);
        myArray[(int)index.x, (int)index.y] = 1;
    }
    public void RemoveArray(Vector3 pos)
    {
        Vector2 index = FindNodeInMaps(pos);
        myArray[(int)index.x, (int)index.y] = 0;
    }
    /// <summary>
    /// Sets a static flag on the touch camera class. UnlockCam does nothing while the tutorial key
    /// exists, so the camera stays locked until XongHuongDan deletes it.
    /// </summary>
    public void LockCam()
    {
        BitBenderGames.MobileTouchCamera.checkCamFollow = true;
    }
    public void UnlockCam()
    {
        if (!PlayerPrefs.HasKey("huongdan"))
        {
            BitBenderGames.MobileTouchCamera.checkCamFollow = false;
        }
    }

    /// <summary>
    /// The walking flags are cleared before the visitor is destroyed, so Update stops reading
    /// nhanvat in the same frame.
    /// </summary>
    public void BatLuoi()
    {
        Luoi.SetActive(true);
        if (sinhChar != null)
        {
            checkvitri = false;
            checkmove = false;
            Destroy(nhanvat);
            StopCoroutine(sinhChar);
        }
    }
    /// <summary>
    /// Each call starts another spawn cycle, and sinhChar keeps only the newest handle. Pairing
    /// each call with an earlier BatLuoi keeps a single cycle that BatLuoi can stop.
    /// </summary>
    public void TatLuoi()
    {
        Luoi.SetActive(false);
        sinhChar = StartCoroutine(sinhNhanVat());
    }
    /// <summary>
    /// The four IconFly methods differ only in the id written to RecieveCoin: 0 here, 1 for usd, 2
    /// for coin and 3 for energy.
    /// </summary>
    public void IconFlyExp(int soluong, Vector2 pos)
    {
        GameObject obj1 = Instantiate(iconFly, pos, Quaternion.identity);
        obj1.GetComponent<RecieveCoin>().id = 0;
        obj1.GetComponent<RecieveCoin>().numberCoin = soluong;
    }
    public void IconFlyUsd(int soluong, Vector2 pos)
    {
        GameObject obj1 = Instantiate(iconFly, pos, Quaternion.identity);
        obj1.GetComponent<RecieveCoin>().id = 1;
        obj1.GetComponent<RecieveCoin>().numberCoin = soluong;
    }
    public void IconFlyCoin(int soluong, Vector2 pos)
    {
        GameObject obj1 = Instantiate(iconFly, pos, Quaternion.identity);
        obj1.GetComponent<RecieveCoin>().id = 2;
        obj1.GetComponent<RecieveCoin>().numberCoin = soluong;
    }
    public void IconFlyEnergy(int soluong, Vector2 pos)
    {
        GameObject obj1 = Instantiate(iconFly, pos, Quaternion.identity);
        obj1.GetComponent<RecieveCoin>().id = 3;
        obj1.GetComponent<RecieveCoin>().numberCoin = soluong;
    }
    /// <summary>
    /// The spawned icon animation removes itself after 0.8 seconds; SinhAnimNongSan uses 0.4
    /// seconds.
    /// </summary>
    public void SinhAnimThuNho(Sprite icon, Vector2 pos)
    {
        GameObject obj1 = Instantiate(animThuNho, pos, Quaternion.identity);
        obj1.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = icon;
        Destroy(obj1, 0.8f);
    }
    public void SinhAnimNongSan(Sprite icon, Vector2 pos)
    {
        GameObject obj1 = Instantiate(animnongsan, pos, Quaternion.identity);
        obj1.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = icon;
        Destroy(obj1, 0.4f);
    }

    /// <summary>
    /// Spawns at the position of the object named "Main Camera" with sorting order 101, above
    /// ThongBao's 10. Any system language other than Vietnamese or Indonesian gets the English
    /// text, and the notice is removed after 1.1 seconds.
    /// </summary>
    public void ThongBaoCanvas(string vni, string eng, string indo)
    {
        Vector2 vitriCamera = GameObject.Find("Main Camera").transform.position;
        GameObject obj1 = Instantiate(thongBao, vitriCamera, Quaternion.identity);
        obj1.GetComponent<Canvas>().sortingOrder = 101;
        if (Application.systemLanguage == SystemLanguage.Vietnamese) { obj1.transform.GetChild(0).GetComponent<Text>().text = vni; }
        else if (Application.systemLanguage == SystemLanguage.Indonesian) { obj1.transform.GetChild(0).GetComponent<Text>().text = indo; }
        else { obj1.transform.GetChild(0).GetComponent<Text>().text = eng; }
        Destroy(obj1, 1.1f);
    }

    public void ThongBao(string vni, string eng, string indo, Vector2 pos)
    {
        GameObject obj1 = Instantiate(thongBao, pos, Quaternion.identity);
        obj1.GetComponent<Canvas>().sortingOrder = 10;
        if (Application.systemLanguage == SystemLanguage.Vietnamese) { obj1.transform.GetChild(0).GetComponent<Text>().text = vni; }
        else if (Application.systemLanguage == SystemLanguage.Indonesian) { obj1.transform.GetChild(0).GetComponent<Text>().text = indo; }
        else { obj1.transform.GetChild(0).GetComponent<Text>().text = eng; }
        Destroy(obj1, 1.1f);
    }
    /// <summary>
    /// The float Random.Range includes both ends, so the first wait is 5 to 7 seconds. The integer
    /// picks are 0 to 59 and are retried until the cell is free, so myArray needs at least 60 by 60
    /// cells and a free cell in that range.
    /// </summary>
    private IEnumerator sinhNhanVat()
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(5f, 7f));
        x = UnityEngine.Random.Range(0, 60);
        y = UnityEngine.Random.Range(0, 60);
        while (myArray[x, y] == 1)
        {
            x = UnityEngine.Random.Range(0, 60);
            y = UnityEngine.Random.Range(0, 60);
        }
        // The visitor is a random prefab placed at the cell centre, the same point Update walks
        // toward.
        nhanvat = Instantiate(mangNhanVat[UnityEngine.Random.Range(0, mangNhanVat.Length)], transform.TransformPoint(NodeToCenterLocalPos(x, y)), Quaternion.identity);
        checkvitri = true;
        checkmove = true;
        // After 10 seconds of walking the visitor is removed, and a new cycle is started and
        // stored in sinhChar, so BatLuoi always stops the current one.
        yield return new WaitForSeconds(10f);
        checkvitri = false;
        checkmove = false;
        Destroy(nhanvat);
        sinhChar = StartCoroutine(sinhNhanVat());
    }
    /// <summary>
    /// x and y are the visitor's current target cell; huong is the last random direction chosen in
    /// Update.
    /// </summary>
    private int x, y, huong;
    /// <summary>
    /// The tutorial hand and its effect. The Sinh methods destroy the previous ones first, so at
    /// most one of each exists.
    /// </summary>
    public GameObject obj, obj2;

    /// <summary>
    /// Every call adds one to the tutorial counter, so the step number counts the hands shown;
    /// dongDialogLenLv relies on step 25. The hand is parented to a canvas object, so it is scaled
    /// by 100.
    /// </summary>
    public void SinhBanTayCanvas(Transform parent)
    {
        if (obj != null) Destroy(obj);
        if (obj2 != null) Destroy(obj2);
        PlayerPrefs.SetInt("huongdan", PlayerPrefs.GetInt("huongdan") + 1);
        obj = Instantiate(BanTay, parent);
        obj2 = Instantiate(hieuung, parent);
        obj.transform.localScale = new Vector3(100, 100, 100);
        Debug.Log(PlayerPrefs.GetInt("huongdan"));
    }
    /// <summary>
    /// Also advances the step counter, but spawns only the hand, in world space, with no effect
    /// object.
    /// </summary>
    public void SinhBanTay(Vector3 pos)
    {
        if (obj != null) Destroy(obj);
        if (obj2 != null) Destroy(obj2);
        PlayerPrefs.SetInt("huongdan", PlayerPrefs.GetInt("huongdan") + 1);
        obj = Instantiate(BanTay, pos, Quaternion.identity);
        Debug.Log(PlayerPrefs.GetInt("huongdan"));
    }

    /// <summary>
    /// Does not advance the step counter and leaves any existing effect object in place.
    /// </summary>
    public void SinhBanTaykeo(Transform parent)
    {
        if (obj != null) Destroy(obj);
        obj = Instantiate(BanTaykeo, parent);
    }
    /// <summary>
    /// The tutorial key is removed only one second later, in delay. Until then, UnlockCam and
    /// btnHome still behave as if the tutorial were running.
    /// </summary>
    public void XongHuongDan()
    {
        if (obj2 != null) Destroy(obj2);
        if (obj != null) Destroy(obj);
        GameObject.Find("DialogShop").transform.GetChild(0).GetChild(6).GetChild(1).GetComponent<ScrollRect>().enabled = true;
        Destroy(obj);
        ThongBaoCanvas("Bạn đã hoàn thành hướng dẫn", "You have completed the tutorial", "Anda telah menyelesaikan tutorial");
        StartCoroutine(delay());
    }
    /// <summary>
    /// Deleting the key ends the tutorial, so Awake will no longer wipe the save. The daily gift
    /// dialog opens afterwards.
    /// </summary>
    IEnumerator delay()
    {
        yield return new WaitForSeconds(1f);
        PlayerPrefs.DeleteKey("huongdan");
        GameObject.Find("DialogDaiLyGift").GetComponent<DialogDailyGift>().Open();
    }
    /// <summary>
    /// checkvitri asks Update for a new neighbouring cell; checkmove moves the visitor toward the
    /// current target.
    /// </summary>
    private bool checkvitri, checkmove;
    private GameObject nhanvat;
    /// <summary>
    /// The visitor walks one cell at a time. checkvitri asks for a new random neighbour, and the
    /// move happens only if that cell is on the grid and free, otherwise it retries next frame.
    /// checkmove glides the visitor to the cell centre.
    /// </summary>
    void Update()
    {
        if (checkvitri)
        {
            // Direction 0 is +x, 1 is −x, 2 is +z and 3 is −z. Each shows one of the four facing
            // children at scale 0.003 and hides the rest; a negative x scale mirrors that child.
            huong = UnityEngine.Random.Range(0, 4);
            switch (huong)
            {
                case 0:
                    if (x + 1 < sizeX && myArray[x + 1, y] == 0)
                    {
                        x = x + 1;
                        checkvitri = false;
                        nhanvat.transform.GetChild(0).transform.localScale = new Vector3(0.003f, 0.003f, 0.003f);
                        nhanvat.transform.GetChild(1).transform.localScale = new Vector3(0, 0, 0);
                        nhanvat.transform.GetChild(2).transform.localScale = new Vector3(0, 0, 0);
                        nhanvat.transform.GetChild(3).transform.localScale = new Vector3(0, 0, 0);
                    };
                    break;
                case 1:
                    if (x > 0 && myArray[x - 1, y] == 0)
                    {
                        x = x - 1;
                        checkvitri = false;
                        nhanvat.transform.GetChild(0).transform.localScale = new Vector3(0, 0, 0);
                        nhanvat.transform.GetChild(1).transform.localScale = new Vector3(0.003f, 0.003f, 0.003f);
                        nhanvat.transform.GetChild(2).transform.localScale = new Vector3(0, 0, 0);
                        nhanvat.transform.GetChild(3).transform.localScale = new Vector3(0, 0, 0);
                    };
                    break;
                case 2:
                    if (y + 1 < sizeZ && myArray[x, y + 1] == 0)
                    {
                        y = y + 1;
                        checkvitri = false;
                        nhanvat.transform.GetChild(0).transform.localScale = new Vector3(0, 0, 0);
                        nhanvat.transform.GetChild(1).transform.localScale = new Vector3(0, 0, 0);
                        nhanvat.transform.GetChild(2).transform.localScale = new Vector3(0, 0, 0);
                        nhanvat.transform.GetChild(3).transform.localScale = new Vector3(-0.003f, 0.003f, 0.003f);
                    }
                    break;
                case 3:
                    if (y > 0 && myArray[x, y - 1] == 0)
                    {
                        y = y - 1;
                        checkvitri = false;
                        nhanvat.transform.GetChild(0).transform.localScale = new Vector3(0, 0, 0);
                        nhanvat.transform.GetChild(1).transform.localScale = new Vector3(0, 0, 0);
                        nhanvat.transform.GetChild(2).transform.localScale = new Vector3(-0.003f, 0.003f, 0.003f);
                        nhanvat.transform.GetChild(3).transform.localScale = new Vector3(0, 0, 0);
                    }
                    break;
            }
        }
        if (checkmove)
        {
            // MoveTowards lands exactly on the target once the remaining distance fits within one
            // step, so the exact zero test works. It fires on the frame after arrival and triggers
            // a new pick. The speed is 0.2 units per second.
            if (Vector3.Distance(nhanvat.transform.position, transform.TransformPoint(NodeToCenterLocalPos(x, y))) == 0) checkvitri = true;
            nhanvat.transform.position = Vector3.MoveTowards(nhanvat.transform.position, transform.TransformPoint(NodeToCenterLocalPos(x, y)), 0.2f * Time.deltaTime);
        }
    }
    /// <summary>
    /// Shifts the scroll content by 20 local units; btnPre shifts it back. Neither clamps the
    /// position.
    /// </summary>
    public void btnNext()
    {
        scrol.localPosition = new Vector3(scrol.localPosition.x + 20, scrol.localPosition.y, 0);
    }
    public void btnPre()
    {
        scrol.localPosition = new Vector3(scrol.localPosition.x - 20, scrol.localPosition.y, 0);
    }
    /// <summary>
    /// Uses the already raised level. Only the listed levels grant 10 units of a fixed factory
    /// product, and each grant also adds 10 to the storage fill through tangKho.
    /// </summary>
    public void tangquakhilenlevel()
    {
        switch (PlayerPrefs.GetInt("level"))
        {
            case 2:
                PlayerPrefs.SetInt("slsanphamnhamay12", PlayerPrefs.GetInt("slsanphamnhamay12") + 10);
                tangKho(10);
                break;
            case 3:
                PlayerPrefs.SetInt("slsanphamnhamay18", PlayerPrefs.GetInt("slsanphamnhamay18") + 10);
                tangKho(10);
                break;
            case 6:
                PlayerPrefs.SetInt("slsanphamnhamay13", PlayerPrefs.GetInt("slsanphamnhamay13") + 10);
                tangKho(10);
                break;
            case 8:
                PlayerPrefs.SetInt("slsanphamnhamay14", PlayerPrefs.GetInt("slsanphamnhamay14") + 10);
                tangKho(10);
                break;
            case 15:
                PlayerPrefs.SetInt("slsanphamnhamay15", PlayerPrefs.GetInt("slsanphamnhamay15") + 10);
                tangKho(10);
                break;
            case 17:
                PlayerPrefs.SetInt("slsanphamnhamay16", PlayerPrefs.GetInt("slsanphamnhamay16") + 10);
                tangKho(10);
                break;
            case 25:
                PlayerPrefs.SetInt("slsanphamnhamay17", PlayerPrefs.GetInt("slsanphamnhamay17") + 10);
                tangKho(10);
                break;

        }
    }
    /// <summary>
    /// DOTween glides the camera over 0.8 seconds to a point 1.2 units above pos, at z −10.
    /// </summary>
    public void MoveCam(Vector2 pos)
    {
        Camera.main.transform.DOMove(new Vector3(pos.x, pos.y + 1.2f, -10), 0.8f);
    }
    /// <summary>
    /// The effect object is removed two seconds after it spawns.
    /// </summary>
    public void buff(Vector3 target)
    {
        Destroy(Instantiate(Buff, target, Quaternion.identity), 2);
    }
    /// <summary>
    /// Scale zero hides the buttons while leaving them active, so their scripts keep running.
    /// </summary>
    public void tatButton()
    {
        for (int i = 0; i < mangButtonOff.Length; i++)
        {
            mangButtonOff[i].transform.localScale = Vector3.zero;
        }
    }
    public void batButton()
    {
        for (int i = 0; i < mangButtonOff.Length; i++)
        {
            mangButtonOff[i].transform.localScale = Vector3.one;
        }
    }
}
