/*
 * Runs one placeable animal pen on an isometric grid. The pen is saved in PlayerPrefs under keys
 * suffixed with the GameObject name, so each instance needs a unique name. A pen moves through a
 * build countdown (xayDung, xay, HoanThanhXay) and then cycles through the saved states "doi",
 * "an" and "thuhoach": choVatNuoiAn spends food, ChoAn counts down once per second, and thuHoach
 * stores the output. Long-pressing starts a move through DialogMove, which frees the pen's cells
 * in Manager's grid. The move ends in ButtonYes, ButtonNo or ButtonDelete, and ButtonYes and
 * ButtonNo write the cells back. Child indices 0 to 7 of the transform are fixed roles: the
 * footprint, the building, the build stage, the finished stage, the rising marker, the animals,
 * the harvest marker and the idle marker.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ChuongVatNuoi : MonoBehaviour {
    /// <summary>
    /// Only ever multiplied by y, which is always 0 in the conversion methods, so it does not
    /// change their results.
    /// </summary>
    float Y_CORRECT = Mathf.Cos(-30 * Mathf.Deg2Rad) * Mathf.Sqrt(2);
    [SerializeField] Color gizmosColor;
    /// <summary>
    /// Footprint in grid cells along the two isometric axes. Every loop over the occupied cells
    /// runs i below sizeX and j below sizeZ.
    /// </summary>
    [SerializeField] int sizeX, sizeZ;
    [SerializeField] bool showGrid;
    [SerializeField] int cellSize;
    /// <summary>
    /// Vertical squash of the isometric projection, applied to (x + z) in NodeToLocalPos and
    /// inverted in FindNodeInMaps.
    /// </summary>
    [SerializeField] float W_H_RATE;
    /// <summary>
    /// Handle to the long-press coroutine, kept so that OnMouseUp can cancel it before the
    /// one-second delay ends.
    /// </summary>
    private Coroutine move;
    /// <summary>
    /// checkDiChuyen is true while the pen is being dragged and its cells are not in the grid.
    /// checkXayDung is true while construction is pending or not yet confirmed by a tap.
    /// </summary>
    public bool checkDiChuyen, checkXayDung;
    /// <summary>
    /// Facing saved when a move begins, so that ButtonNo can undo rotations made during the move.
    /// </summary>
    int quayCu;
    public int timeXayDung;
    public int idchuong;
    [SerializeField] GameObject phaoHoa;
    /// <summary>
    /// timean is the number of feeding seconds left. timegoc is the full feeding duration, used as
    /// the denominator of the progress fill.
    /// </summary>
    public int timean, timegoc;
    /// <summary>
    /// Chooses the currency ButtonYes charges for a first placement: true charges giamuausd and
    /// false charges giamuacoin. It is set through checkUsd.
    /// </summary>
    bool usd;
    /// <summary>
    /// Guard held for three seconds by amthanh, so that rapid taps play the pen sound only once.
    /// </summary>
    bool sound;
    /// <summary>
    /// A saved facing of 2 is shown by mirroring X. A pen with no saved "x" key is new: it snaps to
    /// the grid, starts in the building state and hides the idle marker. A saved pen shows its
    /// animals and restores its sorting orders. The pen enters the grid only when it is not spawned
    /// in move mode.
    /// </summary>
    void Start() {
        if(PlayerPrefs.GetInt("quay" + gameObject.name) == 2) {
            transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
        }
        if (!PlayerPrefs.HasKey("x" + gameObject.name)) {
            checkXayDung = true;
            transform.position = Manager.instance.posNew(transform.position);
            transform.GetChild(7).gameObject.SetActive(false);
        } else {
            transform.GetChild(5).gameObject.SetActive(true);
            transform.position = Manager.instance.posStart(transform.position);
            SetOder();
            SetOderBuild();
        }

        timeXayDung = Manager.instance.vn.data[idchuong].timexay;

        if (!checkDiChuyen) {
            for (int i = 0; i < sizeX; i++) {
                for (int j = 0; j < sizeZ; j++) {
                    Vector2 pos = transform.TransformPoint(NodeToLocalPos(i, j));
                    Manager.instance.SetArray(pos);
                }
            }
        }

        LuuGame();
    }
    /// <summary>
    /// Restores or initialises the saved state. A first run stores "doi". Otherwise the animations
    /// and markers are rebuilt from the state, and an "an" state is fast-forwarded by the real time
    /// elapsed since the last saved tick.
    /// </summary>
    public void LuuGame() {
        if (!PlayerPrefs.HasKey("trangthai" + gameObject.name)) {
            PlayerPrefs.SetString("trangthai" + gameObject.name, "doi");
        } else {
            if (PlayerPrefs.GetString("trangthai" + gameObject.name) == "doi") {
                for (int i = 0; i < transform.GetChild(5).childCount; i++) {
                    transform.GetChild(5).GetChild(i).GetComponent<Spine.Unity.SkeletonAnimation>().AnimationName = "doi";
                }
                transform.GetChild(7).gameObject.SetActive(true);
            }
            if (PlayerPrefs.GetString("trangthai" + gameObject.name) == "thuhoach") {
                for (int i = 0; i < transform.GetChild(5).childCount; i++) {
                    transform.GetChild(5).GetChild(i).GetComponent<Spine.Unity.SkeletonAnimation>().AnimationName = "thuhoach";
                }
                transform.GetChild(6).gameObject.SetActive(true);
                transform.GetChild(7).gameObject.SetActive(false);
            }
            if (PlayerPrefs.GetString("trangthai" + gameObject.name) == "an") {
                // Seconds since 1 January 2000, built from whole days, hour, minute and second.
                // Day 2 at 01:00:05 gives 2*86400 + 3600 + 5 = 176405. The value is compared with
                // the stamp ChoAn saves each tick.
                int timehientai = (System.DateTime.Now - new System.DateTime(2000, 1, 1)).Days * 24 * 60 * 60 + System.DateTime.Now.Hour * 60 * 60 + System.DateTime.Now.Minute * 60 + System.DateTime.Now.Second;
                // Elapsed seconds since the stamp ChoAn last saved. If 120 seconds were left and
                // 50 have passed, timean becomes 70 and the countdown resumes. After 130 seconds
                // the pen goes straight to "thuhoach".
                int hieu = timehientai - PlayerPrefs.GetInt("timevatnuoithoat" + gameObject.name);
                if (hieu >= PlayerPrefs.GetInt("timevatnuoi" + gameObject.name)) {
                    timean = 0;
                    for (int i = 0; i < transform.GetChild(5).childCount; i++) {
                        transform.GetChild(5).GetChild(i).GetComponent<Spine.Unity.SkeletonAnimation>().AnimationName = "thuhoach";
                    }
                    transform.GetChild(6).gameObject.SetActive(true);
                    PlayerPrefs.SetString("trangthai" + gameObject.name, "thuhoach");
                } else {
                    timegoc = Manager.instance.vn.data[idchuong].time;
                    timean = PlayerPrefs.GetInt("timevatnuoi" + gameObject.name) - hieu;
                    for (int i = 0; i < transform.GetChild(5).childCount; i++) {
                        transform.GetChild(5).GetChild(i).GetComponent<Spine.Unity.SkeletonAnimation>().AnimationName = "an";
                    }
                    StartCoroutine(ChoAn());
                }
                transform.GetChild(7).gameObject.SetActive(false);
            }
        }
    }
    float downTime;
    Vector3 posOld;
    Vector3 posNew;
    /// <summary>
    /// Records where and when the press started, for tap detection in OnMouseUp. When not moving
    /// and moving is allowed ("move" is 1), starts the one-second long-press timer. While already
    /// moving, the camera is locked so that dragging moves the pen instead of panning.
    /// </summary>
    void OnMouseDown() {
        posOld = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        downTime = Time.time;
        if (!checkDiChuyen) {
            if (PlayerPrefs.GetInt("move") == 1) {
                move = StartCoroutine(diChuyen());
            }
        } else {
            Manager.instance.LockCam();
        }
    }
    /// <summary>
    /// Snaps the pen to the grid position under the pointer. The overlap check and the tutorial
    /// hint run only when the snapped cell actually changes, not on every frame of the drag.
    /// </summary>
    private void OnMouseDrag() {
        if (checkDiChuyen) {
            Vector3 oldPos = transform.position;
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Vector3 newPos = Manager.instance.posNew(mousePos);
            transform.position = newPos;
            if (newPos != oldPos) {
                checkTrung();
                if (PlayerPrefs.GetInt("huongdan") == 28) {
                    Manager.instance.SinhBanTayCanvas(GameObject.Find("DialogDiChuyen/btnYes").transform);
                }
            }
        }
    }
    /// <summary>
    /// A release before diChuyen's one-second wait cancels the move. The release counts as a tap
    /// only if it is not over UI, the pointer moved less than 0.2 world units and the press lasted
    /// under 0.2 seconds.
    /// </summary>
    void OnMouseUp() {
        if (!checkDiChuyen) {
            if (move != null) {
                StopCoroutine(move);
            }
        }
        Manager.instance.UnlockCam();
        posNew = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        if (!EventSystem.current.IsPointerOverGameObject(0) && Vector3.Distance(posOld, posNew) < 0.2f) {
            if (Time.time - downTime < 0.2f) {
                if (PlayerPrefs.GetInt("move") == 1) {
                    // Without a "huongdan" key, taps run the normal flow. With the key, taps are
                    // handled only when its value is 30, and that branch repeats the same flow
                    // with extra hint steps.
                    if (!PlayerPrefs.HasKey("huongdan")) {
                        Manager.instance.MoveCam(transform.position);
                        if (checkXayDung) {
                            // While timeXayDung is above 0 the tap shows progress. For example, a
                            // timexay of 60 with 45 seconds left gives "0:45" and a fill of 15/60
                            // = 0.25. Seconds are not zero-padded. Once the timer reaches 0 or
                            // below, the tap confirms completion instead.
                            if (timeXayDung > 0) {
                                DialogTimeXay.instance.show(gameObject.name, transform.GetChild(1).position);
                                DialogTimeXay.instance.txtTime.text = (timeXayDung / 60) + ":" + (timeXayDung % 60);
                                DialogTimeXay.instance.imgFill.fillAmount = (float)(Manager.instance.vn.data[idchuong].timexay - timeXayDung) / Manager.instance.vn.data[idchuong].timexay;
                            } else {
                                checkXayDung = false;
                                StartCoroutine(HoanThanhXay());
                                return;
                            }
                        } else {
                            transform.GetChild(1).GetComponent<Animator>().Play("ClickOb", -1, 0);
                            DialogUpgrade.instance.Chon(gameObject.name, DialogUpgrade.Loaitang.tangsanluong, idchuong, DialogUpgrade.Loai.chuongvatnuoi);
                            DialogInfo.instance.SelectOB(gameObject.name, DialogInfo.Loai.chuongvatnuoi, idchuong);
                            // Each tap acts on the saved state. "doi" opens the feeding dialog,
                            // "an" shows the countdown and "thuhoach" harvests at once.
                            if (PlayerPrefs.GetString("trangthai" + gameObject.name) == "doi") {
                                DialogChoVatNuoiAn.instance.Open(gameObject.name);
                                DialogChoVatNuoiAn.instance.idChuong = idchuong;
                                DialogChoVatNuoiAn.instance.chonThucAn(idchuong);
                            }
                            if (PlayerPrefs.GetString("trangthai" + gameObject.name) == "an") {
                                DialogHienTime.instance.hienTime(DialogHienTime.Loai.vatnuoi, idchuong, gameObject.name);
                                if (PlayerPrefs.GetString("dialoghientime") == gameObject.name) {
                                    // Shows minutes and seconds left and a skip price of whole
                                    // minutes plus 2. For example, 150 seconds gives "2 : 30" and
                                    // a price of 4.
                                    DialogHienTime.instance.txtTime.text = timean / 60 + " : " + timean % 60;
                                    DialogHienTime.instance.imgFill.fillAmount = (float)(timegoc - timean) / timegoc;
                                    DialogHienTime.instance.txtCoin.text = (timean / 60 + 2) + "";
                                    DialogHienTime.instance.coin = timean / 60 + 2;
                                }
                            }
                            if (PlayerPrefs.GetString("trangthai" + gameObject.name) == "thuhoach") {
                                thuHoach();
                            }
                            if(!sound) {
                                StartCoroutine(amthanh());
                            }
                        }
                    } else {
                        if (PlayerPrefs.GetInt("huongdan") == 30) {
                            Manager.instance.MoveCam(transform.position);
                            if (checkXayDung) {
                                if (timeXayDung > 0) {
                                    DialogTimeXay.instance.show(gameObject.name, transform.GetChild(1).position);
                                    DialogTimeXay.instance.txtTime.text = (timeXayDung / 60) + ":" + (timeXayDung % 60);
                                    DialogTimeXay.instance.imgFill.fillAmount = (float)(Manager.instance.vn.data[idchuong].timexay - timeXayDung) / Manager.instance.vn.data[idchuong].timexay;
                                } else {
                                    checkXayDung = false;
                                    StartCoroutine(HoanThanhXay());
                                    // The tutorial also hides the hint hand for one second while
                                    // the completion effect plays.
                                    StartCoroutine(delayBanTay());
                                    return;
                                }
                            } else {
                                transform.GetChild(1).GetComponent<Animator>().Play("ClickOb", -1, 0);
                                DialogUpgrade.instance.Chon(gameObject.name, DialogUpgrade.Loaitang.tangsanluong, idchuong, DialogUpgrade.Loai.chuongvatnuoi);
                                DialogInfo.instance.SelectOB(gameObject.name, DialogInfo.Loai.chuongvatnuoi, idchuong);
                                if (PlayerPrefs.GetString("trangthai" + gameObject.name) == "doi") {
                                    DialogChoVatNuoiAn.instance.Open(gameObject.name);
                                    DialogChoVatNuoiAn.instance.idChuong = idchuong;
                                    DialogChoVatNuoiAn.instance.chonThucAn(idchuong);

                                    //tutorial choo heo
                                    if (PlayerPrefs.GetInt("huongdan") == 30) {
                                        Manager.instance.SinhBanTayCanvas(GameObject.Find("btnChoAn").transform);
                                    }
                                }
                                if (PlayerPrefs.GetString("trangthai" + gameObject.name) == "an") {
                                    DialogHienTime.instance.hienTime(DialogHienTime.Loai.vatnuoi, idchuong, gameObject.name);
                                    if (PlayerPrefs.GetString("dialoghientime") == gameObject.name) {
                                        DialogHienTime.instance.txtTime.text = timean / 60 + " : " + timean % 60;
                                        DialogHienTime.instance.imgFill.fillAmount = (float)(timegoc - timean) / timegoc;
                                        DialogHienTime.instance.txtCoin.text = (timean / 60 + 2) + "";
                                        DialogHienTime.instance.coin = timean / 60 + 2;

                                    }
                                }
                                if (PlayerPrefs.GetString("trangthai" + gameObject.name) == "thuhoach") {
                                    thuHoach();
                                }
                                if (!sound) {
                                    StartCoroutine(amthanh());
                                }
                            }

                        }
                    }
                }
            }
        }
    }
    private void OnMouseUpAsButton() {
        // Only queries the UI hit test, and the result is not used.
        EventSystem.current.IsPointerOverGameObject(0);
    }
    /// <summary>
    /// Hides the hint object by scaling it to zero for one second, then restores it.
    /// </summary>
    IEnumerator delayBanTay() {
        Manager.instance.obj.transform.localScale = Vector3.zero;
        yield return new WaitForSeconds(1);
        Manager.instance.obj.transform.localScale = Vector3.one;
    }
    IEnumerator amthanh() {
        sound = true;
        btnSetting.instance.SoundVatnuoi(idchuong);
        yield return new WaitForSeconds(3f);
        sound = false;
    }

    /// <summary>
    /// Starts an upgrade as a new construction. The timer resets to timexay, level goes up by 1 and
    /// levelupgrade by 5. The marker that HoanThanhXay raised is moved back to its rest position
    /// before the build stage is shown.
    /// </summary>
    public void nangCap() {
        timeXayDung = Manager.instance.vn.data[idchuong].timexay;
        DialogChoVatNuoiAn.instance.Close();
        checkXayDung = true;
        PlayerPrefs.SetInt("level" + this.gameObject.name, PlayerPrefs.GetInt("level" + this.gameObject.name) + 1);
        PlayerPrefs.SetInt("levelupgrade" + this.gameObject.name, PlayerPrefs.GetInt("levelupgrade" + this.gameObject.name) + 5);
        xayDung();
        transform.GetChild(4).localPosition = Vector3.zero;
        DialogMission.instance.checknvnangcap(idchuong, "vatnuoi");

        SetOderBuild();

        transform.GetChild(7).gameObject.SetActive(false);
    }
    /// <summary>
    /// Feeding costs 5 units of the product stored under "slsanphamnhamay" plus (idchuong + 12).
    /// For example, pen id 1 reads "slsanphamnhamay13". The 5 units are also removed from the depot
    /// count, and then a countdown of the pen's full time starts.
    /// </summary>
    public void choVatNuoiAn() {
        if (PlayerPrefs.GetInt("slsanphamnhamay" + (idchuong + 12)) >= 5) {
            PlayerPrefs.SetInt("slsanphamnhamay" + (idchuong + 12), PlayerPrefs.GetInt("slsanphamnhamay" + (idchuong + 12)) - 5);
            Manager.instance.tangKho(-5);
            for (int i = 0; i < transform.GetChild(5).childCount; i++) {
                transform.GetChild(5).GetChild(i).GetComponent<Spine.Unity.SkeletonAnimation>().AnimationName = "an";
                Manager.instance.SinhAnimThuNho(Manager.instance.vn.data[idchuong].iconThucAn, transform.GetChild(5).GetChild(i).position);
            }
            PlayerPrefs.SetString("trangthai" + gameObject.name, "an");
            DialogChoVatNuoiAn.instance.Close();
            if (PlayerPrefs.GetInt("huongdan") == 31) {
                DialogChoVatNuoiAn.instance.dong();
                Manager.instance.SinhBanTayCanvas(GameObject.Find("btnShop").transform);
                GameObject.Find("DialogShop").transform.GetChild(0).GetChild(6).GetChild(1).GetComponent<ScrollSnapRect>().startingPage = 1;
            }
            DialogDonHang.instance.CheckDonHang();

            timegoc = Manager.instance.vn.data[idchuong].time;
            timean = timegoc;
            StartCoroutine(ChoAn());
            transform.GetChild(7).gameObject.SetActive(false);
        } else {
            Manager.instance.ThongBaoCanvas("Không đủ thức ăn", "Not enough food", "Makanan tidak cukup");
        }
    }
    /// <summary>
    /// Ends feeding early by zeroing the countdown. The running ChoAn coroutine sees a value that
    /// is not above 0 on its next tick and moves the pen to "thuhoach".
    /// </summary>
    public void Skip() {
        timean = 0;
        Manager.instance.buff(transform.position);
    }
    /// <summary>
    /// Each tick waits one second, then saves both the seconds left and a wall-clock stamp in the
    /// same format as LuuGame, so that a restart can subtract the time spent away. The coroutine
    /// restarts itself until timean is no longer positive.
    /// </summary>
    IEnumerator ChoAn() {
        yield return new WaitForSeconds(1);
        timean -= 1;

        PlayerPrefs.SetInt("timevatnuoi" + this.gameObject.name, timean);
        PlayerPrefs.SetInt("timevatnuoithoat" + this.gameObject.name, (System.DateTime.Now - new System.DateTime(2000, 1, 1)).Days * 24 * 60 * 60 + System.DateTime.Now.Hour * 60 * 60 + System.DateTime.Now.Minute * 60 + System.DateTime.Now.Second);

        if (PlayerPrefs.GetString("dialoghientime") == this.gameObject.name) {
            DialogHienTime.instance.txtTime.text = timean / 60 + " : " + timean % 60;
            DialogHienTime.instance.imgFill.fillAmount = (float)(timegoc - timean) / timegoc;
            DialogHienTime.instance.txtCoin.text = (timean / 60 + 2) + "";
            DialogHienTime.instance.coin = timean / 60 + 2;
        }

        if (timean > 0) {
            StartCoroutine(ChoAn());
        } else {
            PlayerPrefs.SetString("trangthai" + this.gameObject.name, "thuhoach");
            for (int i = 0; i < transform.GetChild(5).childCount; i++) {
                transform.GetChild(5).GetChild(i).GetComponent<Spine.Unity.SkeletonAnimation>().AnimationName = "thuhoach";
            }
            transform.GetChild(6).gameObject.SetActive(true);

            // Closes the countdown dialog only if it is showing this pen, which is tracked by name
            // in "dialoghientime".
            if (PlayerPrefs.GetString("dialoghientime") == this.gameObject.name) {
                DialogHienTime.instance.Close();
            }
        }
    }
    /// <summary>
    /// Output is (sanluong + level - 1) main items plus (sanluongphan + level - 1) secondary items.
    /// With sanluong 3, sanluongphan 1 and level 2, that is 4 + 2 = 6. If the depot lacks room,
    /// only a message is shown and the state stays "thuhoach".
    /// </summary>
    public void thuHoach() {
        int slsp = Manager.instance.vn.data[idchuong].sanluong + PlayerPrefs.GetInt("level" + gameObject.name) - 1 + Manager.instance.vn.data[idchuong].sanluongphan + PlayerPrefs.GetInt("level" + gameObject.name) - 1;
        if (PlayerPrefs.GetInt("succhua") + slsp > PlayerPrefs.GetInt("succhuamax")) {
            Manager.instance.ThongBao("Không đủ chỗ trống trong kho!", "Not enough space in depot!", "Tidak cukup ruang di depo!", transform.position);
        } else {
            Manager.instance.tangKho(slsp);
            PlayerPrefs.SetString("trangthai" + gameObject.name, "doi");
            // The main product is counted under "slsanphamvatnuoi" plus the pen id. The secondary
            // product always goes to the fixed key "slsanphamnhamay25".
            PlayerPrefs.SetInt("slsanphamvatnuoi" + idchuong, PlayerPrefs.GetInt("slsanphamvatnuoi" + idchuong) + Manager.instance.vn.data[idchuong].sanluong + PlayerPrefs.GetInt("level" + gameObject.name) - 1);
            DialogMission.instance.checknvThuHoach(idchuong, "spvatnuoi", Manager.instance.vn.data[idchuong].sanluong + PlayerPrefs.GetInt("level" + gameObject.name) - 1);
            PlayerPrefs.SetInt("slsanphamnhamay25", PlayerPrefs.GetInt("slsanphamnhamay25") + Manager.instance.vn.data[idchuong].sanluongphan + PlayerPrefs.GetInt("level" + gameObject.name) - 1);
            for (int i = 0; i < transform.GetChild(5).childCount; i++) {
                transform.GetChild(5).GetChild(i).GetComponent<Spine.Unity.SkeletonAnimation>().AnimationName = "doi";
            }
            transform.GetChild(6).gameObject.SetActive(false);
            Manager.instance.IconFlyExp(Manager.instance.vn.data[idchuong].exp, transform.GetChild(1).position);
            GameObject effect = Instantiate(Manager.instance.vn.data[idchuong].hieuung, transform.GetChild(1).position, Quaternion.identity);
            Destroy(effect, 3);

            DialogDonHang.instance.CheckDonHang();
            btnSetting.instance.thuHoach();
            transform.GetChild(7).gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Finishes construction early. xay then decrements to a value that is not above 0 on its next
    /// tick and completes normally.
    /// </summary>
    public void xaynhanh() {
        timeXayDung = 0;
        Manager.instance.buff(transform.position);
    }
    /// <summary>
    /// Long-press body. After one second held, the pen enters move mode and its cells are released
    /// from the grid, so that its own footprint does not count as an overlap.
    /// </summary>
    IEnumerator diChuyen() {
        yield return new WaitForSeconds(1);
        BeginMove();
        for (int i = 0; i < sizeX; i++) {
            for (int j = 0; j < sizeZ; j++) {
                Vector2 pos = transform.TransformPoint(NodeToLocalPos(i, j));
                Manager.instance.RemoveArray(pos);
            }
        }
    }
    /// <summary>
    /// Setting the shared "move" preference to 2 blocks the long-press and tap handling of every
    /// pen until something sets it back to 1. The building sprite is moved to the "canvas" layer so
    /// that it draws above the grid while dragged, and SetOder later restores it.
    /// </summary>
    public void BeginMove() {
        PlayerPrefs.SetInt("move", 2);
        DialogMove.instance.Open();
        DialogMove.instance.posOld = transform.position;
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
        transform.GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().sortingLayerName = "canvas";
        transform.GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 1;
        transform.GetChild(7).gameObject.SetActive(false);
    }
    /// <summary>
    /// Confirms the move. The pen is flattened to z = 0 and its cells are written back to the grid.
    /// A pen without a saved "x" key is being placed for the first time, so it is charged, given
    /// level 1 and state "doi", and its build starts. The position is saved last, so the
    /// first-placement check sees the state from before the save.
    /// </summary>
    public void ButtonYes() {
        DialogMove.instance.Close();
        Manager.instance.TatLuoi();
        transform.GetChild(0).gameObject.SetActive(false);
        transform.position = new Vector3(transform.position.x, transform.position.y, 0);

        //update array
        checkDiChuyen = false;
        for (int i = 0; i < sizeX; i++) {
            for (int j = 0; j < sizeZ; j++) {
                Vector2 pos = transform.TransformPoint(NodeToLocalPos(i, j));
                Manager.instance.SetArray(pos);
            }
        }
        if (!PlayerPrefs.HasKey("x" + this.gameObject.name)) {
            PlayerPrefs.SetInt("slchuong" + idchuong, PlayerPrefs.GetInt("slchuong" + idchuong) + 1);
            PlayerPrefs.SetInt("level" + this.gameObject.name, 1);
            PlayerPrefs.SetInt("levelupgrade" + this.gameObject.name, 1);
            PlayerPrefs.SetString("trangthai" + this.gameObject.name, "doi");
            if (usd) {
                Manager.instance.TangUsd(-Manager.instance.vn.data[idchuong].giamuausd);
            } else {
                Manager.instance.TangCoin(-Manager.instance.vn.data[idchuong].giamuacoin);
            }
            Manager.instance.tangCongNhan(-Manager.instance.vn.data[idchuong].congnhan);
            DialogMission.instance.checknvXaydung(idchuong, "vatnuoi");
            if (!PlayerPrefs.HasKey("quay" + this.gameObject.name)) {
                PlayerPrefs.SetInt("quay" + this.gameObject.name,1);
            }
            Manager.instance.IconFlyExp(5, transform.GetChild(1).position);
            if (checkXayDung) {
                xayDung();
            }
        } else {
            if (!checkXayDung) {
                if (PlayerPrefs.GetString("trangthai" + this.gameObject.name) == "doi") {
                    transform.GetChild(7).gameObject.SetActive(true);
                }
                if (PlayerPrefs.GetString("trangthai" + this.gameObject.name) == "an") {
                    transform.GetChild(7).gameObject.SetActive(false);
                }
                if (PlayerPrefs.GetString("trangthai" + this.gameObject.name) == "thuhoach") {
                    transform.GetChild(7).gameObject.SetActive(false);
                }
            }
        }

        // Saving "x" marks the pen as placed, which Start, ButtonNo and ButtonDelete all check.
        PlayerPrefs.SetFloat("x" + this.gameObject.name, transform.position.x);
        PlayerPrefs.SetFloat("y" + this.gameObject.name, transform.position.y);

        SetOder();
        SetOderBuild();
        // At tutorial step 29, confirming the placement removes both hint objects.
        if (PlayerPrefs.GetInt("huongdan") == 29) {
            Destroy(Manager.instance.obj);
            Destroy(Manager.instance.obj2);
        }
    }
    /// <summary>
    /// Picks the currency for the first-placement charge in ButtonYes.
    /// </summary>
    public void checkUsd(bool check) {
        usd = check;
    }
    /// <summary>
    /// Ignored during the tutorial. A placed pen returns to its old position and facing and
    /// re-occupies its cells. An unplaced pen is destroyed, since it was never charged.
    /// </summary>
    public void ButtonNo() {
        if (!PlayerPrefs.HasKey("huongdan")) {
            if (PlayerPrefs.HasKey("x" + this.gameObject.name)) {
                // Undoes a rotation made during this move: ButtonRotate has already flipped the
                // scale and saved the new facing.
                if(PlayerPrefs.GetInt("quay" + gameObject.name) != quayCu) {
                    transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
                    PlayerPrefs.SetInt("quay" + gameObject.name, quayCu);
                }
                DialogMove.instance.Close();
                Manager.instance.TatLuoi();
                transform.position = DialogMove.instance.posOld;
                transform.GetChild(0).gameObject.SetActive(false);

                //update array
                checkDiChuyen = false;
                for (int i = 0; i < sizeX; i++) {
                    for (int j = 0; j < sizeZ; j++) {
                        Vector2 pos = transform.TransformPoint(NodeToLocalPos(i, j));
                        Manager.instance.SetArray(pos);
                    }
                }
                SetOder();
                if (!checkXayDung) {
                    if (PlayerPrefs.GetString("trangthai" + this.gameObject.name) == "doi") {
                        transform.GetChild(7).gameObject.SetActive(true);
                    }
                    if (PlayerPrefs.GetString("trangthai" + this.gameObject.name) == "an") {
                        transform.GetChild(7).gameObject.SetActive(false);
                    }
                    if (PlayerPrefs.GetString("trangthai" + this.gameObject.name) == "thuhoach") {
                        transform.GetChild(7).gameObject.SetActive(false);
                    }
                }
            } else {
                DialogMove.instance.Close();
                Manager.instance.TatLuoi();
                Destroy(gameObject);
            }
        }
    }
    /// <summary>
    /// A placed pen opens a confirmation through DialogPhaHuy. An unplaced pen is removed at once
    /// with no refund. Both are ignored during the tutorial.
    /// </summary>
    public void ButtonDelete() {
        if (!PlayerPrefs.HasKey("huongdan")) {
            if (PlayerPrefs.HasKey("x" + this.gameObject.name)) {
                DialogPhaHuy.instance.HienThongTin(DialogPhaHuy.Loai.chuong, idchuong, gameObject.name);
            } else {
                DialogMove.instance.Close();
                Manager.instance.TatLuoi();
                Destroy(gameObject);
            }
        }
    }
    /// <summary>
    /// Deleting the "x" key stops the pen from counting as placed. The refund is the USD price
    /// minus 10, and this is given whichever currency was used to buy the pen.
    /// </summary>
    public void DestroyOb() {
        PlayerPrefs.DeleteKey("x" + this.gameObject.name);
        DialogPhaHuy.instance.Close();
        Manager.instance.TangUsd(Manager.instance.vn.data[idchuong].giamuausd - 10);
        DialogMove.instance.Close();
        Manager.instance.TatLuoi();
        Destroy(gameObject);
    }

    /// <summary>
    /// Facing toggles between 1 and 2 and is shown as a mirrored X scale. A missing value counts as
    /// 1, so the first rotate stores 2.
    /// </summary>
    public void ButtonRotate() {
        if(PlayerPrefs.GetInt("quay" + gameObject.name) != 2) {
            PlayerPrefs.SetInt("quay" + gameObject.name, 2);
        } else {
            PlayerPrefs.SetInt("quay" + gameObject.name, 1);
        }
        transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
        checkTrung();
    }

    /// <summary>
    /// In the editor, draws sizeX + 1 and sizeZ + 1 lines that outline every cell of the footprint.
    /// </summary>
    private void OnDrawGizmos() {
        if (showGrid) {
            Gizmos.color = gizmosColor;
            for (int i = 0; i <= sizeX; i++) {
                Vector3 start = NodeToLocalPos(i, 0);
                Vector3 end = NodeToLocalPos(i, sizeZ);
                Gizmos.DrawLine(transform.TransformPoint(start), transform.TransformPoint(end));
            }
            for (int i = 0; i <= sizeZ; i++) {
                Vector3 start = NodeToLocalPos(0, i);
                Vector3 end = NodeToLocalPos(sizeX, i);
                Gizmos.DrawLine(transform.TransformPoint(start), transform.TransformPoint(end));
            }
        }
    }
    /// <summary>
    /// Projects a grid corner to local space, with 100 pixels per unit. With cellSize 10 and
    /// W_H_RATE 0.5, node (2, 1) gives x = 20 and z = 10, so localX = 10 and localY = 15, which
    /// returns (0.1, 0.15).
    /// </summary>
    public Vector2 NodeToLocalPos(int nodeX, int nodeZ) {
        float x = nodeX * cellSize;
        float y = 0;
        float z = nodeZ * cellSize;
        float localX = x - z;
        float localY = y * Y_CORRECT + (x + z) * W_H_RATE;
        return new Vector2(localX * 0.01f, localY * 0.01f);
    }
    /// <summary>
    /// Inverse of NodeToLocalPos, rounding z to the nearest pixel before working out nodeX.
    /// </summary>
    public Vector2 FindNodeInMaps(Vector3 target) {
        target = transform.InverseTransformPoint(target);
        float x = target.x * 100;
        float y = target.y * 100;
        // Solves localY = (x_grid + z) * W_H_RATE with x_grid = localX + z for z. Tracing (0.1,
        // 0.15) with the numbers above gives z = round((15 - 5) / 1) = 10, nodeX = 20 / 10 = 2 and
        // nodeZ = 10 / 10 = 1.
        int z = Mathf.RoundToInt((y - x * W_H_RATE) / (2 * W_H_RATE));
        int nodeX = Mathf.FloorToInt(Mathf.RoundToInt(x + z) / cellSize);
        int nodeZ = Mathf.FloorToInt(z / cellSize);
        return new Vector2(nodeX, nodeZ);
    }

    /// <summary>
    /// Same projection shifted by half a cell, with integer halving. Sampling cell centres keeps
    /// the overlap test from catching a neighbouring cell that only shares an edge. With cellSize
    /// 10, node (0, 0) maps to (0, 0.05).
    /// </summary>
    public Vector2 NodeToCenterLocalPos(float nodeX, float nodeZ) {
        float x = nodeX * cellSize + cellSize / 2;
        float y = 0;
        float z = nodeZ * cellSize + cellSize / 2;
        float localX = x - z;
        float localY = y * Y_CORRECT + (x + z) * W_H_RATE;
        return new Vector2(localX * 0.01f, localY * 0.01f);
    }

    /// <summary>
    /// Tints every footprint tile red and disables the confirm button, so an overlapping spot
    /// cannot be accepted.
    /// </summary>
    public void ChuyenMauDo() {
        DialogMove.instance.btnYes.interactable = false;
        for (int i = 0; i < transform.GetChild(0).childCount; i++) {
            transform.GetChild(0).GetChild(i).GetComponent<SpriteRenderer>().color = new Color32(203, 0, 0, 255);
        }
    }
    /// <summary>
    /// Restores white tiles and re-enables the confirm button.
    /// </summary>
    public void maubt() {
        DialogMove.instance.btnYes.interactable = true;
        for (int i = 0; i < transform.GetChild(0).childCount; i++) {
            transform.GetChild(0).GetChild(i).GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 255);
        }
    }
    /// <summary>
    /// Maps each cell centre to Manager's grid and counts cells marked 1. One hit is enough to turn
    /// the footprint red, and only a count of zero restores it. This relies on the pen's own cells
    /// being removed from the grid during the move.
    /// </summary>
    public void checkTrung() {
        int check = 0;
        for (int i = 0; i < sizeX; i++) {
            for (int j = 0; j < sizeZ; j++) {
                Vector2 pos = transform.TransformPoint(NodeToCenterLocalPos(i, j));
                Vector2 node = Manager.instance.FindNodeInMaps(pos);
                if (Manager.instance.myArray[(int)node.x, (int)node.y] == 1) {
                    check += 1;
                    ChuyenMauDo();
                }
            }
        }
        if (check == 0) {
            maubt();
        }
    }
    /// <summary>
    /// Swaps the building and animals for the build stage and starts the countdown. During the
    /// tutorial the build always takes 3 seconds.
    /// </summary>
    public void xayDung() {
        if(PlayerPrefs.HasKey("huongdan")) {
            timeXayDung = 3;
        }
        transform.GetChild(1).gameObject.SetActive(false);
        transform.GetChild(2).gameObject.SetActive(true);
        transform.GetChild(5).gameObject.SetActive(false);
        StartCoroutine(xay());
        btnSetting.instance.xaynha();
    }
    /// <summary>
    /// A one-second tick that updates the dialog only when "hientimexay" names this pen. At zero it
    /// does not finish the pen. It shows the finished stage and marker and waits for a tap in
    /// OnMouseUp to run HoanThanhXay.
    /// </summary>
    IEnumerator xay() {
        yield return new WaitForSeconds(1);
        timeXayDung -= 1;
        if (PlayerPrefs.GetString("hientimexay") == this.gameObject.name) {
            DialogTimeXay.instance.txtTime.text = (timeXayDung / 60) + ":" + (timeXayDung % 60);
            DialogTimeXay.instance.imgFill.fillAmount = (float)(Manager.instance.vn.data[idchuong].timexay - timeXayDung) / Manager.instance.vn.data[idchuong].timexay;
        }
        if (timeXayDung > 0) {
            StartCoroutine(xay());
        } else {
            if (PlayerPrefs.GetString("hientimexay") == this.gameObject.name)
                DialogTimeXay.instance.Close();
            transform.GetChild(2).gameObject.SetActive(false);
            transform.GetChild(3).gameObject.SetActive(true);
            transform.GetChild(4).gameObject.SetActive(true);
            if(PlayerPrefs.GetInt("huongdan") == 29) {
                Manager.instance.SinhBanTay(GameObject.Find("chuong00").transform.GetChild(1).position);
            }
        }
    }
    /// <summary>
    /// Completion effect. Fireworks spawn 1 unit above the marker, the building and animals return,
    /// and the marker rises 0.01 units about every 0.01 seconds for 2 seconds before it is hidden.
    /// </summary>
    IEnumerator HoanThanhXay() {
        transform.GetChild(7).gameObject.SetActive(true);
        Instantiate(phaoHoa, new Vector3(transform.GetChild(4).position.x, transform.GetChild(4).position.y + 1, 0), Quaternion.identity);
        transform.GetChild(3).gameObject.SetActive(false);
        transform.GetChild(1).gameObject.SetActive(true);
        transform.GetChild(5).gameObject.SetActive(true);
        float time1 = Time.time;
        float time2 = Time.time;
        try {
            btnSetting.instance.nhamoi();
        } catch { }
        while (time2 - time1 < 2) {
            time2 = Time.time;
            yield return new WaitForSeconds(0.01f);
            transform.GetChild(4).transform.position = new Vector3(transform.GetChild(4).position.x, transform.GetChild(4).position.y + 0.01f, 0);
        }
        transform.GetChild(4).gameObject.SetActive(false);
        if (transform.GetChild(3).gameObject.activeInHierarchy) {
            transform.GetChild(3).gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Draw order grows as the building's y falls. For example, y = 2.5 gives (40 - 2.5) * 100 =
    /// 3750, so pens lower on screen draw in front. Within the pen, the animals draw at order + 1
    /// and the building's overlay child at order + 2.
    /// </summary>
    public void SetOder() {
        Vector3 pos = transform.GetChild(1).position;
        int order = Mathf.RoundToInt((40 - pos.y) * 100);
        transform.GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = order;
        transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = order + 2;
        for (int i = 0; i < transform.GetChild(5).childCount; i++) {
            transform.GetChild(5).GetChild(i).GetComponent<MeshRenderer>().sortingOrder = order + 1;
        }
        transform.GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().sortingLayerName = "Default";
    }
    /// <summary>
    /// Gives the build and finished stage sprites the same y-based order as SetOder. Build-stage
    /// children named "4" are skipped.
    /// </summary>
    public void SetOderBuild() {
        Vector3 pos = transform.GetChild(1).position;
        for (int i = 0; i < transform.GetChild(2).childCount; i++) {
            if (transform.GetChild(2).GetChild(i).name != "4") {
                transform.GetChild(2).GetChild(i).GetComponent<SpriteRenderer>().sortingOrder = Mathf.RoundToInt((40 - pos.y) * 100);
            }
        }
        for (int i = 0; i < transform.GetChild(3).childCount; i++) {
            transform.GetChild(3).GetChild(i).GetComponent<SpriteRenderer>().sortingOrder = Mathf.RoundToInt((40 - pos.y) * 100);
        }
    }
}
