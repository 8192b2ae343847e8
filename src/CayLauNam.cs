/*
 * Places a tree building on an isometric tile grid, runs its construction and growth countdowns,
 * and lets the player move, rotate, delete, fertilise and harvest it. Its state persists in
 * PlayerPrefs under key prefixes joined to gameObject.name: "x"/"y" hold the placed position, and
 * the presence of "x" is the test for a bought object; "quay" holds facing, "timevuon"/"timethoat"
 * hold remaining growth and the last tick's timestamp, and "level" and "dungphanbon" hold level
 * and fertiliser. Start either snaps a new object to the grid in construction state or restores a
 * saved one, marks its footprint cells occupied through Manager.SetArray, then LuuGame resumes
 * growth across the offline gap. Holding a press for one second enters move mode, which frees the
 * footprint cells; dragging re-snaps and re-checks overlap, and ButtonYes or ButtonNo occupies the
 * cells again. Children are addressed by index: 0 footprint tiles, 1 tree sprite, 2 harvest icon,
 * 3 scaffold, 4 and 5 shown when construction ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The OnMouse callbacks below depend on Unity delivering mouse events to this object, which
/// requires a collider on it.
/// </summary>
public class CayLauNam : MonoBehaviour
{

    [SerializeField] private Color gizmosColor;
    /// <summary>
    /// Footprint size in cells along the two grid axes; every footprint loop visits sizeX × sizeZ
    /// cells.
    /// </summary>
    [SerializeField] private int sizeX;
    [SerializeField] private int sizeZ;
    [SerializeField] private bool showGrid;
    /// <summary>
    /// Cell edge in the grid's own units; NodeToLocalPos scales results by 0.01 to reach local
    /// space.
    /// </summary>
    [SerializeField] private int cellSize;
    /// <summary>
    /// Vertical squash of the isometric projection, applied in NodeToLocalPos and divided out again
    /// in FindNodeInMaps.
    /// </summary>
    [SerializeField] private float W_H_RATE;

    private float Y_CORRECT = Mathf.Cos(-0.5235988f) * Mathf.Sqrt(2f);
    /// <summary>
    /// Handle of the pending one-second hold coroutine, so OnMouseUp can cancel it when the press
    /// is released early.
    /// </summary>
    Coroutine move;
    /// <summary>
    /// True while this object is being moved: drags snap it, taps are ignored, and Start skips
    /// registering its cells.
    /// </summary>
    public bool checkDiChuyen;
    /// <summary>
    /// Facing saved when a move begins, so ButtonNo can undo a rotation made during that move.
    /// </summary>
    int quayCu;
    public int idCay;
    /// <summary>
    /// Remaining growth seconds, counted down by cayLon; timegoc is the full duration from the data
    /// row of idCay, used for the progress fill and the half-way sprite.
    /// </summary>
    public int time;
    public int timegoc;
    /// <summary>
    /// Set when growth reaches zero; thuhoach returns at once while it is false.
    /// </summary>
    private bool checkThuHoach;
    /// <summary>
    /// While true, a tap shows the construction timer instead of the growth or harvest dialogs.
    /// </summary>
    public bool checkXayDung;
    /// <summary>
    /// Remaining construction seconds, counted down once per second by xay.
    /// </summary>
    public int timeXayDung;
    /// <summary>
    /// Row in Manager.instance.cln.data for the building's price, workers, construction time and
    /// mission reports; idCay picks the row for growth time, sprites and yield.
    /// </summary>
    public int idcongtrinh;

    [SerializeField] private GameObject phaoHoa;

    /// <summary>
    /// Latest growth coroutine; cayLon restarts itself each tick and stores the new handle here, so
    /// nangCap can stop the chain that is running.
    /// </summary>
    private Coroutine trong;
    private Vector3 posOld;
    private Vector3 posNew;
    /// <summary>
    /// posOld, posNew and downTime let OnMouseUp tell a quick tap from a drag or a long press.
    /// </summary>
    private float downTime;


    void Start()
    {
        // Facing 2 means mirrored, applied by flipping the x scale; any other value keeps the
        // prefab's facing.
        if (PlayerPrefs.GetInt("quay" + this.gameObject.name) == 2)
        {
            this.transform.localScale = new Vector3(this.transform.localScale.x * -1, this.transform.localScale.y, this.transform.localScale.z);
        }

        // No saved "x" means the object was just spawned and not yet bought, so it starts under
        // construction and is snapped to the grid at its spawn point.
        if (!PlayerPrefs.HasKey("x" + gameObject.name))
        {
            checkXayDung = true;
            this.transform.position = Manager.instance.posNew(this.transform.position);
        }
        else
        {
            this.transform.position = Manager.instance.posStart(this.transform.position);
            SetOder();
            SetOderBuild();

        }
        // The construction time is reloaded in full from the data table on every Start; it is not
        // saved in PlayerPrefs.
        timeXayDung = Manager.instance.cln.data[idcongtrinh].timexay;

        // Registers the footprint: each cell's corner point, from NodeToLocalPos, is taken to
        // world space and marked occupied. A 2 × 2 footprint makes four SetArray calls.
        if (!checkDiChuyen)
        {
            for (var positionX = 0; positionX < sizeX; positionX++)
            {
                for (var positionZ = 0; positionZ < sizeZ; positionZ++)
                {
                    Vector2 pos = transform.TransformPoint(NodeToLocalPos(positionX, positionZ));
                    Manager.instance.SetArray(pos);
                }
            }
        }
        // Resumes growth only after the footprint and position are settled.
        LuuGame();
    }

    /// <summary>
    /// Restores growth after a reload. A saved "timevuon" is compared with the seconds passed since
    /// the last saved tick: either the tree is ripe, or the countdown restarts from what is left.
    /// </summary>
    public void LuuGame()
    {
        if (PlayerPrefs.HasKey("timevuon" + this.gameObject.name))
        {
            timegoc = Manager.instance.cln.data[idCay].time;
            // Seconds since 1 January 2000 (days × 86400 + h×3600 + m×60 + s). The same formula
            // is saved each tick in cayLon, so elapsed offline time is the difference between the
            // two, also across New Year.
            int timehientai = (DateTime.Now - new DateTime(2000, 1, 1)).Days * 24 * 60 * 60 + DateTime.Now.Hour * 60 * 60 + DateTime.Now.Minute * 60 + DateTime.Now.Second;
            int timethoat = PlayerPrefs.GetInt("timethoat" + this.gameObject.name);

            // Seconds spent away. With timevuon 300: 400 seconds away gives a ripe tree; 100
            // seconds away resumes with time = 200.
            int hieu = timehientai - timethoat;
            // Shows the fertiliser marker again, since the flag outlives the scene but the child's
            // active state does not.
            if (PlayerPrefs.GetInt("dungphanbon" + this.gameObject.name) == 1)
            {
                this.transform.GetChild(2).gameObject.SetActive(true);
            }
            if (hieu >= PlayerPrefs.GetInt("timevuon" + this.gameObject.name))
            {
                time = 0;
                checkThuHoach = true;
                this.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = Manager.instance.cln.data[idCay].gd3;

                this.transform.GetChild(2).gameObject.SetActive(true);
            }
            else
            {
                this.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = Manager.instance.cln.data[idCay].gd1;
                time = PlayerPrefs.GetInt("timevuon" + this.gameObject.name) - hieu;
                trong = StartCoroutine(cayLon());
            }

        }
        // A tree placed and saved before its finishing tap has no timer yet: its growth starts now.
        else if (PlayerPrefs.HasKey("x" + this.gameObject.name))
        {
            trongcay();
        }
    }

    /// <summary>
    /// Records where and when the press began for the tap test in OnMouseUp.
    /// </summary>
    private void OnMouseDown()
    {
        posOld = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        downTime = Time.time;
        if (!checkDiChuyen)
        {
            // BeginMove sets the shared "move" key to 2, so while any object is being moved,
            // presses on others start no hold timer and no tap action.
            if (PlayerPrefs.GetInt("move") == 1 )           {
                move = StartCoroutine(diChuyen());

            }
        }
        else
        {
            // In move mode the camera is locked so dragging moves the object, not the view.
            Manager.instance.LockCam();
        }

    }

    private void OnMouseDrag()
    {
        if (checkDiChuyen)
        {
            Vector3 oldPos = this.transform.position;
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // The pointer's world position is snapped to the grid by Manager.posNew.
            Vector3 newPos = Manager.instance.posNew(mousePos);
            this.transform.position = newPos;
            // Overlap is checked only when the snapped cell changes, not on every drag frame.
            if (newPos != oldPos)
            {
                checkTrung();
            }
            
        }
    }

    private void OnMouseUp()
    {
        // Stopping the hold timer here means a release within one second never enters move mode.
        if ((!checkDiChuyen))
        {
            if ((move != null))
            {
                StopCoroutine(move);
            }
        }
        Manager.instance.UnlockCam();
        posNew = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // A tap needs no UI under the pointer, less than 0.2 world units of travel, less than 0.2
        // seconds of hold and no move in progress. A press held 0.3 seconds counts as no tap.
        if (!EventSystem.current.IsPointerOverGameObject(0) && Vector3.Distance(posOld, posNew) < 0.2f && Time.time - downTime < 0.2f && !checkDiChuyen)
        {
            if(PlayerPrefs.GetInt("move") == 1)
            {
                Manager.instance.MoveCam(this.transform.position);
                if (checkXayDung)
                {
                    if (timeXayDung > 0)
                    {
                        DialogTimeXay.instance.show(this.gameObject.name, this.transform.GetChild(1).position);
                        // Minutes and seconds without zero padding: 125 seconds shows as "2:5".
                        DialogTimeXay.instance.txtTime.text = (timeXayDung / 60).ToString() + ":" + timeXayDung % 60;
                        // Fraction of construction done: with timexay 300 and 120 left, (300 −
                        // 120) / 300 = 0.6.
                        DialogTimeXay.instance.imgFill.fillAmount = (float)(Manager.instance.cln.data[idcongtrinh].timexay - timeXayDung) / Manager.instance.cln.data[idcongtrinh].timexay;
                    }
                    else
                    {
                        // Once the countdown has reached zero, this tap finishes construction,
                        // plays the completion effect and starts the first growth.
                        checkXayDung = false;
                        StartCoroutine(HoanThanhXay());
                        trongcay();
                    }
                }
                else
                {
                    this.transform.GetChild(1).GetComponent<Animator>().Play("ClickOb", -1, 0);
                    DialogUpgrade.instance.Chon(this.gameObject.name, DialogUpgrade.Loaitang.tangsanluong, idcongtrinh, DialogUpgrade.Loai.vuonanqua);
                    DialogInfo.instance.SelectOB(this.gameObject.name, DialogInfo.Loai.caylaunam, idcongtrinh);
                    if (checkThuHoach)
                    {
                        thuhoach();
                    }
                    else
                    {
                        DialogTrongCayLauNam.instance.Open(this.gameObject.name, idCay);
                        // "timecaylaunam" names the object whose dialog is open; the dialog is
                        // filled now so it need not wait for the next tick.
                        if (PlayerPrefs.GetString("timecaylaunam") == this.gameObject.name)
                        {
                            DialogTrongCayLauNam.instance.txtTime.text = (time / 60).ToString() + " : " + time % 60;
                            DialogTrongCayLauNam.instance.imgFill.fillAmount = (float)(timegoc - time) / timegoc;
                            // Skip price is whole minutes left plus 2: 150 seconds left costs 4.
                            DialogTrongCayLauNam.instance.txtCoin.text = ((time / 60) + 2).ToString();
                            DialogTrongCayLauNam.instance.vang = ((time / 60) + 2);
                        }
                    }
                }
            }
            
        }
    }

    private void OnMouseUpAsButton()
    {
        EventSystem.current.IsPointerOverGameObject(0);
    }

    /// <summary>
    /// Upgrades the building: raises "level" by 1 and "levelupgrade" by 5, restarts construction
    /// from the full time and halts the current growth countdown.
    /// </summary>
    public void nangCap()
    {
        timeXayDung = Manager.instance.cln.data[idcongtrinh].timexay;

        DialogTrongCayLauNam.instance.Close();
        checkXayDung = true;
        PlayerPrefs.SetInt("level" + gameObject.name, PlayerPrefs.GetInt("level" + gameObject.name) + 1);
        PlayerPrefs.SetInt("levelupgrade" + gameObject.name, PlayerPrefs.GetInt("levelupgrade" + gameObject.name) + 5);
        xayDung();
        // HoanThanhXay lifts child 5 upward as it animates, so it is put back at its local origin
        // before the next construction.
        transform.GetChild(5).localPosition = Vector3.zero;
        DialogMission.instance.checknvnangcap(idcongtrinh, "cayanqua");
        if (trong != null)
        {
            StopCoroutine(trong);
            
        }
        // Hides the harvest icon while the building is being rebuilt.
        this.transform.GetChild(2).gameObject.SetActive(false);

        SetOderBuild();
    }

    /// <summary>
    /// Spends one fertiliser from the "slsanphamnhamay18" stock: marks the tree so harvest yields 2
    /// more, and cuts the remaining growth by 20 seconds.
    /// </summary>
    public void DungPhanBon()
    {
        if (PlayerPrefs.GetInt("slsanphamnhamay18") >= 1)
        {
            this.transform.GetChild(2).gameObject.SetActive(true);
            Manager.instance.SinhAnimThuNho(Manager.instance.cln.data[idCay].iconSilo, this.transform.GetChild(1).position);
            PlayerPrefs.SetInt("dungphanbon" + this.gameObject.name, 1);
            PlayerPrefs.SetInt("slsanphamnhamay18", PlayerPrefs.GetInt("slsanphamnhamay18") - 1);
            // Storage use falls by one to match the package taken out of stock.
            Manager.instance.tangKho(-1);
            if (time > 20)
            {
                time = time - 20;
            }
            else
            {
                // With 15 seconds left, time becomes 0; the next cayLon tick takes it to −1, which
                // counts as ripe.
                time = 0;
            }
            DialogDonHang.instance.CheckDonHang();
        }
        else
        {
            Manager.instance.ThongBaoCanvas("Không đủ gói phân bón!", "Not enough fertilizer package!", "Paket pupuk tidak cukup");
        }
        DialogTrongCayLauNam.instance.Close();

    }

    /// <summary>
    /// Starts a fresh growth cycle at the full duration from the data row of idCay.
    /// </summary>
    public void trongcay()
    {
        timegoc = Manager.instance.cln.data[idCay].time;
        time = timegoc;
        trong = StartCoroutine(cayLon());
    }

    public void xaynhanh()
    {
        // The running xay coroutine decrements this to −1 on its next tick and shows the
        // completion children; a tap then finishes the building.
        timeXayDung = 0;
        Manager.instance.buff(this.transform.position);
    }

    /// <summary>
    /// Harvests a ripe tree. The yield is sanluong + slLaKho + 2 × (level − 1), plus 2 when
    /// fertilised. With sanluong 3, slLaKho 1 and level 2 that is 3 + 1 + 1 + 1 = 6, or 8 with
    /// fertiliser.
    /// </summary>
    public void thuhoach()
    {
        // The harvest icon (child 2) also shows on a fertilised tree that is not ripe yet.
        if (!checkThuHoach)
        {
            return;
        }
        int slsp;
        if (PlayerPrefs.GetInt("dungphanbon" + this.gameObject.name) == 0)
        {
            slsp = Manager.instance.cln.data[idCay].sanluong + PlayerPrefs.GetInt("level" + this.gameObject.name) - 1 + Manager.instance.cln.data[idCay].slLaKho + PlayerPrefs.GetInt("level" + this.gameObject.name) - 1;
        }
        else
        {
            slsp = Manager.instance.cln.data[idCay].sanluong + PlayerPrefs.GetInt("level" + this.gameObject.name) - 1 + 2 + Manager.instance.cln.data[idCay].slLaKho + PlayerPrefs.GetInt("level" + this.gameObject.name) - 1;
        }
        // "succhua" is current storage use and "succhuamax" its limit.
        int total = PlayerPrefs.GetInt("succhua") + slsp;

        // If storage would overflow, nothing is collected and the ripe fruit waits for space.
        if (total > PlayerPrefs.GetInt("succhuamax"))
        {
            Manager.instance.ThongBao("Không đủ chỗ trống trong kho!", "Not enough space in depot!", "Tidak cukup ruang di depo!", this.transform.position);
        }
        else
        {
            Manager.instance.tangKho(slsp);
            if (PlayerPrefs.GetInt("dungphanbon" + this.gameObject.name) == 0)
            {
                // The fruit part of the yield, sanluong + level − 1 (+2 if fertilised), is tallied
                // per tree type under "slqua" + idCay.
                PlayerPrefs.SetInt("slqua" + idCay, PlayerPrefs.GetInt("slqua" + idCay) + Manager.instance.cln.data[idCay].sanluong + (PlayerPrefs.GetInt("level" + this.gameObject.name)-1));
                DialogMission.instance.checknvThuHoach(idcongtrinh, "spcayanqua", Manager.instance.cln.data[idCay].sanluong + PlayerPrefs.GetInt("level" + this.gameObject.name) - 1);

            }
            else
            {
                PlayerPrefs.SetInt("slqua" + idCay, PlayerPrefs.GetInt("slqua" + idCay) + Manager.instance.cln.data[idCay].sanluong + (PlayerPrefs.GetInt("level" + this.gameObject.name) - 1) + 2);
                DialogMission.instance.checknvThuHoach(idcongtrinh, "spcayanqua", Manager.instance.cln.data[idCay].sanluong + PlayerPrefs.GetInt("level" + this.gameObject.name) - 1 + 2);

            }

            // The slLaKho part, slLaKho + level − 1, goes to the "slsanphamnhamay26" stock.
            PlayerPrefs.SetInt("slsanphamnhamay26", PlayerPrefs.GetInt("slsanphamnhamay26") + Manager.instance.cln.data[idCay].slLaKho + PlayerPrefs.GetInt("level" + this.gameObject.name)- 1);


            Destroy(Instantiate(Manager.instance.cln.data[idCay].HieuungThuHoach, this.transform.GetChild(1).position, Quaternion.identity), 3);
            Manager.instance.IconFlyExp(Manager.instance.cln.data[idCay].exp, this.transform.GetChild(1).position);
            this.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = Manager.instance.cln.data[idCay].gd1;
            this.transform.GetChild(2).gameObject.SetActive(false);
            checkThuHoach = false;
            // Clearing the saved timer and timestamp stops a reload from treating the harvested
            // tree as ripe; the replant below writes them again after its first tick.
            PlayerPrefs.DeleteKey("timevuon" + this.gameObject.name);
            PlayerPrefs.DeleteKey("timethoat" + this.gameObject.name);
            DialogDonHang.instance.CheckDonHang();
            btnSetting.instance.thuHoach();
            PlayerPrefs.SetInt("dungphanbon" + this.gameObject.name, 0);

            // A new growth cycle begins at once after every successful harvest.
            trongcay();
        }
    }

    public void Skip()
    {
        // The next cayLon tick decrements this to −1, which takes the ripe branch.
        time = 0;
        Manager.instance.buff(this.transform.position);
    }

    /// <summary>
    /// One growth tick. It waits a second, decrements, and saves the remaining time and a timestamp
    /// on the same epoch as LuuGame, so the offline gap can be measured after a reload. It then
    /// restarts itself until time reaches zero.
    /// </summary>
    IEnumerator cayLon()
    {
        yield return new WaitForSeconds(1);
        time--;

        PlayerPrefs.SetInt("timevuon" + this.gameObject.name, time);
        PlayerPrefs.SetInt("timethoat" + this.gameObject.name, (DateTime.Now - new DateTime(2000, 1, 1)).Days * 24 * 60 * 60 + DateTime.Now.Hour * 60 * 60 + DateTime.Now.Minute * 60 + DateTime.Now.Second);

        if (PlayerPrefs.GetString("timecaylaunam") == this.gameObject.name)
        {
            DialogTrongCayLauNam.instance.txtTime.text = (time / 60).ToString() + " : " + time % 60;
            DialogTrongCayLauNam.instance.imgFill.fillAmount = (float)(timegoc - time) / timegoc;

            DialogTrongCayLauNam.instance.txtCoin.text = ((time / 60) + 2).ToString();
            DialogTrongCayLauNam.instance.vang = ((time / 60) + 2);
        }

        // The middle sprite appears from the half-way point: with timegoc 120, from 60 seconds
        // left down to 1.
        if (time <= (timegoc / 2) && time > 0)
        {
            this.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = Manager.instance.cln.data[idCay].gd2;
        }

        if (time > 0)
        {
            trong = StartCoroutine(cayLon());
        }
        else
        {
            checkThuHoach = true;
            this.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = Manager.instance.cln.data[idCay].gd3;
            if (PlayerPrefs.GetString("timecaylaunam") == this.gameObject.name)
            {
                DialogTrongCayLauNam.instance.Close();
            }

        }
    }


    /// <summary>
    /// Runs only if the press is held for one second. The footprint cells are freed at the current
    /// position so that checkTrung does not count the object's own cells as an overlap.
    /// </summary>
    IEnumerator diChuyen()
    {
        yield return new WaitForSeconds(1);
        BeginMove();
        for (var positionX = 0; positionX < sizeX; positionX++)
        {
            for (var positionZ = 0; positionZ < sizeZ; positionZ++)
            {
                Vector2 pos = transform.TransformPoint(NodeToLocalPos(positionX, positionZ));
                Manager.instance.RemoveArray(pos);
            }
        }
    }

    /// <summary>
    /// Enters move mode: the shared "move" key is set to 2, the start position is kept in
    /// DialogMove for cancel, and the dialog's buttons are wired to this object.
    /// </summary>
    public void BeginMove()
    {

        PlayerPrefs.SetInt("move", 2);
        DialogMove.instance.Open();
        DialogMove.instance.posOld = this.transform.position;
        quayCu = PlayerPrefs.GetInt("quay" + this.gameObject.name);
        DialogMove.instance.btnYes.onClick.AddListener(ButtonYes);
        DialogMove.instance.btnNo.onClick.AddListener(ButtonNo);
        DialogMove.instance.btnDelete.interactable = true;
        DialogMove.instance.btnDelete.onClick.AddListener(ButtonDelete);
        DialogMove.instance.btnRotate.onClick.AddListener(ButtonRotate);
        // Child 0 holds the footprint tiles that ChuyenMauDo and maubt tint.
        this.transform.GetChild(0).gameObject.SetActive(true);
        checkDiChuyen = true;
        Manager.instance.LockCam();
        Manager.instance.BatLuoi();
        // The sprite moves to the "canvas" sorting layer so it draws above other objects while
        // being dragged; SetOder returns it to "Default".
        this.transform.GetChild(1).GetComponent<SpriteRenderer>().sortingLayerName = "canvas";
        this.transform.GetChild(1).GetComponent<SpriteRenderer>().sortingOrder = 1;
    }

    /// <summary>
    /// Confirms the move: snaps z to 0, occupies the cells at the new position and saves x and y.
    /// </summary>
    public void ButtonYes()
    {
        DialogMove.instance.Close();
        Manager.instance.TatLuoi();
        this.transform.GetChild(0).gameObject.SetActive(false);
        this.transform.position = new Vector3(transform.position.x, this.transform.position.y, 0);
        checkDiChuyen = false;
        for (int positionX = 0; positionX < sizeX; positionX++)
        {
            for (int positionZ = 0; positionZ < sizeZ; positionZ++)
            {
                Vector2 pos = transform.TransformPoint(NodeToLocalPos(positionX, positionZ));
                Manager.instance.SetArray(pos);
            }
        }

        // A first confirmation counts as a purchase. It charges USD or coin depending on checkUsd,
        // takes workers, and sets level 1 and, unless turned while placing, unrotated. Later moves
        // skip this because the "x" key exists.
        if (!PlayerPrefs.HasKey("x" + gameObject.name))
        {
            PlayerPrefs.SetInt("slcaylaunam" + idcongtrinh, PlayerPrefs.GetInt("slcaylaunam" + idcongtrinh) + 1);

            PlayerPrefs.SetInt("level" + this.gameObject.name, 1);
            PlayerPrefs.SetInt("levelupgrade" + this.gameObject.name, 1);
            if (usd)
            {
                Manager.instance.TangUsd(-Manager.instance.cln.data[idcongtrinh].giamuavuonusd);
            }
            else
            {
                Manager.instance.TangCoin(-Manager.instance.cln.data[idcongtrinh].giamuavuoncoin);
            }
            Manager.instance.tangCongNhan(-Manager.instance.cln.data[idcongtrinh].congnhan);
            DialogMission.instance.checknvXaydung(idcongtrinh, "cayanqua");
            if (!PlayerPrefs.HasKey("quay" + this.gameObject.name))
            {
                // Keeps a rotation made while placing; otherwise the facing is saved as unrotated.
                PlayerPrefs.SetInt("quay" + this.gameObject.name, 1);
            }
            PlayerPrefs.SetInt("dungphanbon" + this.gameObject.name, 0);
            Manager.instance.IconFlyExp(5, this.transform.GetChild(1).position);

            if (checkXayDung)
            {
                xayDung();

            }
        }

        // Writing "x" here is what makes later Starts, moves and deletes treat this object as
        // bought.
        PlayerPrefs.SetFloat("x" + gameObject.name, this.transform.position.x);
        PlayerPrefs.SetFloat("y" + gameObject.name, this.transform.position.y);
        SetOder();
        SetOderBuild();
    }
    bool usd;
    /// <summary>
    /// Selects the currency that ButtonYes charges on the first placement.
    /// </summary>
    public void checkUsd(bool check)
    {
        usd = check;
    }
    /// <summary>
    /// Cancels a move. A bought object goes back to its start position and occupies its cells
    /// again; an unbought one is destroyed.
    /// </summary>
    public void ButtonNo()
    {
        if (PlayerPrefs.HasKey("x" + gameObject.name))
        {

            // Cancel reverts a rotation made during this move, on screen and in the saved facing.
            // The original cells are then marked occupied once more.
            if (PlayerPrefs.GetInt("quay" + this.gameObject.name) != quayCu)
            {
                this.transform.localScale = new Vector3(this.transform.localScale.x * -1, this.transform.localScale.y, this.transform.localScale.z);
                PlayerPrefs.SetInt("quay" + this.gameObject.name, quayCu);
            }
            DialogMove.instance.Close();
            Manager.instance.TatLuoi();
            this.transform.position = DialogMove.instance.posOld;
            this.transform.GetChild(0).gameObject.SetActive(false);
            checkDiChuyen = false;

            for (int positionX = 0; positionX < sizeX; positionX++)
            {
                for (int positionZ = 0; positionZ < sizeZ; positionZ++)
                {
                    Vector2 pos = transform.TransformPoint(NodeToLocalPos(positionX, positionZ));
                    Manager.instance.SetArray(pos);
                }
            }
            SetOder();

        }
        else
        {
            DialogMove.instance.Close();
            Manager.instance.TatLuoi();
            Destroy(this.gameObject);
        }

    }
    /// <summary>
    /// A bought object asks for confirmation through DialogPhaHuy, and only while no "huongdan" key
    /// exists; an unbought one is simply discarded.
    /// </summary>
    public void ButtonDelete()
    {
        if (PlayerPrefs.HasKey("x" + gameObject.name))
        {
            if (!PlayerPrefs.HasKey("huongdan"))
            {
                DialogPhaHuy.instance.HienThongTin(DialogPhaHuy.Loai.caylaunam, idcongtrinh, this.gameObject.name);
            }
        }
        else
        {
            DialogMove.instance.Close();
            Manager.instance.TatLuoi();
            Destroy(this.gameObject);
        }
    }
    /// <summary>
    /// Confirmed demolition: removes the saved position, credits the USD price less 10, closes the
    /// move UI and destroys the object.
    /// </summary>
    public void DestroyOb()
    {
        PlayerPrefs.DeleteKey("x" + this.gameObject.name);
        DialogPhaHuy.instance.Close();
        Manager.instance.TangUsd(Manager.instance.cln.data[idcongtrinh].giamuavuonusd-10);
        DialogMove.instance.Close();
        Manager.instance.TatLuoi();
        Destroy(this.gameObject);
    }
    public void ButtonRotate()
    {
        // Toggles between 2 and 1; a missing key reads as 0 and so becomes 2.
        if (PlayerPrefs.GetInt("quay" + this.gameObject.name) != 2)
        {
            PlayerPrefs.SetInt("quay" + this.gameObject.name, 2);
        }
        else
        {
            PlayerPrefs.SetInt("quay" + this.gameObject.name, 1);
        }
        this.transform.localScale = new Vector3(this.transform.localScale.x * -1, this.transform.localScale.y, this.transform.localScale.z);
        // A mirrored footprint can cover different cells, so overlap is checked again.
        checkTrung();

    }



    #region Map
    /// <summary>
    /// Editor-only grid preview: sizeX + 1 lines along one axis and sizeZ + 1 along the other
    /// outline every cell.
    /// </summary>
    void OnDrawGizmos()
    {
        if (showGrid)
        {
            Gizmos.color = gizmosColor;
            for (int x = 0; x <= sizeX; x++)
            {
                Vector3 start = NodeToLocalPos(x, 0);
                Vector3 end = NodeToLocalPos(x, sizeZ);
                Gizmos.DrawLine(transform.TransformPoint(start), transform.TransformPoint(end));
            }

            for (int z = 0; z <= sizeZ; z++)
            {
                Vector3 start = NodeToLocalPos(0, z);
                Vector3 end = NodeToLocalPos(sizeX, z);
                Gizmos.DrawLine(transform.TransformPoint(start), transform.TransformPoint(end));
            }
        }
    }

    /// <summary>
    /// Isometric projection of a cell corner: localX = x − z and localY = (x + z) × W_H_RATE,
    /// scaled by 0.01. With cellSize 100 and W_H_RATE 0.5, node (1,0) gives (1, 0.5), (0,1) gives
    /// (−1, 0.5) and (1,1) gives (0, 1).
    /// </summary>
    public Vector2 NodeToLocalPos(int nodeX, int nodeZ)
    {
        float x = nodeX * cellSize;
        float y = 0;
        float z = nodeZ * cellSize;

        float localX = x - z;
        float localY = y * Y_CORRECT + (x + z) * W_H_RATE;
        return new Vector2(localX * 0.01f, localY * 0.01f);
    }


    /// <summary>
    /// Inverse of NodeToLocalPos: z is recovered from (localY × 100 − x × W_H_RATE) / (2 ×
    /// W_H_RATE) and x + z from it. With cellSize 100 and W_H_RATE 0.5, local (0, 1) gives z = 100
    /// and x + z = 100, so node (1,1).
    /// </summary>
    public Vector2 FindNodeInMaps(Vector3 target)
    {
        Vector3 localTarget = transform.InverseTransformPoint(target);
        float x = (localTarget.x) * 100;
        int z = Mathf.RoundToInt(((((localTarget.y * 100) - (x * W_H_RATE))) / (2 * W_H_RATE)));

        int nodeX = Mathf.FloorToInt(Mathf.RoundToInt(x + z) / cellSize);
        int nodeZ = Mathf.FloorToInt(z / cellSize);

        return new Vector2(nodeX, nodeZ);
    }

    /// <summary>
    /// Like NodeToLocalPos but offset by half a cell; cellSize / 2 is integer division, so 100
    /// gives 50 and 101 also gives 50. checkTrung uses these points so each one falls inside its
    /// cell, not on a shared edge.
    /// </summary>
    public Vector2 NodeToCenterLocalPos(float nodeX, float nodeZ)
    {
        float x = nodeX * cellSize + cellSize / 2;
        float y = 0;
        float z = nodeZ * cellSize + cellSize / 2;

        float localX = x - z;
        float localY = y * Y_CORRECT + (x + z) * W_H_RATE;

        return new Vector2(localX * 0.01f, localY * 0.01f);

    }
    #endregion



    /// <summary>
    /// Marks the placement as blocked: the confirm button is disabled and every footprint tile is
    /// tinted red.
    /// </summary>
    public void ChuyenMauDo()
    {
        DialogMove.instance.btnYes.interactable = false;
        for (int i = 0; i < this.transform.GetChild(0).childCount; i++)
        {
            this.transform.GetChild(0).GetChild(i).GetComponent<SpriteRenderer>().color = new Color32(203, 0, 0, 255);
        }
    }

    /// <summary>
    /// Clears the blocked state, enabling confirm and resetting the tiles to white.
    /// </summary>
    public void maubt()
    {
        DialogMove.instance.btnYes.interactable = true;
        for (int i = 0; i < this.transform.GetChild(0).childCount; i++)
        {
            this.transform.GetChild(0).GetChild(i).GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 255);
        }
    }

    /// <summary>
    /// Counts footprint cells whose centre maps to a cell set to 1 in Manager.myArray. Any hit
    /// tints the tiles red and blocks confirmation; only a count of zero restores them.
    /// </summary>
    public void checkTrung()
    {
        int count = 0;
        for (int positionX = 0; positionX < sizeX; positionX++)
        {
            for (int positionZ = 0; positionZ < sizeZ; positionZ++)
            {

                Vector2 pos = transform.TransformPoint(NodeToCenterLocalPos(positionX, positionZ));
                Vector2 node = Manager.instance.FindNodeInMaps(pos);
                if (Manager.instance.myArray[(int)node.x, (int)node.y] == 1)
                {
                    count++;
                    ChuyenMauDo();
                }
            }
        }
        if (count == 0)
        {
            maubt();
        }

    }

    //xay dựng

    public void xayDung()
    {
        // Swaps the tree sprite for the scaffold, child 3, and starts the one-second construction
        // countdown.
        this.transform.GetChild(1).gameObject.SetActive(false);
        this.transform.GetChild(3).gameObject.SetActive(true);
        StartCoroutine(xay());
        btnSetting.instance.xaynha();
    }

    /// <summary>
    /// One construction tick that restarts itself; "hientimexay" names the object whose timer
    /// dialog is open. At zero the scaffold gives way to children 4 and 5, which stay until a tap
    /// runs HoanThanhXay.
    /// </summary>
    IEnumerator xay()
    {
        yield return new WaitForSeconds(1);
        timeXayDung--;
        if (PlayerPrefs.GetString("hientimexay") == this.gameObject.name)
        {
            DialogTimeXay.instance.txtTime.text = (timeXayDung / 60).ToString() + ":" + timeXayDung % 60;
            DialogTimeXay.instance.imgFill.fillAmount = (float)(Manager.instance.cln.data[idcongtrinh].timexay - timeXayDung) / Manager.instance.cln.data[idcongtrinh].timexay;
        }
        if (timeXayDung > 0)
        {
            StartCoroutine(xay());
        }
        else
        {
            this.transform.GetChild(3).gameObject.SetActive(false);
            this.transform.GetChild(4).gameObject.SetActive(true);
            this.transform.GetChild(5).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Completion effect: fireworks spawn one unit above child 5, the tree sprite returns, and
    /// child 5 rises by 0.01 per step for about two seconds before it is hidden.
    /// </summary>
    IEnumerator HoanThanhXay()
    {
        btnSetting.instance.nhamoi();
        Instantiate(phaoHoa, new Vector3(this.transform.GetChild(5).position.x, this.transform.GetChild(5).position.y + 1, 0), Quaternion.identity);
        this.transform.GetChild(4).gameObject.SetActive(false);
        this.transform.GetChild(1).gameObject.SetActive(true);
        float time1 = Time.time;
        float time2 = Time.time;
        while (time2 - time1 < 2)
        {
            time2 = Time.time;
            yield return new WaitForSeconds(0.01f);
            this.transform.GetChild(5).transform.position = new Vector3(this.transform.GetChild(5).position.x, this.transform.GetChild(5).position.y + 0.01f, 0);

        }
        this.transform.GetChild(5).gameObject.SetActive(false);
        if (this.transform.GetChild(4).gameObject.activeInHierarchy)
        {
            this.transform.GetChild(4).gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Depth sort by height: sortingOrder = round((40 − y) × 100), so lower objects draw in front.
    /// y = 2.5 gives 3750 and y = 3 gives 3700.
    /// </summary>
    public void SetOder()
    {
        Vector3 pos = this.transform.GetChild(1).position;
        this.transform.GetChild(1).GetComponent<SpriteRenderer>().sortingOrder = Mathf.RoundToInt((40f - pos.y) * 100f);
        this.transform.GetChild(1).GetComponent<SpriteRenderer>().sortingLayerName = "Default";
    }

    /// <summary>
    /// Gives the scaffold's children, except one named "4", and all of child 4's children the same
    /// order SetOder gives the tree, so they sort with it.
    /// </summary>
    public void SetOderBuild()
    {
        Vector3 pos = this.transform.GetChild(1).position;
        for (int i = 0; i < this.transform.GetChild(3).childCount; i++)
        {
            if (this.transform.GetChild(3).GetChild(i).name != "4")
            {
                this.transform.GetChild(3).GetChild(i).GetComponent<SpriteRenderer>().sortingOrder = Mathf.RoundToInt((40f - pos.y) * 100f);

            }
        }
        for(int i = 0; i<this.transform.GetChild(4).childCount; i++)
        {
            this.transform.GetChild(4).GetChild(i).GetComponent<SpriteRenderer>().sortingOrder = Mathf.RoundToInt((40f - pos.y) * 100f);
        }
    }
}
