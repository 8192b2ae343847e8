/*
 * Runs one placeable building on an isometric grid: it is built over time, moved and rotated, and
 * it produces goods from a queue. All lasting state is kept in PlayerPrefs, under keys that end in
 * the GameObject's name, so each instance keeps its own level, facing, position, queue and
 * finished goods. The production countdown sx() ticks the "time1" key once a second and stamps
 * "timethoat". On the next Start, LuuGame() subtracts that stamp from the current time to finish
 * offline work and compact the queue. Moving marks the grid cells in Manager.instance: diChuyen()
 * frees them, and ButtonYes()/ButtonNo() mark them again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Child indices are fixed. Child 0 holds the placement tiles, child 1 the main sprite with the
/// running-job indicator as its child 0, child 2 the construction pieces, and child 3 and child 4
/// what appears when building ends. Child 5 holds the finished-goods slots, and child 6 is shown
/// only while the building is idle.
/// </summary>
public class NhaMay : MonoBehaviour
{
    private float Y_CORRECT = Mathf.Cos(-30 * Mathf.Deg2Rad) * Mathf.Sqrt(2);
    [SerializeField] private Color gizmosColor;
    /// <summary>
    /// sizeX and sizeZ are the footprint in grid cells. Every loop that marks, frees or checks
    /// cells walks sizeX × sizeZ nodes.
    /// </summary>
    [SerializeField] private int sizeX;
    [SerializeField] private int sizeZ;
    [SerializeField] private bool showGrid;
    /// <summary>
    /// Grid units per cell. NodeToLocalPos scales by 0.01, so a cellSize of 100 makes one cell span
    /// one world unit along each grid axis.
    /// </summary>
    [SerializeField] private int cellSize;
    /// <summary>
    /// Vertical scale of the isometric projection. It multiplies x+z in NodeToLocalPos and is
    /// divided back out in FindNodeInMaps, so it must not be zero.
    /// </summary>
    [SerializeField] private float W_H_RATE;

    /// <summary>
    /// Handle of the press-and-hold coroutine, kept so that OnMouseUp can stop it before move mode
    /// begins.
    /// </summary>
    private Coroutine move;
    /// <summary>
    /// checkDiChuyen is true while the building is being dragged. checkXayDung is true from the
    /// start of construction until the player taps the finished building.
    /// </summary>
    public bool checkDiChuyen, checkXayDung;
    /// <summary>
    /// Facing saved when a move begins, so that ButtonNo can undo a rotation made during the move.
    /// </summary>
    int quayCu;
    /// <summary>
    /// timeXayDung counts down the remaining construction seconds. idcongtrinh indexes this
    /// building's entry in Manager.instance.ct.data.
    /// </summary>
    public int timeXayDung, idcongtrinh;
    [SerializeField] private GameObject phaoHoa;

    /// <summary>
    /// Index into this building's product list for the job now counting down. It is read when that
    /// job finishes.
    /// </summary>
    private int idsanpham;
    /// <summary>
    /// Remaining seconds of the running job, copied from the "time1" key on each tick.
    /// </summary>
    public int time;
    /// <summary>
    /// Set through checkUsd. It picks which currency ButtonYes charges on first placement.
    /// </summary>
    private bool usd;

    public GameObject itemBay;

    /// <summary>
    /// Press and release points and the press time, used to tell a quick tap from a drag or a hold.
    /// </summary>
    Vector3 posOld, posNew;
    float downTime;
    private void Start()
    {
        // Facing 2 means mirrored, so the sprite is flipped on x before anything else.
        if(PlayerPrefs.GetInt("quay" + gameObject.name) == 2)
        {
            transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
        }
        // The saved "x" key exists only after a placement has been confirmed in ButtonYes. Without
        // it the building is new, so construction is pending and the position is snapped to the
        // grid.
        if (!PlayerPrefs.HasKey("x" + gameObject.name))
        {
            checkXayDung = true;
            transform.position = Manager.instance.posNew(transform.position);
        }
        else
        {
            transform.position = Manager.instance.posStart(transform.position);
            // Sorting is refreshed here because a saved building skips ButtonYes, which would
            // otherwise set it.
            SetOder();
            SetOderBuild();
        }

        // The construction timer starts at full length every Start. nangCap and xayDung are what
        // actually run it.
        timeXayDung = Manager.instance.ct.data[idcongtrinh].timexay;
        // A placed building claims its footprint cells in Manager's grid. This is what checkTrung
        // later tests other buildings against.
        if (!checkDiChuyen)
        {
            for (int i = 0; i < sizeX; i++)
            {
                for (int j = 0; j < sizeZ; j++)
                {
                    Vector2 pos = transform.TransformPoint(NodeToLocalPos(i, j));
                    Manager.instance.SetArray(pos);
                }
            }
        }

        // Restores production only after the position and the cells are set.
        LuuGame();
        
    }

    /// <summary>
    /// Restores this building's production after a restart. It shows goods already finished, moves
    /// jobs that ended while the game was closed into the finished list, and restarts sx() for
    /// whatever job is still running, with its leftover time.
    /// </summary>
    public void LuuGame()
    {
        // Elapsed seconds since the last tick saved by sx(), built from the days since 1 January
        // 2000 plus time of day, so a save made in late December still counts in January.
        int hieu = (System.DateTime.Now - new System.DateTime(2000, 1, 1)).Days * 24 * 60 * 60 + System.DateTime.Now.Hour * 60 * 60 + System.DateTime.Now.Minute * 60 + System.DateTime.Now.Second - PlayerPrefs.GetInt("timethoat" + gameObject.name);
        // Saved countdown of the job in slot 1, already reduced by each sx() tick.
        int time1 = PlayerPrefs.GetInt("time1" + gameObject.name);
        int sldangsanxuat = PlayerPrefs.GetInt("dangsanxuat" + gameObject.name); // đang sản xuất
        // tongthoigian is the total remaining queue time. Slot 1 contributes its saved countdown
        // time1, and every later slot its saved time (timesanxuat less the level reduction).
        // Example: time1=30 with two more items of 60 and 90 gives tongthoigian=180.
        int tongthoigian = 0; // tổng thời gian đang sx
        // Per-slot durations in queue order, index 0 for slot 1. The compaction branch below reads
        // them again.
        System.Collections.ArrayList mangthoigiansx = new System.Collections.ArrayList();
        for (int i = 1; i <= PlayerPrefs.GetInt("dangsanxuat" + gameObject.name); i++)
        {
            // Slot 1 is read from "time1". Because "time" + 1 + name is the same key as "time1" +
            // name, slot 1's stored time is the running countdown and not the full duration.
            if(i == 1)
            {
                tongthoigian += time1;
                mangthoigiansx.Add(time1);
            }
            else
            {
                mangthoigiansx.Add(PlayerPrefs.GetInt("time" + i + gameObject.name));
                tongthoigian += PlayerPrefs.GetInt("time" + i + gameObject.name);
            }    
        }    

        // Goods finished before the quit wait under child 5, each slot with its own product.
        for(int i = 1; i <= PlayerPrefs.GetInt("hoanthanh" + gameObject.name); i++)
        {
            // Finished item i sits in child 5's slot i−1. The number of finished items must not
            // exceed child 5's child count.
            transform.GetChild(5).GetChild(i - 1).gameObject.SetActive(true);
            transform.GetChild(5).GetChild(i - 1).GetComponent<SpriteRenderer>().sprite = Manager.instance.mangSpNhaMay[PlayerPrefs.GetInt("idhoanthanh" + i + gameObject.name)];

            // The running-job indicator is turned off while finished goods are waiting.
            transform.GetChild(1).GetChild(0).gameObject.SetActive(false);
        }

        // Branch order matters. When everything queued has finished, hieu covers tongthoigian.
        // When hieu < time1, only the first item's remaining time is being waited on. The last
        // branch handles a partly drained queue of two or more items.
        if(hieu >= tongthoigian)
        {
            // đã sx xong hết
            {
                for (int i = 1; i <= sldangsanxuat; i++)
                {
                    // Each finished job raises "hoanthanh" first and then uses the new count as
                    // its index. Example: with hoanthanh=1 the job is stored as item 2 and shown
                    // in child 5's slot 1.
                    idsanpham = PlayerPrefs.GetInt("idtrongnhamay" + i + gameObject.name);
                    PlayerPrefs.SetInt("hoanthanh" + gameObject.name, PlayerPrefs.GetInt("hoanthanh" + gameObject.name) + 1);
                    PlayerPrefs.SetInt("idhoanthanh" + (PlayerPrefs.GetInt("hoanthanh" + gameObject.name)) + gameObject.name, Manager.instance.ct.data[idcongtrinh].vp[idsanpham].idvatpham);
                    PlayerPrefs.SetInt("soluonghoanthanh" + (PlayerPrefs.GetInt("hoanthanh" + gameObject.name)) + gameObject.name, Manager.instance.ct.data[idcongtrinh].vp[idsanpham].sanluong);

                    transform.GetChild(5).GetChild(PlayerPrefs.GetInt("hoanthanh" + gameObject.name) - 1).gameObject.SetActive(true);
                    transform.GetChild(5).GetChild(PlayerPrefs.GetInt("hoanthanh" + gameObject.name) - 1).GetComponent<SpriteRenderer>().sprite = Manager.instance.mangSpNhaMay[Manager.instance.ct.data[idcongtrinh].vp[idsanpham].idvatpham];

                    transform.GetChild(1).GetChild(0).gameObject.SetActive(false);

                    // mission sản xuất
                    DialogMission.instance.checknvSanXuat(Manager.instance.ct.data[idcongtrinh].vp[idsanpham].idvatpham, Manager.instance.ct.data[idcongtrinh].vp[idsanpham].sanluong);
                    // Each item decrements "dangsanxuat", so after the loop the queue count is 0,
                    // while sldangsanxuat still holds the original count.
                    PlayerPrefs.SetInt("dangsanxuat" + gameObject.name, PlayerPrefs.GetInt("dangsanxuat" + gameObject.name) - 1);
                }
            }    
            // đang sx vẫn = 0  
        }
        else if(hieu < time1)
        {
            // Shows the running-job indicator, since slot 1 is still working.
            transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
            // The first item is still running, so the countdown resumes from its remaining time.
            // Example: time1=30 with 12 seconds offline leaves 18.
            this.time = time1 - hieu;
            PlayerPrefs.SetInt("time1" + gameObject.name, this.time);
            // Slot 1 is still first, so its product index is read directly and no compaction is
            // needed.
            idsanpham = PlayerPrefs.GetInt("idtrongnhamay1" + gameObject.name);
            StartCoroutine(sx());
        }

        // đang sx sanxuat1, vẫn 1
        else if(hieu >= time1 && hieu < tongthoigian && sldangsanxuat >= 2)
        {
            // thoigianxong accumulates slot durations in order. stt is the new, compacted index
            // for the items that are not yet done.
            int thoigianxong = 0, stt = 0;

            // Walks every original slot. Finished ones are moved to the output, and unfinished
            // ones are written back from slot 1 upward in the same order.
            for(int i = 1; i <= sldangsanxuat; i++)
            {
                thoigianxong += (int)mangthoigiansx[i - 1];
                // A slot whose cumulative end time is below the elapsed time finished offline.
                // Example: durations 30,60,90 with hieu=100 means slot 1 (thoigianxong=30) and
                // slot 2 (90) are done, and slot 3 (180) is not.
                if(thoigianxong < hieu)
                {
                    // This slot's product is loaded into idsanpham before it is recorded as
                    // finished.
                    idsanpham = PlayerPrefs.GetInt("idtrongnhamay" + i + gameObject.name);

                    PlayerPrefs.SetInt("hoanthanh" + gameObject.name, PlayerPrefs.GetInt("hoanthanh" + gameObject.name) + 1);
                    PlayerPrefs.SetInt("idhoanthanh" + (PlayerPrefs.GetInt("hoanthanh" + gameObject.name)) + gameObject.name, Manager.instance.ct.data[idcongtrinh].vp[idsanpham].idvatpham);
                    PlayerPrefs.SetInt("soluonghoanthanh" + (PlayerPrefs.GetInt("hoanthanh" + gameObject.name)) + gameObject.name, Manager.instance.ct.data[idcongtrinh].vp[idsanpham].sanluong);

                    transform.GetChild(5).GetChild(PlayerPrefs.GetInt("hoanthanh" + gameObject.name) - 1).gameObject.SetActive(true);
                    transform.GetChild(5).GetChild(PlayerPrefs.GetInt("hoanthanh" + gameObject.name) - 1).GetComponent<SpriteRenderer>().sprite = Manager.instance.mangSpNhaMay[Manager.instance.ct.data[idcongtrinh].vp[idsanpham].idvatpham];

                    // mission sản xuất
                    DialogMission.instance.checknvSanXuat(Manager.instance.ct.data[idcongtrinh].vp[idsanpham].idvatpham, Manager.instance.ct.data[idcongtrinh].vp[idsanpham].sanluong);

                    PlayerPrefs.SetInt("dangsanxuat" + gameObject.name, PlayerPrefs.GetInt("dangsanxuat" + gameObject.name) - 1);
                    // Removes the finished slot's product key. An unfinished slot that is moved
                    // down later rewrites the lower index.
                    PlayerPrefs.DeleteKey("idtrongnhamay" + i + gameObject.name);
                }
                else
                {
                    stt++;
                    // Moves the unfinished slot to its compacted index. Example: with durations
                    // 30,60,90 and hieu=100, the old slot 3 becomes slot 1.
                    PlayerPrefs.SetInt("idtrongnhamay" + stt + gameObject.name, PlayerPrefs.GetInt("idtrongnhamay" + i + gameObject.name));
                    // For stt=1 this writes the full duration to "time1". The step below
                    // overwrites it with the remaining time, so these two writes must stay in this
                    // order.
                    PlayerPrefs.SetInt("time" + stt + gameObject.name, (int)mangthoigiansx[i - 1]);
                    if(stt == 1)
                    {
                        // What is left of the running slot: its cumulative end minus elapsed.
                        this.time = thoigianxong - hieu;
                        PlayerPrefs.SetInt("time1" + gameObject.name, this.time);
                        idsanpham = PlayerPrefs.GetInt("idtrongnhamay" + i + gameObject.name);

                        transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                        StartCoroutine(sx());
                    }    
                }
            }
        }


        mangthoigiansx.Clear();

        // Child 6 is hidden whenever goods are waiting or queued. It stays as it was only when the
        // building is fully idle.
        if (PlayerPrefs.GetInt("hoanthanh" + gameObject.name) > 0 || PlayerPrefs.GetInt("dangsanxuat" + gameObject.name) > 0)
        {
            transform.GetChild(6).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Starts a press. When not moving and "move" is 1, holding for one second enters move mode
    /// through diChuyen(). During a move, the press only locks the camera so the drag moves the
    /// building.
    /// </summary>
    private void OnMouseDown()
    {
        posOld = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        downTime = Time.time;

        if (!checkDiChuyen)
        {
            
            if (PlayerPrefs.GetInt("move") == 1)
            {
                move = StartCoroutine(diChuyen());
            }
        }
        else // đang di chuyển
        {
            Manager.instance.LockCam();
        }
    }
    /// <summary>
    /// While moving, the building follows the pointer snapped to the grid. The overlap check and
    /// the tutorial hint run only when the snapped position actually changes.
    /// </summary>
    private void OnMouseDrag()
    {
        if (checkDiChuyen)
        {
            Vector3 oldPos = transform.position;
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Vector3 newPos = Manager.instance.posNew(mousePos);
            transform.position = newPos;
            if(newPos != oldPos)
            {
                checkTrung();

                // Tutorial step 34 points the hand at the move dialog's confirm button.
                if(PlayerPrefs.GetInt("huongdan") == 34)
                {
                    // đặt bàn tay vào nút đồng ý
                    Manager.instance.SinhBanTayCanvas(GameObject.Find("DialogDiChuyen/btnYes").transform);
                }
            }
        }    
    }
    /// <summary>
    /// Ends a press. A release within the one-second hold stops diChuyen() so move mode never
    /// starts. A short, still tap that is not over UI acts as a click.
    /// </summary>
    private void OnMouseUp()
    {
        if (!checkDiChuyen)
        {
            if(move != null)
            {
                StopCoroutine(move);
            }
        }

        // The camera is unlocked on every release, whether or not the press counted as a tap.
        Manager.instance.UnlockCam();

        posNew = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // A tap needs less than 0.2 world units of travel and less than 0.2 seconds of press.
        // "move" must also be 1, and BeginMove sets it to 2, so taps are ignored while moving.
        if (!EventSystem.current.IsPointerOverGameObject(0) && Vector3.Distance(posOld, posNew) < 0.2f && Time.time - downTime < 0.2f
            && PlayerPrefs.GetInt("move") == 1)
        {
            Manager.instance.MoveCam(transform.position);

            // While construction is pending, a tap either shows the remaining time or, once the
            // timer has reached zero, completes the building.
            if (checkXayDung)
            {
                if (timeXayDung > 0)
                {
                    DialogTimeXay.instance.show(gameObject.name, transform.GetChild(1).position);
                    // Minutes and seconds without zero padding. Example: 75 gives "1:15", and 65
                    // gives "1:5".
                    DialogTimeXay.instance.txtTime.text = timeXayDung / 60 + ":" + timeXayDung % 60;
                    // Fraction already built. Example: timexay=60 with 15 left gives 0.75.
                    DialogTimeXay.instance.imgFill.fillAmount = (float)(Manager.instance.ct.data[idcongtrinh].timexay - timeXayDung) / Manager.instance.ct.data[idcongtrinh].timexay;
                    // hien dialogtimesay
                }
                else
                {
                    // Cleared first, so later taps go to the production branch.
                    checkXayDung = false;
                    // hoan thanh xay
                    if (PlayerPrefs.HasKey("huongdan"))
                    {
                        // During the tutorial the pointer hand is hidden for a second while the
                        // completion effect plays.
                        StartCoroutine(delayBanTay());
                    }
                    StartCoroutine(HoanThanhXay());
                }

            }
            else if(PlayerPrefs.GetInt("move") == 1)
            {
                transform.GetChild(1).GetComponent<Animator>().Play("ClickOb", -1, 0);
                DialogUpgrade.instance.Chon(gameObject.name, DialogUpgrade.Loaitang.giamthoigian, idcongtrinh, DialogUpgrade.Loai.congtrinh);
                DialogInfo.instance.SelectOB(gameObject.name, DialogInfo.Loai.nhamay, idcongtrinh);

                // With nothing finished, a tap opens the production dialog, though during the
                // tutorial only at step 36. Otherwise the tap collects the goods.
                if (PlayerPrefs.GetInt("hoanthanh" + gameObject.name) == 0)
                {
                    // mo bang nhamay
                    if (!PlayerPrefs.HasKey("huongdan"))
                    {
                        
                        DialogNhaMay.instance.OpenDialog(idcongtrinh, gameObject.name);
                    }
                    else
                    {
                        if (PlayerPrefs.GetInt("huongdan") == 36)
                        {
                            DialogNhaMay.instance.OpenDialog(idcongtrinh, gameObject.name);
                        }
                    }

                    if (PlayerPrefs.GetInt("huongdan") == 36)
                    {
                        Manager.instance.SinhBanTayCanvas(GameObject.Find("vatpham1").transform);
                    }
                }
                else
                {
                    // thu hoach
                    ThuHoach();
                }
            }
        }
    }

    /// <summary>
    /// Scales Manager.instance.obj to zero, waits one second, then restores its scale to one.
    /// </summary>
    IEnumerator delayBanTay()
    {
        Manager.instance.obj.transform.localScale = Vector3.zero;
        yield return new WaitForSeconds(1f);
        Manager.instance.obj.transform.localScale = Vector3.one;
    }    

    /// <summary>
    /// Collects every finished item at once, or none if the storage would overflow. It then resets
    /// the finished count and hides the product slots.
    /// </summary>
    public void ThuHoach()
    {
        int dem = 0;
        for (int i = 1; i <= PlayerPrefs.GetInt("hoanthanh" + gameObject.name); i++)
        {
            dem += PlayerPrefs.GetInt("soluonghoanthanh" + i + gameObject.name);
        }

        // All or nothing. Example: succhua 90, dem 15 and succhuamax 100 give 105 > 100, so
        // nothing is collected and the goods stay.
        if (PlayerPrefs.GetInt("succhua") + dem > PlayerPrefs.GetInt("succhuamax"))
        {
            Manager.instance.ThongBao("Kho đã đầy", "The warehouse is full", "Gudang sudah penuh", transform.position);
        }
        else
        {
            for (int i = 1; i <= PlayerPrefs.GetInt("hoanthanh" + gameObject.name); i++)
            {
                int idsp = PlayerPrefs.GetInt("idhoanthanh" + i + gameObject.name);
                int sl = PlayerPrefs.GetInt("soluonghoanthanh" + i + gameObject.name);
                // Adds the item's quantity to the saved per-product stock.
                PlayerPrefs.SetInt("slsanphamnhamay" + idsp, PlayerPrefs.GetInt("slsanphamnhamay" + idsp) + sl);
                Debug.Log("hoan thanh " + sl + " :" + idsp);

                // mission
                DialogMission.instance.checknvThuHoach(idsp, "spnhamay", sl);
                
                Manager.instance.tangKho(sl);

                // Spawns a flying item near the main sprite, offset up to 0.5 units on each axis,
                // carrying the product sprite and quantity.
                var obj = Instantiate(itemBay, new Vector2(transform.GetChild(1).position.x + Random.Range(0f, 0.5f), transform.GetChild(1).position.y + Random.Range(0f, 0.5f)), Quaternion.identity);
                obj.GetComponent<RecieveCoin>().id = 4;
                obj.transform.GetChild(0).GetComponent<Image>().sprite = Manager.instance.mangSpNhaMay[idsp];
                obj.transform.GetChild(0).GetComponent<Image>().SetNativeSize();
                obj.GetComponent<RecieveCoin>().numberCoin = sl;
            }
            // Only the count is reset. Later production overwrites the old
            // "idhoanthanh"/"soluonghoanthanh" entries by index.
            PlayerPrefs.SetInt("hoanthanh" + gameObject.name, 0);

            // bay exp
            Manager.instance.IconFlyExp(5, transform.GetChild(1).position);

            // Hides every finished-goods slot under child 5.
            for (int i = 0; i < transform.GetChild(5).childCount; i++)
            {
                transform.GetChild(5).GetChild(i).gameObject.SetActive(false);
            }

            DialogDonHang.instance.CheckDonHang();
            btnSetting.instance.thuHoach();
        }

        // Visibility here follows only the finished count. After a full collection the count is 0,
        // so child 6 is shown.
        if(PlayerPrefs.GetInt("hoanthanh" + gameObject.name) > 0)
        {
            transform.GetChild(6).gameObject.SetActive(false);
        }
        else
        {
            transform.GetChild(6).gameObject.SetActive(true);
        }   
        // nút bắt đầu sản xuất
    }

    /// <summary>
    /// Starts an upgrade: the level goes up by 1, "levelupgrade" by 5, and the building goes back
    /// to timed construction with the full timer.
    /// </summary>
    public void nangCap()
    {
        // hết thời gian hiện
        timeXayDung = Manager.instance.ct.data[idcongtrinh].timexay;
        checkXayDung = true;
        PlayerPrefs.SetInt("level" + gameObject.name, PlayerPrefs.GetInt("level" + gameObject.name) + 1);
        PlayerPrefs.SetInt("levelupgrade" + gameObject.name, PlayerPrefs.GetInt("levelupgrade" + gameObject.name) + 5);
        xayDung();
        // Returns child 4 to its rest spot, because HoanThanhXay lifts it during the completion
        // effect.
        transform.GetChild(4).localPosition = Vector3.zero;

        DialogMission.instance.checknvnangcap(idcongtrinh, "congtrinh");
        SetOderBuild();

        transform.GetChild(6).gameObject.SetActive(false);
    }    

    /// <summary>
    /// Press-and-hold timer started by OnMouseDown. If it runs for one second, the building enters
    /// move mode and its own cells are freed in Manager's grid, so that checkTrung does not flag
    /// the building against itself.
    /// </summary>
    IEnumerator diChuyen()
    {
        yield return new WaitForSeconds(1f);

        BeginMove();

        for (int i = 0; i < sizeX; i++)
        {
            for (int j = 0; j < sizeZ; j++)
            {
                Vector2 pos = transform.TransformPoint(NodeToLocalPos(i, j));
                Manager.instance.RemoveArray(pos);
            }
        }
    }

    /// <summary>
    /// Finishes construction early. With the timer at 0, the next xay() tick takes it to −1, which
    /// is not above 0, so construction ends.
    /// </summary>
    public void xaynhanh()
    {
        timeXayDung = 0;

        Manager.instance.buff(transform.position);
    }    

    /// <summary>
    /// Enters move mode. It saves the position and facing for cancelling, wires the dialog buttons
    /// to this instance, shows the grid and tiles, and lifts the sprite onto the "canvas" layer so
    /// it draws above the map.
    /// </summary>
    public void BeginMove()
    {
        // "move"=2 blocks taps and new holds on every building until it is set back to 1.
        PlayerPrefs.SetInt("move", 2);

        DialogMove.instance.Open();

        DialogMove.instance.posOld = transform.position;
        // Saved so that ButtonNo can compare and undo a rotation made during this move.
        quayCu = PlayerPrefs.GetInt("quay" + gameObject.name);

        DialogMove.instance.btnYes.onClick.AddListener(ButtonYes);
        DialogMove.instance.btnNo.onClick.AddListener(ButtonNo);
        DialogMove.instance.btnDelete.interactable = true;
        DialogMove.instance.btnDelete.onClick.AddListener(ButtonDelete);
        DialogMove.instance.btnRotate.onClick.AddListener(ButtonRotate);

        transform.GetChild(0).gameObject.SetActive(true);

        checkDiChuyen = true;

        Manager.instance.LockCam();
        Manager.instance.BatLuoi();

        // SetOder later puts the sprite back on the "Default" layer.
        transform.GetChild(1).GetComponent<SpriteRenderer>().sortingLayerName = "canvas";
        transform.GetChild(1).GetComponent<SpriteRenderer>().sortingOrder = 1;

        transform.GetChild(6).gameObject.SetActive(false);
    }

    // Nút Yes
    public void ButtonYes()
    {
        // Confirms placement. It claims the cells at the new spot. On the first placement it also
        // sets up the saved state and charges the price, and on later moves it only refreshes the
        // idle marker. Then it saves the position and sorting.
        DialogMove.instance.Close();
        Manager.instance.TatLuoi();
        transform.GetChild(0).gameObject.SetActive(false);

        // Keeps z at 0, since dragging may have set z from the camera point.
        transform.position = new Vector3(transform.position.x, transform.position.y, 0);

        // check lại các ô trên lưới
        checkDiChuyen = false;

        // Marks the footprint at the confirmed spot, undoing the removal done in diChuyen().
        for (int i = 0; i < sizeX; i++)
        {
            for (int j = 0; j < sizeZ; j++)
            {
                Vector2 pos = transform.TransformPoint(NodeToLocalPos(i, j));
                Manager.instance.SetArray(pos);
            }
        }

        // check thay doi vi tri
        if (!PlayerPrefs.HasKey("x" + gameObject.name)) // xay moi
        {
            // No saved "x" yet means a first placement. This check must run before the "x"/"y"
            // keys are written below.
            PlayerPrefs.SetInt("slcongtrinh" + idcongtrinh, PlayerPrefs.GetInt("slcongtrinh" + idcongtrinh) + 1);
            PlayerPrefs.SetInt("level" + gameObject.name, 1);
            PlayerPrefs.SetInt("levelupgrade" + gameObject.name, 1);
            PlayerPrefs.SetInt("slosanxuat" + gameObject.name, 1);
            PlayerPrefs.SetInt("dangsanxuat" + gameObject.name, 0);
            PlayerPrefs.SetInt("hoanthanh" + gameObject.name, 0);

            // Charges the price in the currency chosen through checkUsd, and also takes this
            // building's workers.
            if (usd)
            {
                Manager.instance.TangUsd(-Manager.instance.ct.data[idcongtrinh].giamuausd);
            }
            else
            {
                Manager.instance.TangCoin(-Manager.instance.ct.data[idcongtrinh].giamuacoin);
            }
            Manager.instance.tangCongNhan(-Manager.instance.ct.data[idcongtrinh].congnhan);
            // mission
            DialogMission.instance.checknvXaydung(idcongtrinh, "congtrinh");

            // New buildings start unrotated ("quay"=1) unless they were rotated during placement.
            if (!PlayerPrefs.HasKey("quay" + gameObject.name))
            {
                PlayerPrefs.SetInt("quay" + gameObject.name, 1);
            }
            // bay exp
            Manager.instance.IconFlyExp(5, transform.GetChild(1).position);

            // Only a building still waiting on construction starts its timer here.
            if (checkXayDung)
            {
                xayDung();
            }
            // chưa hoàn thành xây
        }
        else // có di chuyển
        {
            // xử lý ấn thu hoạch
            if (PlayerPrefs.GetInt("hoanthanh" + gameObject.name) > 0 || PlayerPrefs.GetInt("dangsanxuat" + gameObject.name) > 0)
            {
                transform.GetChild(6).gameObject.SetActive(false);
            }

            if (PlayerPrefs.GetInt("hoanthanh" + gameObject.name) == 0 && PlayerPrefs.GetInt("dangsanxuat" + gameObject.name) == 0)
            {
                transform.GetChild(6).gameObject.SetActive(true);
            }
        }

        // From here on HasKey("x" + name) is true, which Start, ButtonNo and ButtonDelete treat as
        // "already placed".
        PlayerPrefs.SetFloat("x" + gameObject.name, transform.position.x);
        PlayerPrefs.SetFloat("y" + gameObject.name, transform.position.y);

        SetOder();
        SetOderBuild();

        // At tutorial step 35 the tutorial objects held by Manager are destroyed.
        if (PlayerPrefs.GetInt("huongdan") == 35)
        {
            // huong dan sang canvas
           
            Destroy(Manager.instance.obj);
            Destroy(Manager.instance.obj2);
        }


    }

    public void checkUsd(bool check)
    {
        usd = check;
    }    

    // Nút No
    public void ButtonNo()
    {
        // Does nothing while a tutorial key exists. Otherwise a placed building returns to its old
        // position and facing and claims its cells again, and a building never placed is
        // destroyed.
        if (!PlayerPrefs.HasKey("huongdan"))
        {
            if (PlayerPrefs.HasKey("x" + gameObject.name))
            {
                // Undoes a rotation made during the move, on screen and in the saved facing.
                if (PlayerPrefs.GetInt("quay" + gameObject.name) != quayCu)
                {
                    // Mirroring again restores the old look, since there are only two facings.
                    transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
                    PlayerPrefs.SetInt("quay" + gameObject.name, quayCu);
                }
                DialogMove.instance.Close();
                Manager.instance.TatLuoi();
                transform.position = DialogMove.instance.posOld;
                transform.GetChild(0).gameObject.SetActive(false);

                checkDiChuyen = false;

                for (int i = 0; i < sizeX; i++)
                {
                    for (int j = 0; j < sizeZ; j++)
                    {
                        Vector2 pos = transform.TransformPoint(NodeToLocalPos(i, j));
                        Manager.instance.SetArray(pos);
                    }
                }

                // tro lai lop ban dau
                SetOder();

                // xử lý ấn thu hoạch
                if (PlayerPrefs.GetInt("hoanthanh" + gameObject.name) > 0 || PlayerPrefs.GetInt("dangsanxuat" + gameObject.name) > 0)
                {
                    transform.GetChild(6).gameObject.SetActive(false);
                }

                if (PlayerPrefs.GetInt("hoanthanh" + gameObject.name) == 0 && PlayerPrefs.GetInt("dangsanxuat" + gameObject.name) == 0)
                {
                    transform.GetChild(6).gameObject.SetActive(true);
                }
            }
            else
            {
                DialogMove.instance.Close();
                Manager.instance.TatLuoi();
                Destroy(gameObject);
            }
        }
        
    }

    // Nút Xoá
    public void ButtonDelete()
    {
        // Ignored during the tutorial. A placed building opens the demolish dialog and stays in
        // move mode. An unplaced one is discarded at once.
        if (!PlayerPrefs.HasKey("huongdan"))
        {
            if (PlayerPrefs.HasKey("x" + gameObject.name))
            {
                DialogPhaHuy.instance.HienThongTin(DialogPhaHuy.Loai.congtrinh, idcongtrinh, gameObject.name);
                return;
            }
            DialogMove.instance.Close();
            Manager.instance.TatLuoi();
            Destroy(gameObject);
        }
        
    }

    public void DestroyOb()
    {
        // Deleting "x" makes the saved state read as never placed.
        PlayerPrefs.DeleteKey("x" + gameObject.name);
        DialogPhaHuy.instance.Close();
        // Refunds the purchase price less 10. Example: giamuausd 50 returns 40.
        Manager.instance.TangUsd(Manager.instance.ct.data[idcongtrinh].giamuausd - 10);

        // Returns the base workers plus one per level above 1. Example: congnhan 2 at level 3
        // returns 4.
        Manager.instance.tangCongNhan(Manager.instance.ct.data[idcongtrinh].congnhan + PlayerPrefs.GetInt("level" + gameObject.name) - 1);
        DialogMove.instance.Close();
        Manager.instance.TatLuoi();
        Destroy(gameObject);
    }    

    // Nút Xoay
    public void ButtonRotate()
    {
        // quay bên trái
        if (PlayerPrefs.GetInt("quay" + gameObject.name) != 2)
        {
            // Any facing other than 2, including an unset key read as 0, becomes 2, and 2 becomes
            // 1.
            PlayerPrefs.SetInt("quay" + gameObject.name, 2);
        }
        else // bên phải
        {
            PlayerPrefs.SetInt("quay" + gameObject.name, 1);
        }

        // Rotation is a mirror on x, and the footprint is tested again because the flipped cells
        // may now overlap.
        transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
        
        checkTrung();
    }

    // Code vẽ lưới
    // ------------------
    private void OnDrawGizmos()
    {
        // Draws sizeX+1 lines along one grid axis and sizeZ+1 along the other, outlining the
        // footprint cells in world space.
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

    //Chuyển từ Node tới Vị trí Local
    public Vector2 NodeToLocalPos(int nodeX, int nodeZ)
    {
        //Chuyển hệ toạ độ Nodes sang Isometrics
        float x = nodeX * cellSize;
        // Nodes lie flat, so y is always 0.
        float y = 0;
        float z = nodeZ * cellSize;

        //Ma trận --1  1--
        //          1  1
        var localX = x - z;
        // Isometric projection: localX is the difference of grid axes and localY their sum scaled by
        // W_H_RATE. The 0.01 factor converts to world units. Example: cellSize=100 and node (1,0)
        // gives (1, W_H_RATE).
        var localY = y * Y_CORRECT + (x + z) * W_H_RATE;

        return new Vector2(localX * 0.01f, localY * 0.01f);
    }

    //Tìm 1 Node tại vị trí xác định trong không gian
    public Vector2 FindNodeInMaps(Vector3 target)
    {
        // Chuyển đổi tọa độ thế giới thành tọa độ local
        var localTarget = transform.InverseTransformPoint(target) ;

        // Tọa độ x,z sau khi chuyển đổi theo chế độ iso
        var x = localTarget.x * 100;
        // Inverts NodeToLocalPos, where localX=x−z and localY=(x+z)·W_H_RATE. Here x holds
        // localX, so z=(localY/W_H_RATE−x)/2 and the grid x is x+z.
        var z = Mathf.RoundToInt((localTarget.y * 100 - x * W_H_RATE) / (2 * W_H_RATE));
        // Rounding comes before the integer division. Example: cellSize 100 and x+z=250 give node
        // 2.
        int nodeX = Mathf.FloorToInt(Mathf.RoundToInt(x + z) / cellSize);
        // z is already an int, so this is integer division. Example: z=149 with cellSize 100 gives
        // 1.
        int nodeZ = Mathf.FloorToInt(z / cellSize);

        return new Vector2(nodeX, nodeZ);
    }

    /// <summary>
    /// Like NodeToLocalPos, but for the centre of the cell. cellSize/2 is integer division, so
    /// cellSize 100 adds 50. Example: node (0,0) gives local (0, W_H_RATE).
    /// </summary>
    public Vector2 NodeToCenterLocalPos(float nodeX, float nodeZ)
    {
        // Chuyển hệ tọa độ Nodes sang Isometrics
        var x = nodeX * cellSize + cellSize/2;
        var y = 0f;
        var z = nodeZ * cellSize + cellSize/2;

        // Ma trận --1  1--
        //           1  1
        var localX = x - z ;
        var localY = y * Y_CORRECT + (x + z) * W_H_RATE;

        return new Vector2(localX * 0.01f, localY * 0.01f); // local pos
    }

    // xử lý trùng vì trí
    public void ChuyenMauDo()
    {
        // Marks the current spot as blocked: confirming is disabled and every placement tile turns
        // red.
        DialogMove.instance.btnYes.interactable = false;
        for (int i = 0; i < transform.GetChild(0).childCount; i++)
        {
            transform.GetChild(0).GetChild(i).GetComponent<SpriteRenderer>().color = new Color32(203, 0, 0, 255);
        }
    }

    // xử lý ko trùng vị trí
    public void maubt()
    {
        // Marks the spot as free: confirming is enabled again and the tiles return to white.
        DialogMove.instance.btnYes.interactable = true;
        for (int i = 0; i < transform.GetChild(0).childCount; i++)
        {
            transform.GetChild(0).GetChild(i).GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 255);
        }
    }

    /// <summary>
    /// Tests the centre of each footprint cell against Manager's occupancy array, where 1 means
    /// taken. Any hit turns the tiles red, and only when no cell is hit are they reset.
    /// </summary>
    public void checkTrung()
    {
        int check = 0;
        for (int i = 0; i < sizeX; i++)
        {
            for (int j = 0; j < sizeZ; j++)
            {
                // Cell centres are used, not corners, so points on a shared edge with a neighbour
                // are not counted.
                Vector2 pos = transform.TransformPoint(NodeToCenterLocalPos(i, j));
                Vector2 node = Manager.instance.FindNodeInMaps(pos);
                if(Manager.instance.myArray[(int)node.x, (int)node.y] == 1)
                {
                    check += 1;
                    ChuyenMauDo();
                }
            }
        }
        if(check == 0)
        {
            maubt();
        }    
    }

    // khi status xay = 3 (đang xây)
    // đặt gạch lên
    public void xayDung()
    {
        // khi hướng dẫn xây nhanh thời gian
        if (PlayerPrefs.HasKey("huongdan"))
        {
            // The tutorial shortens construction to 3 seconds.
            timeXayDung = 3;
        }

        // The main sprite is hidden and the construction pieces are shown until xay() finishes.
        transform.GetChild(1).gameObject.SetActive(false);
        transform.GetChild(2).gameObject.SetActive(true);
        StartCoroutine(xay());

        btnSetting.instance.xaynha();
    }

    // xoá gạch dần, xong thì dùng ảnh
    IEnumerator xay()
    {
        // One-second tick. Each tick starts the next, so the timer stops when this object is
        // destroyed or disabled.
        yield return new WaitForSeconds(1f);
        timeXayDung -= 1;

        // nếu đg mở dialogxay r thì tính thời gian cho nó
        if (PlayerPrefs.GetString("hientimexay") == gameObject.name)
        {
            DialogTimeXay.instance.txtTime.text = timeXayDung / 60 + ":" + timeXayDung % 60;
            DialogTimeXay.instance.imgFill.fillAmount = (float)(Manager.instance.ct.data[idcongtrinh].timexay - timeXayDung) / Manager.instance.ct.data[idcongtrinh].timexay;
        }

        if (timeXayDung > 0)
        {
            StartCoroutine(xay());
        }
        else
        {
            if (PlayerPrefs.GetString("hientimexay") == gameObject.name)
                DialogTimeXay.instance.Close();
            transform.GetChild(2).gameObject.SetActive(false);

            transform.GetChild(3).gameObject.SetActive(true);

            transform.GetChild(4).gameObject.SetActive(true);

            if(PlayerPrefs.GetInt("huongdan") == 35)
            {
                Manager.instance.SinhBanTay(GameObject.Find("congtrinh20").transform.GetChild(1).position);
            }    
        }
    }

    // khi đã xây xong nhà máy thì sẻ chạy 1 lần này
    IEnumerator HoanThanhXay()
    {
        // Completion effect, run once when the finished building is tapped. It shows the idle
        // marker, plays fireworks, and lifts child 4 for about two seconds before hiding it.
        transform.GetChild(6).gameObject.SetActive(true);
        btnSetting.instance.nhamoi();

        Instantiate(phaoHoa, new Vector3(transform.GetChild(4).position.x, transform.GetChild(4).position.y + 1, 0), Quaternion.identity);

        transform.GetChild(3).gameObject.SetActive(false);

        transform.GetChild(1).gameObject.SetActive(true);

        float time1 = Time.time;
        float time2 = Time.time;

        // The rise depends on frame rate. Each 0.01 s wait lasts at least one frame, so at 60 fps
        // the sprite rises about 1.2 units.
        while(time2 - time1 < 2)
        {
            time2 = Time.time;
            yield return new WaitForSeconds(0.01f);
            transform.GetChild(4).transform.position = new Vector3(transform.GetChild(4).position.x, transform.GetChild(4).position.y + 0.01f, 0);
        }    

        transform.GetChild(4).gameObject.SetActive(false);

        if (transform.GetChild(3).gameObject.activeInHierarchy)
        {
            transform.GetChild(3).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Starts a countdown for the given product index. The caller must already have stored that
    /// job's seconds in "time1", since sx() reads and decrements that key.
    /// </summary>
    public void sanxuat(int idtrongNM)
    {
        idsanpham = idtrongNM;
        transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
        StartCoroutine(sx());
        transform.GetChild(6).gameObject.SetActive(false);
    }
    // Thời gian sẻ chạy liên tục nếu nhà máy tồn tại
    IEnumerator sx()
    {
        // Production tick. The saved "time1" key, not the field, is the source of truth, so a
        // restart resumes from the last tick.
        yield return new WaitForSeconds(1f);

        PlayerPrefs.SetInt("time1" + gameObject.name, PlayerPrefs.GetInt("time1" + gameObject.name) - 1);
        time = PlayerPrefs.GetInt("time1" + gameObject.name);

        // Seconds since 1 January 2000, stored on each tick so that LuuGame can measure the time
        // offline.
        PlayerPrefs.SetInt("timethoat" + gameObject.name, (System.DateTime.Now - new System.DateTime(2000, 1, 1)).Days * 24 * 60 * 60 + System.DateTime.Now.Hour * 60 * 60 + System.DateTime.Now.Minute * 60 + System.DateTime.Now.Second);

        // The open production dialog shows this countdown only if it is showing this building.
        if (PlayerPrefs.GetString("chon") == gameObject.name)
        {
            DialogNhaMay.instance.txtTime.text = time / 60 + " : " + time % 60;
        }

        if (time > 0)
        {
            StartCoroutine(sx());
        }
        else
        {
            // Appends the finished job to the output list, as in LuuGame: first raise the count,
            // then use it as the index.
            PlayerPrefs.SetInt("hoanthanh" + gameObject.name, PlayerPrefs.GetInt("hoanthanh" + gameObject.name) + 1);
            PlayerPrefs.SetInt("idhoanthanh" + (PlayerPrefs.GetInt("hoanthanh" + gameObject.name)) + gameObject.name, Manager.instance.ct.data[idcongtrinh].vp[idsanpham].idvatpham);
            PlayerPrefs.SetInt("soluonghoanthanh" + (PlayerPrefs.GetInt("hoanthanh" + gameObject.name)) + gameObject.name, Manager.instance.ct.data[idcongtrinh].vp[idsanpham].sanluong);

            transform.GetChild(5).GetChild(PlayerPrefs.GetInt("hoanthanh" + gameObject.name) - 1).gameObject.SetActive(true);
            transform.GetChild(5).GetChild(PlayerPrefs.GetInt("hoanthanh" + gameObject.name) - 1).GetComponent<SpriteRenderer>().sprite = Manager.instance.mangSpNhaMay[Manager.instance.ct.data[idcongtrinh].vp[idsanpham].idvatpham];

            transform.GetChild(1).GetChild(0).gameObject.SetActive(false);

            // mission sản xuất
            DialogMission.instance.checknvSanXuat(Manager.instance.ct.data[idcongtrinh].vp[idsanpham].idvatpham, Manager.instance.ct.data[idcongtrinh].vp[idsanpham].sanluong);

            // Removes the finished job from the queue count. The rest of the queue is then shifted
            // down, if any is left.
            PlayerPrefs.SetInt("dangsanxuat" + gameObject.name, PlayerPrefs.GetInt("dangsanxuat" + gameObject.name) - 1);

            if (PlayerPrefs.GetInt("dangsanxuat" + gameObject.name) < 1)
            {
                Debug.Log("da san xuat xong het");
            }    
            else
            {
                transform.GetChild(1).GetChild(0).gameObject.SetActive(true);

                // Shifts the remaining queue down by one slot, with the times saved when each job
                // was queued. The last old slot key is left in place.
                for (int i = 1; i <= PlayerPrefs.GetInt("dangsanxuat" + gameObject.name); i++)
                {
                    // Runs in the same frame as the sanxuat call below. The new coroutine first
                    // waits a second, so the shift is complete before it reads anything.
                    PlayerPrefs.SetInt("idtrongnhamay" + i + gameObject.name, PlayerPrefs.GetInt("idtrongnhamay" + (i+1) + gameObject.name));
                    PlayerPrefs.SetInt("time" + i + gameObject.name, PlayerPrefs.GetInt("time" + (i+1) + gameObject.name));
                    if (i == 1)
                    {
                        // "time" + 1 is the "time1" key just filled from slot 2, so the next job
                        // starts from its full duration.
                        sanxuat(PlayerPrefs.GetInt("idtrongnhamay" + i + gameObject.name));
                    }
                }
            }

            DialogNhaMay.instance.showDetail();
        }


    }

    /// <summary>
    /// Sorts by height: lower on screen draws in front. Example: y=2.5 gives order 3750, and y=3
    /// gives 3700. The indicator gets one more so it draws above the building.
    /// </summary>
    public void SetOder()
    {
        Vector3 pos = transform.GetChild(1).position;
        transform.GetChild(1).GetComponent<SpriteRenderer>().sortingOrder = Mathf.RoundToInt((40 - pos.y) * 100);
        // đèn đang sản xuất
        if (transform.GetChild(1).GetChild(0).GetComponent<SpriteRenderer>() != null)
        {
            transform.GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = Mathf.RoundToInt((40 - pos.y) * 100) + 1;
        }
        transform.GetChild(1).GetComponent<SpriteRenderer>().sortingLayerName = "Default";
    }

    /// <summary>
    /// Gives the construction pieces and the completion sprites the same height-based order as the
    /// main sprite. Pieces named "4" keep their own order.
    /// </summary>
    public void SetOderBuild()
    {
        Vector3 pos = transform.GetChild(1).position;

        for (int i = 0; i < transform.GetChild(2).childCount; i++)
        {
            if(transform.GetChild(2).GetChild(i).name != "4")
            {
                transform.GetChild(2).GetChild(i).GetComponent<SpriteRenderer>().sortingOrder = Mathf.RoundToInt((40 - pos.y) * 100);
            }    
        }

        for (int i = 0; i < transform.GetChild(3).childCount; i++)
        {
            transform.GetChild(3).GetChild(i).GetComponent<SpriteRenderer>().sortingOrder = Mathf.RoundToInt((40 - pos.y) * 100);
        }
    }
}
