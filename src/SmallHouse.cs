/*
 * Runs one placeable building on an isometric grid, with its saved state kept in PlayerPrefs keys
 * made from the GameObject's name. Start restores the building's facing, level sprite and
 * position. A building with no saved "x" key is snapped to the grid and marked as under
 * construction. A placed building records its footprint cells through Manager.SetArray. A press
 * held for one second runs diChuyen, which wires the shared DialogMove buttons to this instance
 * and frees its footprint; dragging then snaps the building and checkTrung tints any overlap.
 * ButtonYes writes the footprint back and saves the position, while ButtonNo or ButtonDelete
 * undoes or discards the move. A short tap shows the build timer, finishes construction, or opens
 * the upgrade and info dialogs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class SmallHouse : MonoBehaviour {

    [SerializeField]
    private Color gizmosColor;
    [SerializeField]
    private int sizeX;
    [SerializeField]
    private int sizeZ;
    [SerializeField]
    private bool showGrid;
    [SerializeField]
    private int cellSize;
    [SerializeField]
    private float W_H_RATE;
    private Coroutine move;
    public bool checkDiChuyen;
    int quayCu;
    public bool checkXayDung;
    public int timeXayDung;
    public int idcongtrinh;
    [SerializeField]
    private GameObject phaoHoa;
    /// <summary>
    /// Roughly 0.866 × 1.414 ≈ 1.2247; in the projections below it only multiplies y, which is set
    /// to 0 there.
    /// </summary>
    private float Y_CORRECT = Mathf.Cos(-1 * 30 * Mathf.Deg2Rad) * Mathf.Sqrt(2);
    private bool usd;
    [SerializeField]
    private Sprite nhaCap2;
    void Start() {
        // A saved facing of 2 means mirrored, so the sprite is flipped by negating x scale;
        // ButtonRotate toggles this value between 1 and 2.
        if(PlayerPrefs.GetInt("quay" + gameObject.name) == 2) {
            transform.localScale = new Vector3(transform.localScale.x*-1, transform.localScale.y, transform.localScale.z);
        }

        // No saved "x" key means the placement was never confirmed, so the building counts as new:
        // it starts in the build state and is snapped through posNew instead of posStart.
        if(!PlayerPrefs.HasKey("x" + gameObject.name)) {
            checkXayDung = true;
            transform.position = Manager.instance.posNew(transform.position);
        }
        else {
            // Any level above 1 shows the nhaCap2 sprite, matching what nangCap sets on upgrade.
            if(PlayerPrefs.GetInt("level"+gameObject.name)>1) {
                transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = nhaCap2;
            }
            transform.position = Manager.instance.posStart(transform.position);
            SetOder();
            SetOderBuild();
        }
        // The remaining build time is loaded in full from the table entry for idcongtrinh on every
        // Start.
        timeXayDung = Manager.instance.ct.data[idcongtrinh].timexay;

        // While not moving, each of the sizeX × sizeZ cells is marked in Manager's grid at the
        // world position of its bottom corner; for example, a 2 × 2 house makes four SetArray
        // calls.
        if(!checkDiChuyen) {
            for(int x = 0; x < sizeX; x++) {
                for(int z = 0; z < sizeZ; z++) {
                    Vector2 pos = transform.TransformPoint(NodeToLocalPos(x, z));
                    Manager.instance.SetArray(pos);
                }
            }
        }
    }
    Vector3 posOld;
    Vector3 posNew;
    float downTime;
    void OnMouseDown() {
        // The press position and time are stored so that OnMouseUp can tell a tap (under 0.2 world
        // units and 0.2 s) from a drag or a long press.
        posOld = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        downTime = Time.time;
        // A "move" value of 1 is the idle mode; the coroutine acts as a long-press timer that
        // OnMouseUp cancels if the finger lifts within one second.
        if(!checkDiChuyen && PlayerPrefs.GetInt("move") == 1) {
            move = StartCoroutine(diChuyen());
        }
        else {
            if(checkDiChuyen) {
                // Locking the camera during a move lets the drag move the building instead of
                // panning the view.
                Manager.instance.LockCam();
            }
        }
    }
    void OnMouseDrag() {
        if(checkDiChuyen) {
            Vector3 oldPos = transform.position;

            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Vector3 newPos = Manager.instance.posNew(mousePos);
            transform.position = newPos;

            // The overlap scan runs only when the snapped position actually changes, not on every
            // drag frame.
            if(newPos != oldPos) {
                checkTrung();
            }
        }
    }
    void OnMouseUpAsButton() {

        EventSystem.current.IsPointerOverGameObject(0);
    }
    void OnMouseUp() {
        // Stops a pending long press so that BeginMove never fires after release.
        if(!checkDiChuyen && move != null) {
            StopCoroutine(move);
        }
        Manager.instance.UnlockCam();
        posNew = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        if(!EventSystem.current.IsPointerOverGameObject(0) && Vector3.Distance(posOld, posNew) < 0.2f
            && Time.time - downTime < 0.2f && PlayerPrefs.GetInt("move") == 1) {
            Manager.instance.MoveCam(transform.position);
            if(checkXayDung) {
                // Example: remaining 125 s shows "2:5" (seconds are not zero-padded), and with a
                // total of 300 the fill is (300 − 125) / 300 ≈ 0.58.
                if(timeXayDung > 0) {
                    DialogTimeXay.instance.show(gameObject.name, transform.GetChild(1).position);
                    DialogTimeXay.instance.txtTime.text = (timeXayDung / 60) + ":" + timeXayDung % 60;
                    DialogTimeXay.instance.imgFill.fillAmount = (float)(Manager.instance.ct.data[idcongtrinh].timexay - timeXayDung) / Manager.instance.ct.data[idcongtrinh].timexay;
                }
                else {
                    // The flag is cleared before the celebration starts, so later taps fall
                    // through to the upgrade and info branch.
                    checkXayDung = false;
                    StartCoroutine(HoanThanhXay());
                }
            }
            else {
                transform.GetChild(1).GetComponent<Animator>().Play("ClickOb", -1, 0f);
                DialogUpgrade.instance.Chon(gameObject.name, DialogUpgrade.Loaitang.tangcongnhan, 1, DialogUpgrade.Loai.congtrinh);
                DialogInfo.instance.SelectOB(gameObject.name, DialogInfo.Loai.nhadan, 1);
                Detail.instance.Open("Nhà nhỏ", "Simple house", "Rumah sederhana", true, PlayerPrefs.GetInt("level" + gameObject.name));
            }
        }
    }
    /// <summary>
    /// Upgrading adds 1 to the level and 5 to "levelupgrade", then restarts construction with the
    /// full table time. It also resets child 4, which HoanThanhXay had floated upward, back to its
    /// local origin.
    /// </summary>
    public void nangCap() {
        timeXayDung = Manager.instance.ct.data[idcongtrinh].timexay;
        checkXayDung = true;
        PlayerPrefs.SetInt("level" + gameObject.name, PlayerPrefs.GetInt("level" + gameObject.name) + 1);
        PlayerPrefs.SetInt("levelupgrade" + gameObject.name, PlayerPrefs.GetInt("levelupgrade" + gameObject.name) + 5);
        xayDung();
        transform.GetChild(4).localPosition = Vector3.zero;
        DialogMission.instance.checknvnangcap(1, "congtrinh");
        Manager.instance.tangCongNhan(4);
        SetOderBuild();
        transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = nhaCap2;
    }
    IEnumerator diChuyen() {
        // After one second without release, the building enters move mode. Its own cells are then
        // cleared so that checkTrung does not count the building as overlapping itself.
        yield return new WaitForSeconds(1f);
        BeginMove();
        for(int x = 0; x < sizeX; x++) {
            for(int z = 0; z < sizeZ; z++) {
                Vector2 pos = transform.TransformPoint(NodeToLocalPos(x, z));
                Manager.instance.RemoveArray(pos);
            }
        }
    }
    public void BeginMove() {
        // Setting "move" to 2 blocks every long press and tap branch that requires 1 until the
        // move ends. quayCu keeps the facing so that ButtonNo can undo a rotation. The sprite is
        // drawn on the "canvas" layer while moving, and SetOder returns it to "Default".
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
        transform.GetChild(1).GetComponent<SpriteRenderer>().sortingLayerName = "canvas";
        transform.GetChild(1).GetComponent<SpriteRenderer>().sortingOrder=1;
    }

    public void ButtonYes() {
        DialogMove.instance.Close();
        Manager.instance.TatLuoi();
        transform.GetChild(0).gameObject.SetActive(false);
        // The z coordinate is reset to 0 before the footprint cells are recorded and the position
        // is saved.
        transform.position = new Vector3(transform.position.x, transform.position.y, 0);
        checkDiChuyen = false;
        for(int x = 0; x < sizeX; x++) {
            for(int z = 0; z < sizeZ; z++) {
                Vector2 pos = transform.TransformPoint(NodeToLocalPos(x, z));
                Manager.instance.SetArray(pos);
            }
        }
        // This branch runs only on the first confirmation, because the "x" key is written just
        // below. It counts the building, sets both levels to 1, and charges either USD or coins
        // depending on the flag from checkUsd. It also adds 8 through tangCongNhan, subtracts 5
        // energy, and starts construction if the build flag is set.
        if(!PlayerPrefs.HasKey("x" + gameObject.name)) {
            PlayerPrefs.SetInt("slcongtrinh" + idcongtrinh, PlayerPrefs.GetInt("slcongtrinh" + idcongtrinh) + 1);
            PlayerPrefs.SetInt("level" + gameObject.name, 1);
            PlayerPrefs.SetInt("levelupgrade" + gameObject.name, 1);
            if(usd) {
                Manager.instance.TangUsd(-Manager.instance.ct.data[idcongtrinh].giamuausd);
            }
            else {
                Manager.instance.TangCoin(-Manager.instance.ct.data[idcongtrinh].giamuacoin);
            }
            DialogMission.instance.checknvXaydung(idcongtrinh, "congtrinh");
            Manager.instance.tangCongNhan(8);
            Manager.instance.tangEnergy(-5);
            if(!PlayerPrefs.HasKey("quay" + gameObject.name)) {
                PlayerPrefs.SetInt("quay" + gameObject.name, 1);
            }
            if(checkXayDung) {
                xayDung();
            }
        }

        // Saving x and y is what marks the building as placed for Start, ButtonNo and
        // ButtonDelete.
        PlayerPrefs.SetFloat("x" + gameObject.name, transform.position.x);
        PlayerPrefs.SetFloat("y" + gameObject.name, transform.position.y);
        SetOder();
        SetOderBuild();

        // Tutorial step 19 points the hand hint at the mission button after the confirmation.
        if(PlayerPrefs.GetInt("huongdan") == 19) {
            Manager.instance.SinhBanTayCanvas(GameObject.Find("btnMisssion").transform);
        }
    }
    public void xaynhanh() {
        timeXayDung = 0;
    }
    public void checkUsd(bool check) {
        usd = check;
    }
    public void ButtonNo() {
        // Nothing happens while any "huongdan" key exists. A placed building returns to its old
        // position, facing and footprint, while an unconfirmed new one is destroyed without any
        // charge.
        if(!PlayerPrefs.HasKey("huongdan")) {
            if(PlayerPrefs.HasKey("x" + gameObject.name)) {
                // Undoes a rotation made during this move, on screen and in the saved facing.
                if(PlayerPrefs.GetInt("quay" + gameObject.name) != quayCu) {
                    transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
                    PlayerPrefs.SetInt("quay" + gameObject.name, quayCu);
                }
                DialogMove.instance.Close();
                Manager.instance.TatLuoi();
                transform.position = DialogMove.instance.posOld;
                transform.GetChild(0).gameObject.SetActive(false);
                checkDiChuyen = false;
                for(int x = 0; x < sizeX; x++) {
                    for(int z = 0; z < sizeZ; z++) {
                        Vector2 pos = transform.TransformPoint(NodeToLocalPos(x, z));
                        Manager.instance.SetArray(pos);
                    }
                }
                SetOder();
            }
            else {
                DialogMove.instance.Close();
                Manager.instance.TatLuoi();
                Destroy(gameObject);
            }
        }
    }
    public void ButtonDelete() {
        // A placed building only opens the DialogPhaHuy confirmation here; an unconfirmed one is
        // removed immediately, the same way ButtonNo does it.
        if(!PlayerPrefs.HasKey("huongdan")) {
            if(PlayerPrefs.HasKey("x" + gameObject.name)) {
                DialogPhaHuy.instance.HienThongTin(DialogPhaHuy.Loai.congtrinh, idcongtrinh, gameObject.name);
            }
            else {
                DialogMove.instance.Close();
                Manager.instance.TatLuoi();
                Destroy(gameObject);
            }
        }
    }
    public void DestroyOb() {
        // Needs at least 4 + level workers; for example, level 2 needs 6 and then removes 8 + 2 −
        // 1 = 9. It refunds the table USD price minus 10 and deletes the "x" key, so the saved
        // position no longer counts as placed.
        if(PlayerPrefs.GetInt("congnhan")>=4+PlayerPrefs.GetInt("level" + gameObject.name)) {
            PlayerPrefs.DeleteKey("x" + gameObject.name);
            Manager.instance.TangUsd(Manager.instance.ct.data[idcongtrinh].giamuausd - 10);
            Manager.instance.tangCongNhan(-(8+PlayerPrefs.GetInt("level"+ gameObject.name)-1));
            DialogMove.instance.Close();
            Manager.instance.TatLuoi();
            DialogPhaHuy.instance.Close();
            Destroy(gameObject);
        }
        else {
            Manager.instance.ThongBaoCanvas("Không đủ công nhân!", "Not enough worker!", "Tidak cukup pekerja!");
        }
    }

    /// <summary>
    /// Mirroring can change which cells the footprint covers, so overlap is checked again after the
    /// flip.
    /// </summary>
    public void ButtonRotate() {
        if(PlayerPrefs.GetInt("quay" + gameObject.name) != 2) {
            PlayerPrefs.SetInt("quay" + gameObject.name, 2);
        }
        else {
            PlayerPrefs.SetInt("quay" + gameObject.name, 1);
        }
        transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
        checkTrung();
    }

    void OnDrawGizmos() {
        // Editor-only outline that draws sizeX + 1 lines along one axis and sizeZ + 1 along the
        // other, using the same projection as the footprint.
        if(showGrid) {

            Gizmos.color = gizmosColor;

            for(int x = 0; x <= sizeX; x++) {
                Vector3 start = NodeToLocalPos(x, 0);
                Vector3 end = NodeToLocalPos(x, sizeZ);
                Gizmos.DrawLine(transform.TransformPoint(start), transform.TransformPoint(end));
            }
            for(int z = 0; z <= sizeZ; z++) {
                Vector3 start = NodeToLocalPos(0, z);
                Vector3 end = NodeToLocalPos(sizeX, z);
                Gizmos.DrawLine(transform.TransformPoint(start), transform.TransformPoint(end));
            }
        }
    }

    //lấy vị trí gốc dưới của tile
    public Vector2 NodeToLocalPos(int nodeX, int nodeZ) {
        // Isometric projection: x − z gives the horizontal offset and (x + z) · W_H_RATE the
        // vertical, scaled by 0.01. Example: with cellSize 50 and W_H_RATE 0.5, node (1,0) gives x
        // = 50, z = 0, so the result is (0.5, 0.25); node (1,1) gives (0, 0.5).
        float x = nodeX * cellSize;
        float y = 0;
        float z = nodeZ * cellSize;
        float localX = x - z;
        float localY = y * Y_CORRECT + (x + z) * W_H_RATE;

        return new Vector2(localX * 0.01f, localY * 0.01f);
    }


    //Tìm node
    public Vector2 FindNodeInMaps(Vector3 target) {
        // Inverts NodeToLocalPos: z = (ly − lx · W) / (2W) recovers the z axis, and x + z recovers
        // the x axis. Example: (0.5, 0.25) gives x = 50 and z = round((25 − 25) / 1) = 0, so nodeX
        // = 50 / 50 = 1 and nodeZ = 0, with integer division by cellSize.
        Vector3 localTarget = transform.InverseTransformPoint(target);

        float x = localTarget.x * 100f;
        int z = Mathf.RoundToInt((localTarget.y * 100f - x * W_H_RATE) / (2 * W_H_RATE));

        int nodeX = Mathf.FloorToInt((Mathf.RoundToInt(x + z) / cellSize));
        int nodeZ = Mathf.FloorToInt((z / cellSize));
        return new Vector2(nodeX, nodeZ);
    }

    //Lấy vị trí trung tâm của tile
    public Vector2 NodeToCenterLocalPos(float nodeX, float nodeZ) {
        // Adds half a cell, using integer division, so the point falls inside the tile instead of
        // on a shared corner. Example: node (0,0) with cellSize 50 gives x = z = 25, so the result
        // is (0, 0.25).
        float x = nodeX * cellSize + cellSize / 2;
        float y = 0;
        float z = nodeZ * cellSize + cellSize / 2;
        float localX = x - z;
        float localY = y * Y_CORRECT + (x + z) * W_H_RATE;

        return new Vector2(localX * 0.01f, localY * 0.01f);
    }
    public void ChuyenMauDo() {
        // Disables confirmation and tints every overlay tile under child 0 red.
        DialogMove.instance.btnYes.interactable = false;
        for(int i = 0; i < transform.GetChild(0).childCount; i++) {
            transform.GetChild(0).GetChild(i).GetComponent<SpriteRenderer>().color = new Color32(203, 0, 0, 255);
        }
    }
    public void maubt() {
        DialogMove.instance.btnYes.interactable = true;
        for(int i = 0; i < transform.GetChild(0).childCount; i++) {
            transform.GetChild(0).GetChild(i).GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 255);
        }
    }
    public void checkTrung() {
        // Samples each cell centre through Manager's own FindNodeInMaps. A grid value of 1 counts
        // as occupied and turns the overlay red, and white with the confirm button re-enabled is
        // restored only when no cell is occupied.
        int check = 0;
        for(int x = 0; x < sizeX; x++) {
            for(int z = 0; z < sizeZ; z++) {
                Vector2 pos = transform.TransformPoint(NodeToCenterLocalPos(x, z));
                Vector2 node = Manager.instance.FindNodeInMaps(pos);
                if(Manager.instance.myArray[(int)node.x, (int)node.y] == 1) {
                    check++;
                    ChuyenMauDo();
                }
            }
        }
        if(check == 0) {
            maubt();
        }
    }
    public void xayDung() {
        // Hides the finished sprite (child 1), shows the construction child (2), and starts the
        // one-second countdown.
        transform.GetChild(1).gameObject.SetActive(false);
        transform.GetChild(2).gameObject.SetActive(true);
        StartCoroutine(xay());
        btnSetting.instance.xaynha();
    }
    IEnumerator xay() {
        // Each tick waits one second, refreshes the dialog only if "hientimexay" names this
        // building, decrements, and then schedules itself again. Example: with 3 s it shows 3, 2,
        // 1 and finishes, showing children 3 and 4. After xaynhanh, the next tick takes the value
        // to −1, which also ends the countdown.
        yield return new WaitForSeconds(1f);
        if(PlayerPrefs.GetString("hientimexay") == gameObject.name) {
            DialogTimeXay.instance.txtTime.text = (timeXayDung / 60) + ":" + timeXayDung % 60;
            DialogTimeXay.instance.imgFill.fillAmount = (float)(Manager.instance.ct.data[idcongtrinh].timexay - timeXayDung) / Manager.instance.ct.data[idcongtrinh].timexay;
        }
        timeXayDung--;
        if(timeXayDung > 0) {
            StartCoroutine(xay());
        }
        else {
            if (PlayerPrefs.GetString("hientimexay") == gameObject.name)
                DialogTimeXay.instance.Close();
            transform.GetChild(2).gameObject.SetActive(false);
            transform.GetChild(3).gameObject.SetActive(true);
            transform.GetChild(4).gameObject.SetActive(true);
        }
    }
    IEnumerator HoanThanhXay() {
        // Spawns the fireworks one unit above child 4, restores the house sprite, and then raises
        // child 4 by 0.01 per wait for two seconds. The total rise depends on frame rate, since
        // each wait lasts at least one frame.
        btnSetting.instance.nhamoi();
        Instantiate(phaoHoa, new Vector3(transform.GetChild(4).position.x, transform.GetChild(4).position.y + 1, 0), Quaternion.identity);
        transform.GetChild(3).gameObject.SetActive(false);
        transform.GetChild(1).gameObject.SetActive(true);
        float time1 = Time.time;
        float time2 = Time.time;
        while(time2 - time1 < 2) {
            time2 = Time.time;
            yield return new WaitForSeconds(0.01f);
            transform.GetChild(4).transform.position = new Vector3(transform.GetChild(4).position.x, transform.GetChild(4).position.y + 0.01f, 0);
        }

        transform.GetChild(4).gameObject.SetActive(false);
        if(transform.GetChild(3).gameObject.activeInHierarchy) {
            transform.GetChild(3).gameObject.SetActive(false);
        }
    }

    public void SetOder() {
        Vector3 pos = transform.GetChild(1).position;
        // Objects lower on screen draw in front: y = 2.5 gives 3750 and y = 3 gives 3700. The
        // layer also returns to "Default" after BeginMove had switched it to "canvas".
        transform.GetChild(1).GetComponent<SpriteRenderer>().sortingOrder = Mathf.RoundToInt((40 - pos.y) * 100);
        transform.GetChild(1).GetComponent<SpriteRenderer>().sortingLayerName = "Default";
    }
    public void SetOderBuild() {
        Vector3 pos = transform.GetChild(1).position;
        // Uses the house sprite's height so the construction parts sort with it; children named
        // "4" keep their own order.
        for(int i = 0; i < transform.GetChild(2).childCount; i++) {
            if(transform.GetChild(2).GetChild(i).name != "4") {
                transform.GetChild(2).GetChild(i).GetComponent<SpriteRenderer>().sortingOrder = Mathf.RoundToInt((40 - pos.y) * 100);
            }
        }
        for(int i = 0; i < transform.GetChild(3).childCount; i++) {
            transform.GetChild(3).GetChild(i).GetComponent<SpriteRenderer>().sortingOrder = Mathf.RoundToInt((40 - pos.y) * 100);
        }
    }
}
