/*
 * Runs one placeable farm plot on an isometric grid. The plot is bought and placed through a
 * drag-and-confirm move mode, then goes through a timed construction, and after that grows crops:
 * each crop is planted, counted down once per second and harvested into a shared depot. All saved
 * state is kept in PlayerPrefs under keys ending with the GameObject's name, so Start and LuuGame
 * can rebuild the plot after a restart; the presence of the "x" key marks it as already placed and
 * paid for. Occupancy is shared with Manager's grid: the footprint cells are marked when the plot
 * is placed, released when move mode starts, and checked while dragging or rotating. Child
 * transforms are reached by index, so their order under the object must stay fixed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class Odat : MonoBehaviour
{
    [SerializeField] Color gizmosColor;

    /// <summary>
    /// Footprint size in grid cells along the two isometric axes; every loop that marks, frees or
    /// tests occupancy walks sizeX by sizeZ cells.
    /// </summary>
    [SerializeField] int sizeX;
    [SerializeField] int sizeZ;
    [SerializeField] bool showGrid;
    /// <summary>
    /// Cell edge length in the unscaled units that NodeToLocalPos multiplies by 0.01.
    /// </summary>
    [SerializeField] int cellSize;

    /// <summary>
    /// Vertical squash of the isometric projection: a step along either axis moves cellSize *
    /// W_H_RATE up, against cellSize sideways.
    /// </summary>
    [SerializeField] float W_H_RATE;
    float Y_CORRECT = Mathf.Cos(Mathf.PI / -6) * Mathf.Sqrt(2);

    Coroutine move;
    /// <summary>
    /// True while the plot is in move mode; dragging, the tap dialogs and the occupancy marking in
    /// Start all branch on it.
    /// </summary>
    public bool checkDiChuyen;
    /// <summary>
    /// Rotation value ("quay" key, 1 or 2) saved when move mode opens, so ButtonNo can undo a
    /// rotation made during the move.
    /// </summary>
    int quayCu;
    public int idCay;
    /// <summary>
    /// Seconds left until the current crop is ripe; 0 or below means ready to harvest.
    /// </summary>
    public int time;
    /// <summary>
    /// Full growth time of the current crop, used as the denominator of the progress bar.
    /// </summary>
    public int timegoc;
    Vector2 pos1;
    Vector2 pos2;
    /// <summary>
    /// True from purchase until the completion tap runs HoanThanhXay; while set, a tap shows the
    /// build timer instead of crop actions.
    /// </summary>
    public bool checkXayDung;
    /// <summary>
    /// Seconds of construction left; xay counts it down, and xaynhanh sets it to zero.
    /// </summary>
    public int timeXayDung;
    public int idcongtrinh;
    [SerializeField] GameObject phaoHoa;
    [SerializeField] GameObject hieuunggieo;
    /// <summary>
    /// Set through checkUsd before placement; ButtonYes charges the USD price when true and the
    /// coin price otherwise.
    /// </summary>
    bool usd;
    /// <summary>
    /// True while a crop is in the ground; the tutorial tap path and the cayLon guard read it
    /// instead of the slot sprites.
    /// </summary>
    bool checkTrong;
    Vector3 posOld;
    Vector3 posNew;
    /// <summary>
    /// Time.time at press, compared at release to tell a tap (under 0.2 s) from a hold.
    /// </summary>
    float downTime;
    /// <summary>
    /// Handle of the latest cayLon step, kept so trongCay can stop a chain still running from an
    /// earlier crop.
    /// </summary>
    Coroutine lon;

    void Start()
    {
        // Rotation 2 is stored as a mirrored x scale, so the flip is applied again on load.
        if (PlayerPrefs.GetInt("quay" + gameObject.name) == 2)
        {
            transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
        }
        // No saved x means the object was just spawned and not yet confirmed: it starts in the
        // construction state and snaps to the grid through posNew. Placed objects are positioned
        // through posStart and get their sorting orders.
        if (!PlayerPrefs.HasKey("x" + gameObject.name))
        {
            checkXayDung = true;
            transform.position = Manager.instance.posNew(transform.position);
        }
        else
        {
            transform.position = Manager.instance.posStart(transform.position);
            SetOder();
            SetOderBuild();
        }
        timeXayDung = Manager.instance.ct.data[idcongtrinh].timexay;
        // An object still in move mode does not claim cells; ButtonYes marks them once the
        // placement is confirmed.
        if (!checkDiChuyen)
        {
            for (int x = 0; x < sizeX; x++)
            {
                for (int z = 0; z < sizeZ; z++)
                {
                    // Each footprint cell corner is turned into a world point and handed to
                    // Manager, which records that cell as occupied.
                    Vector2 pos = transform.TransformPoint(NodeToLocalPos(x, z));
                    Manager.instance.SetArray(pos);
                }
            }
        }
        LuuGame();
    }

    /// <summary>
    /// Restores a crop in progress from the three saved keys. Offline time is taken off the
    /// remaining seconds, so the crop either comes back ripe or resumes its per-second countdown.
    /// </summary>
    public void LuuGame()
    {
        if (PlayerPrefs.HasKey("timeodat" + gameObject.name))
        {
            // Child 6 is the marker shown on an empty plot; a saved crop means the plot is not
            // empty.
            transform.GetChild(6).gameObject.SetActive(false);
            idCay = PlayerPrefs.GetInt("idodat" + gameObject.name);
            timegoc = Manager.instance.ns.data[idCay].time;
            // Seconds since 1 January 2000 minus the time saved at the last tick, also across
            // New Year. Example: saved at day 10 12:00:00 (907200), now day 10 12:05:00 (907500)
            // gives 300.
            int hieu = (DateTime.Now - new DateTime(2000, 1, 1)).Days * 24 * 60 * 60 + DateTime.Now.Hour * 60 * 60 + DateTime.Now.Minute * 60 + DateTime.Now.Second - PlayerPrefs.GetInt("timethoat" + gameObject.name);
            // Enough time has passed offline: the crop is ripe at once, and the slot animators are
            // enabled to match the ripe state that cayLon would have set.
            if (hieu >= PlayerPrefs.GetInt("timeodat" + gameObject.name))
            {
                checkTrong = true;
                time = 0;
                for (int i = 0; i < transform.GetChild(1).childCount; i++)
                {
                    transform.GetChild(1).GetChild(i).GetComponent<Animator>().enabled = true;
                    transform.GetChild(1).GetChild(i).GetComponent<SpriteRenderer>().sprite = Manager.instance.ns.data[idCay].gd3;
                }
            }
            else
            {
                checkTrong = true;
                for (int i = 0; i < transform.GetChild(1).childCount; i++)
                {
                    // The young-stage sprite is set even when more than half the time has passed;
                    // the first cayLon tick switches to gd2 if time is at or below half of
                    // timegoc.
                    transform.GetChild(1).GetChild(i).GetComponent<SpriteRenderer>().sprite = Manager.instance.ns.data[idCay].gd1;
                }
                // Example: 300 s were saved and 120 s passed offline, so the countdown resumes at
                // 180.
                time = PlayerPrefs.GetInt("timeodat" + gameObject.name) - hieu;
                lon = StartCoroutine(cayLon());
            }
            // The fertilizer flag survives restarts, so its marker (child 5) is shown again.
            if (PlayerPrefs.GetInt("dungphanbon" + gameObject.name) == 1)
            {
                transform.GetChild(5).gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Records where and when the press began for the tap test in OnMouseUp. When the global "move"
    /// flag is 1, it starts the one-second hold that enters move mode; if the press is already in
    /// move mode, it locks the camera so the drag moves the object.
    /// </summary>
    void OnMouseDown()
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
        else
        {
            Manager.instance.LockCam();
        }
    }

    /// <summary>
    /// Only in move mode: the object follows the pointer, snapped through posNew, and the overlap
    /// test runs again only when the snapped cell actually changes.
    /// </summary>
    void OnMouseDrag()
    {
        if (checkDiChuyen)
        {
            Vector3 oldPos = transform.position;
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Vector3 newPos = Manager.instance.posNew(mousePos);
            transform.position = newPos;
            if (newPos != oldPos)
            {
                checkTrung();
            }
        }
    }

    /// <summary>
    /// Releasing before the one-second hold in diChuyen finishes cancels it, so a short press never
    /// enters move mode.
    /// </summary>
    void OnMouseUp()
    {
        if (!checkDiChuyen)
        {
            if (move != null)
            {
                StopCoroutine(move);
            }
        }
        Manager.instance.UnlockCam();
        posNew = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // A tap requires the pointer off the UI, under 0.2 world units of movement, under 0.2 s of
        // hold, and no object in move mode ("move" is set to 2 by BeginMove).
        if (!EventSystem.current.IsPointerOverGameObject(0) && Vector3.Distance(posOld, posNew) < 0.2f && Time.time - downTime < 0.2f && PlayerPrefs.GetInt("move") == 1)
        {
            // No "huongdan" key means the tutorial is not running, so every stage responds
            // normally.
            if (!PlayerPrefs.HasKey("huongdan"))
            {
                Manager.instance.MoveCam(transform.position);
                if (checkXayDung)
                {
                    if (timeXayDung > 0)
                    {
                        DialogTimeXay.instance.show(gameObject.name, transform.GetChild(1).position);
                        // Shows whole minutes and remaining seconds; 125 s gives 2 and 5 on either
                        // side of the colon.
                        DialogTimeXay.instance.txtTime.text = (timeXayDung / 60) + ":" + (timeXayDung % 60);
                        // Progress is elapsed over total build time: with a total of 60 and 15
                        // left, the fill is 0.75.
                        DialogTimeXay.instance.imgFill.fillAmount = (Manager.instance.ct.data[idcongtrinh].timexay - timeXayDung) * 1f / Manager.instance.ct.data[idcongtrinh].timexay;
                    }
                    else
                    {
                        // The build countdown has ended, so this tap is the completion tap, and it
                        // can happen only once because checkXayDung is cleared first.
                        checkXayDung = false;
                        StartCoroutine(HoanThanhXay());
                    }
                }
                else
                {
                    if (!checkDiChuyen)
                    {
                        transform.GetChild(1).GetComponent<Animator>().Play("ClickOb", -1, 0);
                        DialogUpgrade.instance.Chon(gameObject.name, DialogUpgrade.Loaitang.tangsanluong, 0, DialogUpgrade.Loai.congtrinh);
                        DialogInfo.instance.SelectOB(gameObject.name, DialogInfo.Loai.odat, idCay);
                        // A null sprite in the first crop slot marks an empty plot (ThuHoach
                        // clears it), so the planting dialog opens.
                        if (transform.GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().sprite == null)
                        {
                            DialogTrongNongSan.instance.HienDialogTrongNongSan(gameObject.name);
                        }
                        else
                        {
                            if (time > 0)
                            {
                                DialogXemTime.instance.Open(idCay, gameObject.name);
                                DialogXemTime.instance.txtTime.text = (time / 60) + ":" + (time % 60);
                                DialogXemTime.instance.imgFill.fillAmount = (timegoc - time) * 1f / timegoc;
                                // Skip price in gold is whole minutes left plus 2: 150 s left
                                // costs 4.
                                DialogXemTime.instance.vang = time / 60 + 2;
                                DialogXemTime.instance.txtCoinSkip.text = (time / 60 + 2).ToString();
                            }
                            else
                            {
                                ThuHoach();
                            }
                        }
                    }
                }
            }
            else
            {
                // While the tutorial runs, taps are handled only at steps 7, 8, 10 and 12, which
                // follow the same stages as above but add pointer hints. Unlike the normal path,
                // emptiness here is read from checkTrong.
                if (PlayerPrefs.GetInt("huongdan") == 7 || PlayerPrefs.GetInt("huongdan") == 8 || PlayerPrefs.GetInt("huongdan") == 10 || PlayerPrefs.GetInt("huongdan") == 12)
                {
                    Manager.instance.MoveCam(transform.position);
                    if (checkXayDung)
                    {
                        if (timeXayDung > 0)
                        {
                            DialogTimeXay.instance.show(gameObject.name, transform.GetChild(1).position);
                            DialogTimeXay.instance.txtTime.text = (timeXayDung / 60) + ":" + (timeXayDung % 60);
                            DialogTimeXay.instance.imgFill.fillAmount = (Manager.instance.ct.data[idcongtrinh].timexay - timeXayDung) * 1f / Manager.instance.ct.data[idcongtrinh].timexay;
                        }
                        else
                        {
                            checkXayDung = false;
                            // delayBanTay hides Manager's obj for a second while the completion
                            // animation plays.
                            StartCoroutine(delayBanTay());
                            StartCoroutine(HoanThanhXay());
                        }
                    }
                    else
                    {
                        if (!checkDiChuyen)
                        {
                            transform.GetChild(1).GetComponent<Animator>().Play("ClickOb", -1, 0);
                            DialogUpgrade.instance.Chon(gameObject.name, DialogUpgrade.Loaitang.tangsanluong, 0, DialogUpgrade.Loai.congtrinh);
                            DialogInfo.instance.SelectOB(gameObject.name, DialogInfo.Loai.odat, idCay);
                            if (!checkTrong)
                            {
                                if (PlayerPrefs.GetInt("huongdan") == 8)
                                {
                                    DialogTrongNongSan.instance.HienDialogTrongNongSan(gameObject.name);
                                    // At step 8 a hand points at the plant button inside the
                                    // dialog that was just opened.
                                    Manager.instance.SinhBanTayCanvas(GameObject.Find("DialogTrongNongSan/Detail/btnTrong").transform);
                                }
                            }
                            else
                            {
                                if (time > 0)
                                {
                                    DialogXemTime.instance.Open(idCay, gameObject.name);
                                    DialogXemTime.instance.txtTime.text = (time / 60) + ":" + (time % 60);
                                    DialogXemTime.instance.imgFill.fillAmount = (timegoc - time) * 1f / timegoc;
                                    DialogXemTime.instance.vang = time / 60 + 2;
                                    DialogXemTime.instance.txtCoinSkip.text = (time / 60 + 2).ToString();
                                    if (PlayerPrefs.GetInt("huongdan") == 10)
                                    {
                                        Manager.instance.SinhBanTayCanvas(GameObject.Find("DialogXemTime/bg/btnSkip").transform);
                                    }
                                }
                                else
                                {
                                    if (PlayerPrefs.GetInt("huongdan") == 12)
                                    {
                                        // At step 12 the camera moves to the object named NhaCho
                                        // after harvesting, one second later.
                                        StartCoroutine(delayNhaCho());
                                    }
                                    ThuHoach();
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Shrinks Manager's obj to zero scale for one second, then restores it to unit scale.
    /// </summary>
    IEnumerator delayBanTay()
    {
        Manager.instance.obj.transform.localScale = Vector3.zero;
        yield return new WaitForSeconds(1f);
        Manager.instance.obj.transform.localScale = Vector3.one;
    }
    IEnumerator delayNhaCho()
    {
        yield return new WaitForSeconds(1f);
        Manager.instance.MoveCam(GameObject.Find("NhaCho").transform.position);
        Manager.instance.SinhBanTay(GameObject.Find("NhaCho").transform.position);
    }

    void OnMouseUpAsButton()
    {
        EventSystem.current.IsPointerOverGameObject(0);
    }
    /// <summary>
    /// Upgrade: raises "level" by 1 and "levelupgrade" by 5, then sends the plot back through a
    /// full construction of timexay seconds. Child 4 goes back to its local origin because
    /// HoanThanhXay pushed it upward last time.
    /// </summary>
    public void nangCap()
    {
        timeXayDung = Manager.instance.ct.data[idcongtrinh].timexay;
        DialogTrongNongSan.instance.Close();
        checkXayDung = true;
        PlayerPrefs.SetInt("level" + gameObject.name, PlayerPrefs.GetInt("level" + gameObject.name) + 1);
        PlayerPrefs.SetInt("levelupgrade" + gameObject.name, PlayerPrefs.GetInt("levelupgrade" + gameObject.name) + 5);
        xayDung();
        transform.GetChild(4).localPosition = Vector3.zero;
        DialogMission.instance.checknvnangcap(0, "congtrinh");
        SetOderBuild();
        transform.GetChild(6).gameObject.SetActive(false);
    }
    /// <summary>
    /// Yield is the crop's sanluong plus the plot level, with +1 if fertilized and -1 if not: with
    /// sanluong 3 at level 2 that is 6 or 4. When the depot would overflow, only a message is shown
    /// and the ripe crop stays in place for a later tap.
    /// </summary>
    public void ThuHoach()
    {
        if (PlayerPrefs.GetInt("dungphanbon" + gameObject.name) == 1)
        {
            int slsp = Manager.instance.ns.data[idCay].sanluong + PlayerPrefs.GetInt("level" + gameObject.name) + 1;
            if (PlayerPrefs.GetInt("succhua") + slsp > PlayerPrefs.GetInt("succhuamax"))
            {
                Manager.instance.ThongBao("Không đủ chỗ trống trong kho!", "Not enough space in depot!","Tidak cukup ruang di depo!", transform.position);
            }
            else
            {
                Manager.instance.tangKho(slsp);
                Manager.instance.IconFlyExp(Manager.instance.ns.data[idCay].exp, transform.GetChild(1).position);
                GameObject effect = Instantiate(Manager.instance.ns.data[idCay].HieuungThuHoach, transform.GetChild(1).position, Quaternion.identity);
                Destroy(effect, 2);

                // Removing the three crop keys is what makes LuuGame treat the plot as empty on
                // the next load.
                PlayerPrefs.DeleteKey("idodat" + gameObject.name);
                PlayerPrefs.DeleteKey("timeodat" + gameObject.name);
                PlayerPrefs.DeleteKey("timethoat" + gameObject.name);

                for (int i = 0; i < transform.GetChild(1).childCount; i++)
                {
                    transform.GetChild(1).GetChild(i).GetComponent<Animator>().enabled = false;
                    transform.GetChild(1).GetChild(i).GetComponent<SpriteRenderer>().sprite = null;
                    // Slot scale is reset because the ripe-state animator may have left it changed
                    // when it was disabled.
                    transform.GetChild(1).GetChild(i).localScale = Vector3.one;
                }
                checkTrong = false;
                PlayerPrefs.SetInt("slnongsan" + idCay, PlayerPrefs.GetInt("slnongsan" + idCay) + slsp);
                DialogMission.instance.checknvThuHoach(idCay, "nongsan", slsp);

                // Only the fertilized branch hides the marker; the "dungphanbon" flag itself is
                // cleared in trongCay when the next crop is planted.
                transform.GetChild(5).gameObject.SetActive(false);
                DialogDonHang.instance.CheckDonHang();
                btnSetting.instance.thuHoach();
                transform.GetChild(6).gameObject.SetActive(true);
            }
        }
        else
        {
            // Unfertilized yield: sanluong + level - 1, so a level 1 plot yields exactly sanluong.
            int slsp = Manager.instance.ns.data[idCay].sanluong + PlayerPrefs.GetInt("level" + gameObject.name) - 1;
            if (PlayerPrefs.GetInt("succhua") + slsp > PlayerPrefs.GetInt("succhuamax"))
            {
                Manager.instance.ThongBao("Không đủ chỗ trống trong kho!", "Not enough space in depot!", "Tidak cukup ruang di depo!", transform.position);
            }
            else
            {
                Manager.instance.tangKho(slsp);
                Manager.instance.IconFlyExp(Manager.instance.ns.data[idCay].exp, transform.GetChild(1).position);
                GameObject effect = Instantiate(Manager.instance.ns.data[idCay].HieuungThuHoach, transform.GetChild(1).position, Quaternion.identity);
                Destroy(effect, 2);

                PlayerPrefs.DeleteKey("idodat" + gameObject.name);
                PlayerPrefs.DeleteKey("timeodat" + gameObject.name);
                PlayerPrefs.DeleteKey("timethoat" + gameObject.name);

                for (int i = 0; i < transform.GetChild(1).childCount; i++)
                {
                    transform.GetChild(1).GetChild(i).GetComponent<Animator>().enabled = false;
                    transform.GetChild(1).GetChild(i).GetComponent<SpriteRenderer>().sprite = null;
                    transform.GetChild(1).GetChild(i).localScale = Vector3.one;
                }
                checkTrong = false;
                PlayerPrefs.SetInt("slnongsan" + idCay, PlayerPrefs.GetInt("slnongsan" + idCay) + slsp);
                DialogMission.instance.checknvThuHoach(idCay, "nongsan", slsp);

                DialogDonHang.instance.CheckDonHang();
                btnSetting.instance.thuHoach();
                transform.GetChild(6).gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Plants crop id if the player's USD covers its giamua price. It sets the countdown to the
    /// crop's full time and starts both the staggered sowing animation and the per-second growth
    /// chain. The button click sound runs whether or not the purchase succeeded.
    /// </summary>
    public void trongCay(int id)
    {
        if(PlayerPrefs.GetInt("huongdan") == 9)
        {
            StartCoroutine(delayHdTrongCay());
        }
        if (PlayerPrefs.GetInt("usd") >= Manager.instance.ns.data[id].giamua)
        {
            transform.GetChild(6).gameObject.SetActive(false);
            Manager.instance.TangUsd(-Manager.instance.ns.data[id].giamua);
            if(PlayerPrefs.GetInt("huongdan") == 9)
            {
                // The tutorial closes the planting dialog through dong rather than Close.
                DialogTrongNongSan.instance.dong();
            }
            else
            {
                DialogTrongNongSan.instance.Close();
            }
            idCay = id;
            timegoc = Manager.instance.ns.data[idCay].time;
            time = timegoc;
            checkTrong = true;
            StartCoroutine(trong());
            // A chain still waiting from the crop harvested just before (after a gold skip) must
            // not tick the new crop too.
            if (lon != null)
            {
                StopCoroutine(lon);
            }
            lon = StartCoroutine(cayLon());
            // A new crop always starts unfertilized, whatever the previous one had.
            PlayerPrefs.SetInt("dungphanbon" + gameObject.name, 0);
        }
        else
        {
            DialogTrongNongSan.instance.Close();
            Manager.instance.ThongBaoCanvas("Không đủ tiền!", "Not enough money","Tidak cukup uang");
        }
        btnSetting.instance.click();
    }
    /// <summary>
    /// Points the tutorial hand at the plot three seconds after planting at step 9.
    /// </summary>
    IEnumerator delayHdTrongCay()
    {
        yield return new WaitForSeconds(3f);
        Manager.instance.SinhBanTay(transform.GetChild(1).position);
    }
    /// <summary>
    /// Sows the slots one after another, 0.2 s apart, so a plot with 4 slots takes 0.8 s. Each slot
    /// gets a produce animation, a short-lived seeding effect and the young-stage sprite.
    /// </summary>
    IEnumerator trong()
    {
        for (int i = 0; i < transform.GetChild(1).childCount; i++)
        {
            Manager.instance.SinhAnimNongSan(Manager.instance.ns.data[idCay].iconsanpham, transform.GetChild(1).GetChild(i).position);
            yield return new WaitForSeconds(0.2f);
            GameObject obj = Instantiate(hieuunggieo,transform.GetChild(1).GetChild(i).position,Quaternion.identity);
            transform.GetChild(1).GetChild(i).GetComponent<SpriteRenderer>().sprite = Manager.instance.ns.data[idCay].gd1;
            Destroy(obj, 2);
        }
    }
    /// <summary>
    /// Reached only when the press lasts one full second. Move mode then starts and the footprint
    /// cells are freed, so the object does not collide with itself in checkTrung while it is
    /// dragged.
    /// </summary>
    IEnumerator diChuyen()
    {
        yield return new WaitForSeconds(1f);
        BeginMove();
        for (int x = 0; x < sizeX; x++)
        {
            for (int z = 0; z < sizeZ; z++)
            {
                Vector2 pos = transform.TransformPoint(NodeToLocalPos(x, z));
                Manager.instance.RemoveArray(pos);
            }
        }
    }
    /// <summary>
    /// Enters move mode. Setting the global "move" flag to 2 blocks other long presses and taps,
    /// and the dialog buttons are wired to this object. The plot moves to the "canvas" sorting
    /// layer so it draws above the map while dragged, and the rotation is saved for ButtonNo.
    /// </summary>
    public void BeginMove()
    {
        PlayerPrefs.SetInt("move", 2);
        DialogMove.instance.Open();
        DialogMove.instance.posOld = transform.position;
        quayCu = PlayerPrefs.GetInt("quay" + gameObject.name);
        DialogMove.instance.btnYes.onClick.AddListener(ButtonYes);
        DialogMove.instance.btnNo.onClick.AddListener(ButtonNo);
        DialogMove.instance.btnDelete.interactable = true;
        DialogMove.instance.btnDelete.onClick.AddListener(ButtonDelete);
        DialogMove.instance.btnRotate.onClick.AddListener(ButtonRotate);
        // Child 0 holds the footprint tiles, which ChuyenMauDo and maubt tint.
        transform.GetChild(0).gameObject.SetActive(true);
        checkDiChuyen = true;
        Manager.instance.LockCam();
        Manager.instance.BatLuoi();
        transform.GetChild(1).GetComponent<SpriteRenderer>().sortingLayerName = "canvas";
        transform.GetChild(1).GetComponent<SpriteRenderer>().sortingOrder = 1;
        transform.GetChild(6).gameObject.SetActive(false);
    }

    /// <summary>
    /// Confirms the placement. It marks the footprint cells, and on the first confirm (no "x" key
    /// yet) it pays the price and workers, sets level 1 and default rotation, and starts
    /// construction. Saving x and y comes last, so the first-time branch runs only once.
    /// </summary>
    public void ButtonYes()
    {
        DialogMove.instance.Close();
        Manager.instance.TatLuoi();
        transform.GetChild(0).gameObject.SetActive(false);
        // The world z is flattened to 0 before the cells are marked and the position is saved.
        transform.position = new Vector3(transform.position.x, transform.position.y,0);
        checkDiChuyen = false;
        for (int x = 0; x < sizeX; x++)
        {
            for (int z = 0; z < sizeZ; z++)
            {
                Vector2 pos = transform.TransformPoint(NodeToLocalPos(x, z));
                Manager.instance.SetArray(pos);
            }
        }
        if (!PlayerPrefs.HasKey("x" + gameObject.name))
        {
            PlayerPrefs.SetInt("slcongtrinh" + idcongtrinh, PlayerPrefs.GetInt("slcongtrinh" + idcongtrinh) + 1);
            PlayerPrefs.SetInt("level" + gameObject.name, 1);
            PlayerPrefs.SetInt("levelupgrade" + gameObject.name, 1);
            if (usd)
            {
                Manager.instance.TangUsd(-Manager.instance.ct.data[idcongtrinh].giamuausd);
            }
            else
            {
                Manager.instance.TangCoin(-Manager.instance.ct.data[idcongtrinh].giamuacoin);
            }
            Manager.instance.tangCongNhan(-Manager.instance.ct.data[idcongtrinh].congnhan);
            DialogMission.instance.checknvXaydung(idcongtrinh, "congtrinh");
            if (!PlayerPrefs.HasKey("quay" + gameObject.name))
            {
                PlayerPrefs.SetInt("quay" + gameObject.name, 1);
            }
            Manager.instance.IconFlyExp(5, transform.GetChild(1).position);
            if (checkXayDung)
            {
                xayDung();
            }
        }
        else
        {
            // For a plot that was already placed, the empty-plot marker follows whether the first
            // slot holds a crop.
            if (transform.GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().sprite == null)
            {
                transform.GetChild(6).gameObject.SetActive(true);
            }
            else
            {
                transform.GetChild(6).gameObject.SetActive(false);
            }
        }
        // Only x and y are saved; Start passes the stored position through posStart on load.
        PlayerPrefs.SetFloat("x" + gameObject.name, transform.position.x);
        PlayerPrefs.SetFloat("y" + gameObject.name, transform.position.y);
        SetOder();
        SetOderBuild();
        if(PlayerPrefs.GetInt("huongdan") == 5)
        {
            StartCoroutine(delayHdMoRong());
        }
    }
    /// <summary>
    /// Tutorial step 5: a second after confirming, points at the expansion icon and moves the
    /// camera to the tile being cleared.
    /// </summary>
    IEnumerator delayHdMoRong()
    {
        yield return new WaitForSeconds(1f);
        Manager.instance.SinhBanTay(GameObject.Find("icon_morong (13)").transform.position);
        Manager.instance.MoveCam(GameObject.Find("OCayRung (13)").transform.position);
    }
    public void checkUsd(bool check)
    {
        usd = check;
    }
    /// <summary>
    /// Finishes construction on the next xay tick: 0 drops to -1 there and the done branch runs.
    /// </summary>
    public void xaynhanh()
    {
        timeXayDung = 0;
    }
    /// <summary>
    /// Cancels move mode outside the tutorial. A placed object goes back to its saved rotation and
    /// position and marks its cells again. A new object is destroyed, and since payment happens
    /// only in ButtonYes, nothing was charged.
    /// </summary>
    public void ButtonNo()
    {
        if (!PlayerPrefs.HasKey("huongdan"))
        {
            if (PlayerPrefs.HasKey("x" + gameObject.name))
            {
                // Rotation is stored as a mirrored scale, so a changed value is undone by flipping
                // once more.
                if (PlayerPrefs.GetInt("quay" + gameObject.name) != quayCu)
                {
                    transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
                    PlayerPrefs.SetInt("quay" + gameObject.name, quayCu);
                }
                DialogMove.instance.Close();
                Manager.instance.TatLuoi();
                transform.position = DialogMove.instance.posOld;
                transform.GetChild(0).gameObject.SetActive(false);
                checkDiChuyen = false;
                for (int x = 0; x < sizeX; x++)
                {
                    for (int z = 0; z < sizeZ; z++)
                    {
                        Vector2 pos = transform.TransformPoint(NodeToLocalPos(x, z));
                        Manager.instance.SetArray(pos);
                    }
                }
                SetOder();
                if (transform.GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().sprite == null)
                {
                    transform.GetChild(6).gameObject.SetActive(true);
                }
                else
                {
                    transform.GetChild(6).gameObject.SetActive(false);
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
    /// <summary>
    /// A placed object asks for confirmation through DialogPhaHuy first; an unconfirmed one is
    /// removed at once, as in ButtonNo.
    /// </summary>
    public void ButtonDelete()
    {
        if (!PlayerPrefs.HasKey("huongdan"))
        {
            if (PlayerPrefs.HasKey("x" + gameObject.name))
            {
                DialogPhaHuy.instance.HienThongTin(DialogPhaHuy.Loai.congtrinh, idcongtrinh, gameObject.name);
            }
            else
            {
                DialogMove.instance.Close();
                Manager.instance.TatLuoi();
                Destroy(gameObject);
            }
        }
    }
    /// <summary>
    /// Removes the placed object and refunds its USD price minus 10 and its workers plus level - 1:
    /// price 50, 2 workers, level 3 returns 40 USD and 4 workers. Reached through the delete button
    /// after a long press, diChuyen has already freed the cells, so none are released here.
    /// </summary>
    public void DestroyOb()
    {
        PlayerPrefs.DeleteKey("x" + gameObject.name);
        DialogPhaHuy.instance.Close();
        Manager.instance.TangUsd(Manager.instance.ct.data[idcongtrinh].giamuausd - 10);
        Manager.instance.tangCongNhan(Manager.instance.ct.data[idcongtrinh].congnhan + PlayerPrefs.GetInt("level" + gameObject.name) - 1);
        DialogMove.instance.Close();
        Manager.instance.TatLuoi();
        Destroy(gameObject);
    }

    /// <summary>
    /// Toggles between rotation 1 and 2 by mirroring the x scale. The mirrored footprint covers
    /// other cells, so the overlap is tested again.
    /// </summary>
    public void ButtonRotate()
    {
        if (PlayerPrefs.GetInt("quay" + gameObject.name) != 2)
        {
            PlayerPrefs.SetInt("quay" + gameObject.name, 2);
        }
        else
        {
            PlayerPrefs.SetInt("quay" + gameObject.name, 1);
        }
        transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
        checkTrung();
    }

    /// <summary>
    /// Marks the plot as fertilized for the next harvest and shows the marker; ThuHoach reads the
    /// flag to add 2 to the yield.
    /// </summary>
    public void DungPhanBon()
    {
        PlayerPrefs.SetInt("dungphanbon" + gameObject.name, 1);
        transform.GetChild(5).gameObject.SetActive(true);
        Manager.instance.SinhAnimThuNho(Manager.instance.mangSpNhaMay[19], transform.GetChild(1).position);
    }
    /// <summary>
    /// Gold skip: the running cayLon chain wakes from its wait, drops time from 0 to -1, and sets
    /// the ripe sprites. A tap before that tick already sees time 0 and harvests.
    /// </summary>
    public void DungVangQuaNhanh()
    {
        time = 0;
        Manager.instance.buff(transform.position);
        if (PlayerPrefs.GetInt("huongdan") == 11)
        {
            Manager.instance.SinhBanTay(transform.GetChild(1).position);
        }
    }
    /// <summary>
    /// One growth step, chained by starting itself again each second. The open time dialog is
    /// refreshed only for the plot stored in "chonodat". After each tick it saves the crop id,
    /// remaining time and a timestamp, which LuuGame needs to take offline time into account.
    /// </summary>
    IEnumerator cayLon()
    {
        if (PlayerPrefs.GetString("chonodat") == gameObject.name)
        {
            DialogXemTime.instance.vang = time / 60 + 2;
            DialogXemTime.instance.txtCoinSkip.text = (time / 60 + 2).ToString();

            DialogXemTime.instance.txtTime.text = (time / 60) + ":" + (time % 60);
            DialogXemTime.instance.imgFill.fillAmount = (timegoc - time) * 1f / timegoc;
        }
        yield return new WaitForSeconds(1f);
        // A plot harvested during this wait (after a gold skip) is empty: nothing is left to grow.
        if (!checkTrong) yield break;
        time--;
        PlayerPrefs.SetInt("idodat" + gameObject.name, idCay);
        PlayerPrefs.SetInt("timeodat" + gameObject.name, time);
        PlayerPrefs.SetInt("timethoat" + gameObject.name, (DateTime.Now - new DateTime(2000, 1, 1)).Days * 24 * 60 * 60 + DateTime.Now.Hour * 60 * 60 + DateTime.Now.Minute * 60 + DateTime.Now.Second);
        // Remaining time is normally at most timegoc, so this branch runs only if time was set
        // above the crop's full duration.
        if (time > timegoc)
        {
            for (int i = 0; i < transform.GetChild(1).childCount; i++)
            {
                transform.GetChild(1).GetChild(i).GetComponent<SpriteRenderer>().sprite = Manager.instance.ns.data[idCay].gd1;
            }
        }
        // Middle stage covers the second half of growth: with timegoc 120, gd2 shows from 60 down
        // to 1.
        if (time <= timegoc / 2 && time > 0)
        {
            for (int i = 0; i < transform.GetChild(1).childCount; i++)
            {
                transform.GetChild(1).GetChild(i).GetComponent<SpriteRenderer>().sprite = Manager.instance.ns.data[idCay].gd2;
            }
        }
        // Storing each new step in lon keeps the handle current, so trongCay can stop the chain at
        // any point.
        if (time > 0)
        {
            lon = StartCoroutine(cayLon());
        }
        else
        {
            for (int i = 0; i < transform.GetChild(1).childCount; i++)
            {
                transform.GetChild(1).GetChild(i).GetComponent<Animator>().enabled = true;
                transform.GetChild(1).GetChild(i).GetComponent<SpriteRenderer>().sprite = Manager.instance.ns.data[idCay].gd3;
            }
        }
    }

    /// <summary>
    /// Draws the footprint in the editor: sizeX + 1 lines along one axis and sizeZ + 1 along the
    /// other, through the cell corners.
    /// </summary>
    void OnDrawGizmos()
    {
        if (showGrid)
        {
            Gizmos.color = gizmosColor;
            for (int x = 0; x <= sizeX; x++)
            {
                var start = NodeToLocalPos(x, 0);
                var end = NodeToLocalPos(x, sizeZ);
                Gizmos.DrawLine(transform.TransformPoint(start), transform.TransformPoint(end));
            }
            for (int z = 0; z <= sizeZ; z++)
            {
                var start = NodeToLocalPos(0, z);
                var end = NodeToLocalPos(sizeX, z);
                Gizmos.DrawLine(transform.TransformPoint(start), transform.TransformPoint(end));
            }
        }
    }

    /// <summary>
    /// Projects grid corner (nodeX, nodeZ) to local space: sideways by (x - z) and upward by (x +
    /// z) * W_H_RATE, scaled by 0.01. With cellSize 64 and W_H_RATE 0.5, node (1,0) maps to (0.64,
    /// 0.32) and node (0,1) to (-0.64, 0.32). Because y is 0, the Y_CORRECT term adds nothing.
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
    /// Inverts NodeToLocalPos: local x * 100 gives x - z, and subtracting that times W_H_RATE from
    /// local y * 100 leaves 2z * W_H_RATE. Tracing (0.64, 0.32) with cellSize 64 and W_H_RATE 0.5:
    /// x = 64, z = 0, nodeX = 64 / 64 = 1, nodeZ = 0.
    /// </summary>
    public Vector2 FindNodeInMaps(Vector3 target)
    {
        Vector2 localTarget = transform.InverseTransformPoint(target);

        float x = localTarget.x * 100;
        int z = Mathf.RoundToInt((localTarget.y * 100 - x * W_H_RATE) / (2 * W_H_RATE));
        // The sum x + z recovers the unprojected x, and both divisions by cellSize are integer
        // divisions.
        int nodeX = Mathf.FloorToInt(Mathf.RoundToInt(x + z) / (cellSize));
        int nodeZ = Mathf.FloorToInt(z / (cellSize));
        return new Vector2(nodeX, nodeZ);
    }

    /// <summary>
    /// Like NodeToLocalPos but shifted by half a cell (integer half when cellSize is an int),
    /// giving the cell centre. checkTrung samples centres so each lookup falls inside one cell
    /// rather than on a shared corner.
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
    /// <summary>
    /// Occupied target: the confirm button is disabled and the footprint tiles turn red, so an
    /// overlapping placement cannot be confirmed.
    /// </summary>
    public void ChuyenMauDo()
    {
        DialogMove.instance.btnYes.interactable = false;
        for (int i = 0; i < transform.GetChild(0).childCount; i++)
        {
            transform.GetChild(0).GetChild(i).GetComponent<SpriteRenderer>().color = new Color32(203, 0, 0, 255);
        }
    }
    public void maubt()
    {
        DialogMove.instance.btnYes.interactable = true;
        for (int i = 0; i < transform.GetChild(0).childCount; i++)
        {
            transform.GetChild(0).GetChild(i).GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 255);
        }
    }
    /// <summary>
    /// Tests each footprint cell centre against Manager's occupancy array, where 1 means taken. Any
    /// hit turns the footprint red; only a fully free footprint restores the normal colour and
    /// re-enables confirm.
    /// </summary>
    public void checkTrung()
    {
        int soluongTrung = 0;
        for (int x = 0; x < sizeX; x++)
        {
            for (int z = 0; z < sizeZ; z++)
            {
                Vector2 pos = transform.TransformPoint(NodeToCenterLocalPos(x, z));
                Vector2 node = Manager.instance.FindNodeInMaps(pos);
                if (Manager.instance.myArray[(int)node.x, (int)node.y] == 1)
                {
                    soluongTrung++;
                    ChuyenMauDo();
                }
            }
        }
        if (soluongTrung == 0)
        {
            maubt();
        }
    }
    /// <summary>
    /// Starts construction: the plot (child 1) is hidden and the construction sprites (child 2) are
    /// shown. While the tutorial runs, the build is shortened to 5 s whatever the building's
    /// timexay.
    /// </summary>
    public void xayDung()
    {
        if(PlayerPrefs.HasKey("huongdan"))
        {
            timeXayDung = 5;
        }
        transform.GetChild(1).gameObject.SetActive(false);
        transform.GetChild(2).gameObject.SetActive(true);
        StartCoroutine(xay());
        btnSetting.instance.xaynha();
    }

    /// <summary>
    /// Counts the build down once per second, refreshing the timer dialog only when it is showing
    /// this object ("hientimexay"). At zero or below, it swaps child 2 for the finished sprites
    /// (child 3) and the rising object (child 4) and waits for the completion tap.
    /// </summary>
    IEnumerator xay()
    {
        yield return new WaitForSeconds(1f);
        timeXayDung--;
        if (PlayerPrefs.GetString("hientimexay") == gameObject.name)
        {
            DialogTimeXay.instance.txtTime.text = (timeXayDung / 60) + ":" + (timeXayDung % 60);
            DialogTimeXay.instance.imgFill.fillAmount = (Manager.instance.ct.data[idcongtrinh].timexay - timeXayDung) * 1f / Manager.instance.ct.data[idcongtrinh].timexay;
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
        }
    }

    /// <summary>
    /// Completion tap: fireworks appear one unit above child 4, the plot is shown again, and child
    /// 4 is raised by 0.01 each step for about two seconds before being hidden. Each wait resumes
    /// on a frame, so the total rise depends on frame rate.
    /// </summary>
    IEnumerator HoanThanhXay()
    {
        transform.GetChild(6).gameObject.SetActive(true);
        btnSetting.instance.nhamoi();
        Instantiate(phaoHoa, new Vector3(transform.GetChild(4).position.x, transform.GetChild(4).position.y + 1, 0), Quaternion.identity);
        transform.GetChild(3).gameObject.SetActive(false);
        transform.GetChild(1).gameObject.SetActive(true);

        float time1 = Time.time;
        float time2 = Time.time;
        while (time2 - time1 < 2)
        {
            time2 = Time.time;
            yield return new WaitForSeconds(0.01f);
            transform.GetChild(4).transform.position = new Vector3(transform.GetChild(4).position.x, transform.GetChild(4).position.y + 0.01f, 0);
        }
        transform.GetChild(4).gameObject.SetActive(false);

        // Hides child 3 again in case it was reactivated during the two-second rise.
        if (transform.GetChild(3).gameObject.activeInHierarchy)
        {
            transform.GetChild(3).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Depth sorts by screen height: order is (40 - y) * 100, so lower objects draw in front; y =
    /// 2.5 gives 3750. Crop slots get one more than the plot so they sit on top. The layer returns
    /// to "Default", undoing the "canvas" layer set in BeginMove.
    /// </summary>
    public void SetOder()
    {
        Vector3 pos = transform.GetChild(1).position;
        transform.GetChild(1).GetComponent<SpriteRenderer>().sortingOrder = Mathf.RoundToInt((40 - pos.y) * 100);
        for (int i = 0; i < transform.GetChild(1).childCount; i++)
        {
            transform.GetChild(1).GetChild(i).GetComponent<SpriteRenderer>().sortingOrder = Mathf.RoundToInt((40 - pos.y) * 100) + 1;
        }
        transform.GetChild(1).GetComponent<SpriteRenderer>().sortingLayerName = "Default";
    }
    /// <summary>
    /// Gives the construction and finished sprites the plot's own sort order, based on child 1's
    /// position so the whole stack shares one depth. The construction child named "4" keeps its own
    /// order.
    /// </summary>
    public void SetOderBuild()
    {
        Vector3 pos = transform.GetChild(1).position;
        for (int i = 0; i < transform.GetChild(2).childCount; i++)
        {
            if (transform.GetChild(2).GetChild(i).name != "4")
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
