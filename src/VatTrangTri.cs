/*
 * Places, moves, buys and builds one decoration on an isometric cell grid, keeping its state in
 * PlayerPrefs under keys ending in the GameObject name: "x" and "y" hold the saved position and
 * mark it as bought, and "quay" holds facing, where 2 means mirrored. Holding a press starts move
 * mode through DialogMove, whose yes, no, delete and rotate buttons call back into this object.
 * While moving, the footprint is removed from Manager's occupancy array and checkTrung tints child
 * 0 red on overlap. Confirming writes the footprint back, charges the price on first placement and
 * may start a per-second build countdown; child 1 is the finished sprite and children 2 to 4 are
 * build and completion visuals.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
public class VatTrangTri : MonoBehaviour
{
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
    /// <summary>
    /// Handle of the hold-to-move coroutine, kept so that a release before its one-second delay can
    /// cancel it.
    /// </summary>
    private Coroutine move;
    /// <summary>
    /// True while in move mode; drag, cancel and mouse-up logic branch on it, and Start skips
    /// marking cells when it is set.
    /// </summary>
    public bool checkDiChuyen;
    /// <summary>
    /// Facing value saved when a move begins, which ButtonNo restores if rotation changed it.
    /// </summary>
    int quayCu;
    /// <summary>
    /// True while the decoration is not yet built; Start sets it for unbought items and a tap
    /// clears it once the build time has run out.
    /// </summary>
    public bool checkXayDung;
    /// <summary>
    /// Remaining build seconds, loaded in Start from the item data and decremented once per second
    /// by xay.
    /// </summary>
    public int timeXayDung;
    /// <summary>
    /// Index into Manager.instance.tt.data for price, energy, build time and names.
    /// </summary>
    public int idtrangtri;
    [SerializeField]
    private GameObject phaoHoa;
    /// <summary>
    /// Chooses the currency charged on the first confirm: USD when true, coin otherwise; set
    /// through checkUsd.
    /// </summary>
    private bool usd;
    /// <summary>
    /// Pointer world positions at press and release, compared in OnMouseUp to tell a tap from a
    /// drag.
    /// </summary>
    private Vector3 posOld;
    private Vector3 posNew;
    /// <summary>
    /// Unused by the placement math while y stays 0; about 1.2247 (cos 30° × √2).
    /// </summary>
    private float Y_CORRECT = Mathf.Cos(-30f * Mathf.Deg2Rad) * Mathf.Sqrt(2f);
    /// <summary>
    /// Time of the press, used with the positions for the tap test.
    /// </summary>
    private float downTime;
    private void Start()
    {

        // Facing 2 means mirrored, so the x scale is negated once on load.
        if (PlayerPrefs.GetInt("quay" + gameObject.name) == 2)
        {
            transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
        }
        // With no saved x key the item has never been confirmed, so it starts unbuilt and is
        // snapped to a grid position by Manager.posNew.
        if (!PlayerPrefs.HasKey("x" + gameObject.name))  // chua mua
        {
            checkXayDung = true;
            transform.position = Manager.instance.posNew(transform.position);
        }
        else // da mua
        {
            transform.position = Manager.instance.posStart(transform.position);
            SetOder();
            SetOderBuild();
        }
        timeXayDung = Manager.instance.tt.data[idtrangtri].timexay;
        // Marks every footprint cell as occupied in Manager's array; for sizeX 2 and sizeZ 3 that
        // is six SetArray calls, each with a cell corner converted to world space.
        if (!checkDiChuyen)
        {
            for (int x = 0; x < sizeX; x++)
            {
                for (int z = 0; z < sizeZ; z++)
                {
                    Vector2 pos = transform.TransformPoint(NodeToLocalPos(x, z));
                    Manager.instance.SetArray(pos);
                }
            }
        }

        SetOder();
        SetOderBuild();
    }
    private void OnMouseDown()
    {
        posOld = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        downTime = Time.time;
        if (!checkDiChuyen)
        {
            // A move only starts while the shared "move" flag is 1; BeginMove sets it to 2, so
            // presses on other decorations do not start a move while it stays 2.
            if (PlayerPrefs.GetInt("move") == 1)
            {
                move = StartCoroutine(diChuyen());
            }
        }
        else
        {
            // When already moving, the camera is locked so that dragging moves the object instead
            // of panning.
            Manager.instance.LockCam();
        }
    }

    private void OnMouseDrag()
    {
        if (checkDiChuyen)
        {
            Vector3 oldPos = transform.position;
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // The pointer is snapped to a grid position, and overlap is checked again only when
            // the snapped position actually changes.
            Vector3 newPos = Manager.instance.posNew(mousePos);
            transform.position = newPos;
            if (newPos != oldPos)
            {
                checkTrung();
            }
        }
    }
    private void OnMouseUpAsButton()
    {
        EventSystem.current.IsPointerOverGameObject(0);
    }
    private void OnMouseUp()
    {
        if (!checkDiChuyen)
        {
            // Releasing before the one-second delay in diChuyen cancels the pending move.
            if (move != null)
            {
                StopCoroutine(move);
            }
        }
        
        Manager.instance.UnlockCam();
        posNew = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        if (!EventSystem.current.IsPointerOverGameObject(0))
        {
            // A tap is a release within 0.2 world units and 0.2 seconds of the press; a 0.15 s
            // press that moves 0.05 units counts, a 0.3 s press does not.
            if (Vector3.Distance(posOld, posNew) < 0.2f && Time.time - downTime < 0.2f)
            {
                if (PlayerPrefs.GetInt("move") == 1)
                {
                    Manager.instance.MoveCam(transform.position);
                    // While building, a tap shows the countdown; once timeXayDung is zero or
                    // below, the same tap completes the build and grants its energy.
                    if (checkXayDung)
                    {
                        if (timeXayDung > 0)
                        {
                            DialogTimeXay.instance.show(gameObject.name, this.transform.GetChild(1).position);
                            // Shows minutes and seconds without zero padding, so 125 seconds reads
                            // "2:5".
                            DialogTimeXay.instance.txtTime.text = timeXayDung / 60 + ":" + (timeXayDung % 60);
                            // The fill is the elapsed fraction: with timexay 300 and 125 left,
                            // (300 - 125) / 300 ≈ 0.58.
                            DialogTimeXay.instance.imgFill.fillAmount = (float)(Manager.instance.tt.data[idtrangtri].timexay - timeXayDung) / Manager.instance.tt.data[idtrangtri].timexay;
                            return;
                        }
                        else
                        {
                            checkXayDung = false;
                            StartCoroutine(HoanThanhXay());
                            Manager.instance.tangEnergy(Manager.instance.tt.data[idtrangtri].energy);
                        }
                    }
                    else
                    {
                        Detail.instance.Open(Manager.instance.tt.data[idtrangtri].ten, Manager.instance.tt.data[idtrangtri].name, Manager.instance.tt.data[idtrangtri].tenindo, false, 1);
                        DialogInfo.instance.SelectOB(gameObject.name, DialogInfo.Loai.trangtri, idtrangtri);
                    }
                }
            }
        }
    }
    private IEnumerator diChuyen()
    {
        // After one second of holding, move mode begins and the footprint cells are freed, so the
        // object does not count as overlapping itself in checkTrung.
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
    public void BeginMove()
    {
        PlayerPrefs.SetInt("move", 2);
        DialogMove.instance.Open();
        DialogMove.instance.posOld = transform.position;
        quayCu = PlayerPrefs.GetInt("quay" + gameObject.name);
        // Registers this object's handlers on the shared dialog buttons.
        DialogMove.instance.btnYes.onClick.AddListener(ButtonYes);
        DialogMove.instance.btnNo.onClick.AddListener(ButtonNo);
        DialogMove.instance.btnDelete.interactable = true;
        DialogMove.instance.btnDelete.onClick.AddListener(ButtonDelete);
        DialogMove.instance.btnRotate.onClick.AddListener(ButtonRotate);
        transform.GetChild(0).gameObject.SetActive(true);
        checkDiChuyen = true;
        Manager.instance.LockCam();
        Manager.instance.BatLuoi();
        // While moving, the sprite goes to the "canvas" sorting layer so it draws above other
        // scenery, and SetOder later puts it back on "Default". Child 1 is either one sprite or a
        // parent whose children are sprites.
        if (transform.GetChild(1).GetComponent<SpriteRenderer>() != null)
        {
            transform.GetChild(1).GetComponent<SpriteRenderer>().sortingLayerName = "canvas";
            transform.GetChild(1).GetComponent<SpriteRenderer>().sortingOrder = 1;
        }
        else
        {
            for (int i = 0; i < transform.GetChild(1).childCount; i++)
            {
                transform.GetChild(1).GetChild(i).GetComponent<SpriteRenderer>().sortingLayerName = "canvas";
                transform.GetChild(1).GetChild(i).GetComponent<SpriteRenderer>().sortingOrder = 1;
            }
        }
    }
    public void ButtonYes()
    {
        DialogMove.instance.Close();
        Manager.instance.TatLuoi();
        transform.GetChild(0).gameObject.SetActive(false);
        // z is set to 0 before the footprint is stored and the position saved.
        transform.position = new Vector3(transform.position.x, transform.position.y, 0);
        checkDiChuyen = false;
        // Occupies the footprint at the confirmed position.
        for (int x = 0; x < sizeX; x++)
        {
            for (int z = 0; z < sizeZ; z++)
            {
                Vector2 pos = transform.TransformPoint(NodeToLocalPos(x, z));
                Manager.instance.SetArray(pos);
            }
        }
        // The purchase branch runs only on the first confirm, because the x key is written after
        // it.
        if (!PlayerPrefs.HasKey("x" + gameObject.name)) // chua mua
        {
            Manager.instance.tangEnergy(Manager.instance.tt.data[idtrangtri].energy);
            PlayerPrefs.SetInt("sltrangtri" + idtrangtri, PlayerPrefs.GetInt("sltrangtri" + idtrangtri) + 1);
            if (usd)
            {
                Manager.instance.TangUsd(-Manager.instance.tt.data[idtrangtri].giamuausd);
            }
            else
            {
                Manager.instance.TangCoin(-Manager.instance.tt.data[idtrangtri].giamuacoin);
            }
       
            DialogMission.instance.checknvXaydung(idtrangtri, "trangtri");
            Manager.instance.IconFlyExp(Manager.instance.tt.data[idtrangtri].exp, transform.GetChild(1).position);
            // Sets facing 1 on purchase unless a rotation was chosen while placing.
            if (!PlayerPrefs.HasKey("quay" + gameObject.name))
            {
                PlayerPrefs.SetInt("quay" + gameObject.name, 1);
            }
            // An unbuilt item starts its build countdown as soon as it is bought.
            if (checkXayDung)
            {
                xayDung();
            }
        }
        // Saving x marks the item as bought for the key checks in Start, ButtonNo and
        // ButtonDelete.
        PlayerPrefs.SetFloat("x" + gameObject.name, transform.position.x);
        PlayerPrefs.SetFloat("y" + gameObject.name, transform.position.y);
        SetOderBuild();
        SetOder();

    }
    public void checkUsd(bool check)
    {
        usd = check;
    }
    public void ButtonNo()
    {
        // A bought item has its move undone, while an unbought preview is destroyed.
        if (PlayerPrefs.HasKey("x" + gameObject.name)) // da mua
        {
            // Rotation during the move already flipped the scale and saved state, so both are put
            // back to the facing at the start of the move before restoring the position.
            if (PlayerPrefs.GetInt("quay" + gameObject.name) != quayCu)
            {
                transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
                PlayerPrefs.SetInt("quay" + gameObject.name, quayCu);
            }
            DialogMove.instance.Close();
            Manager.instance.TatLuoi();
            // Restores the position from before the move and occupies the footprint there again,
            // since diChuyen freed it.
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
        }
        else // chua mua
        {
            DialogMove.instance.Close();
            Manager.instance.TatLuoi();
            Destroy(this.gameObject);
        }
    }
    public void ButtonDelete()
    {
        // A bought item opens the demolish dialog unless the "huongdan" key exists, in which case
        // nothing happens; an unbought preview is discarded.
        if (PlayerPrefs.HasKey("x" + gameObject.name)) // da mua
        {
            if (!PlayerPrefs.HasKey("huongdan"))
            {
                DialogPhaHuy.instance.HienThongTin(DialogPhaHuy.Loai.trangtri, idtrangtri, gameObject.name);
            }
        }
        else // chua mua
        {
            DialogMove.instance.Close();
            Manager.instance.TatLuoi();
            Destroy(this.gameObject);
        }
    }
    public void DestroyOb()
    {
        // Deleting the x key makes this name count as unbought for the key checks; the refund is
        // the USD price minus 10, so a price of 50 returns 40.
        PlayerPrefs.DeleteKey("x" + gameObject.name);
        DialogPhaHuy.instance.Close();
        Manager.instance.TangUsd(Manager.instance.tt.data[idtrangtri].giamuausd-10);
        DialogMove.instance.Close();
        Manager.instance.TatLuoi();
        Destroy(this.gameObject);
    }
    public void ButtonRotate()
    {
        // Any facing other than 2, including an unset key that reads 0, becomes 2, and 2 becomes
        // 1.
        if (PlayerPrefs.GetInt("quay" + gameObject.name) != 2)
        {
            PlayerPrefs.SetInt("quay" + gameObject.name, 2);
        }
        else
        {
            PlayerPrefs.SetInt("quay" + gameObject.name, 1);
        }
        // Mirroring changes which world points the footprint covers, so overlap is checked again.
        transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
        checkTrung();
    }
    private void OnDrawGizmos()
    {
        // Editor-only grid: sizeX + 1 lines along one axis and sizeZ + 1 along the other outline
        // every cell.
        if (showGrid)
        {
            Gizmos.color = gizmosColor;
            for (int x = 0; x <= sizeX; x++)
            {
                // Convert cell position to isometric space
                Vector3 start = NodeToLocalPos(x, 0);
                Vector3 end = NodeToLocalPos(x, sizeZ);

                // Convert the position in local space to world space as
                // Gizmos is drawn in world space
                Gizmos.DrawLine(transform.TransformPoint(start), transform.TransformPoint(end));
            }

            // Same here
            for (int z = 0; z <= sizeZ; z++)
            {
                Vector2 start = NodeToLocalPos(0, z);
                Vector2 end = NodeToLocalPos(sizeX, z);

                Gizmos.DrawLine(transform.TransformPoint(start), transform.TransformPoint(end));
            }
        }
    }
    /// <summary>
    /// Maps a grid corner to local isometric space: x minus z gives the horizontal offset, x plus z
    /// scaled by W_H_RATE gives the height, and dividing by 100 gives units; with cellSize 100 and
    /// W_H_RATE 0.5, node (1, 2) gives (-1, 1.5).
    /// </summary>
    public Vector2 NodeToLocalPos(int nodeX, int nodeZ)
    {
        float x = nodeX;
        float y = 0f;
        float z = nodeZ;

        // Convert node position to isometric
        float localX = x * cellSize - z * cellSize;
        float localY = y * Y_CORRECT + (cellSize * x + cellSize * z) * W_H_RATE;

        // Divide by 100 as a unit in Unity is 1 meter long
        return new Vector2(localX * 0.01f, localY * 0.01f);
    }
    /// <summary>
    /// Inverts the mapping: it solves z from the local height, then x as x plus z, and divides both
    /// by cellSize; with cellSize 100, W_H_RATE 0.5 and local point (0, 0.5), z = 50 and the node
    /// is (0, 0).
    /// </summary>
    public Vector2 FindNodeInMaps(Vector3 target)
    {
        Vector3 localTarget = transform.InverseTransformPoint(target);

        // This is the position in local space ignoring all y changes
        float x = localTarget.x * 100;
        int z = Mathf.RoundToInt((localTarget.y * 100 - x * W_H_RATE) / (2.0f * W_H_RATE));

        // Both divisions are integer divisions, which truncate before FloorToInt is applied.
        int nodeX = Mathf.FloorToInt(Mathf.RoundToInt(x + z) / cellSize);
        int nodeZ = Mathf.FloorToInt(z / cellSize);

        return new Vector2(nodeX, nodeZ);

    }
    /// <summary>
    /// Same mapping as NodeToLocalPos, but for cell centres; cellSize / 2 is integer division, so
    /// cellSize 5 offsets by 2, and with cellSize 100 and W_H_RATE 0.5, node (0, 0) maps to (0,
    /// 0.5).
    /// </summary>
    public Vector2 NodeToCenterLocalPos(float nodeX, float nodeZ)
    {
        float x = nodeX * cellSize + cellSize / 2;
        float y = 0f;
        float z = nodeZ * cellSize + cellSize / 2;

        // Convert node position to isometric
        float localX = x - z;
        float localY = y * Y_CORRECT + (x + z) * W_H_RATE;

        // Divide by 100 as a unit in Unity is 1 meter long
        return new Vector3(localX * 0.01f, localY * 0.01f);
    }
    /// <summary>
    /// Marks an invalid spot by disabling confirm and tinting each child of child 0 red; maubt
    /// undoes both.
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
    /// Converts each cell centre to world space, asks Manager for the map node there and counts
    /// cells whose myArray entry is 1; any hit tints red, and no hit restores the normal colour.
    /// </summary>
    public void checkTrung()
    {
        int check = 0;
        for (int x = 0; x < sizeX; x++)
        {
            for (int z = 0; z < sizeZ; z++)
            {
                Vector2 pos = transform.TransformPoint(NodeToCenterLocalPos(x, z));
                Vector2 node = Manager.instance.FindNodeInMaps(pos);
                if (Manager.instance.myArray[(int)node.x, (int)node.y] == 1)
                {
                    check++;
                    ChuyenMauDo();
                }
            }
        }
        if (check == 0)
        {
            maubt();
        }
    }
    /// <summary>
    /// Hides the finished sprite, shows the construction visuals and starts the countdown.
    /// </summary>
    public void xayDung()
    {
        transform.GetChild(1).gameObject.SetActive(false);
        transform.GetChild(2).gameObject.SetActive(true);
        StartCoroutine(xay());
        btnSetting.instance.xaynha();
    }
    public void xaynhanh()
    {
        // Setting the timer to zero makes the running xay finish on its next tick, which
        // decrements it to -1 and takes the finish branch.
        timeXayDung = 0;
        Manager.instance.buff(transform.position);

    }
    private IEnumerator xay()
    {
        yield return new WaitForSeconds(1f);
        timeXayDung--;
        // The dialog is refreshed only when its stored name matches this object.
        if (PlayerPrefs.GetString("hientimexay") == gameObject.name)
        {
            DialogTimeXay.instance.txtTime.text = timeXayDung / 60 + ":" + (timeXayDung % 60);
            DialogTimeXay.instance.imgFill.fillAmount = (float)(Manager.instance.tt.data[idtrangtri].timexay - timeXayDung) / Manager.instance.tt.data[idtrangtri].timexay;
        }
        if (timeXayDung > 0)
        {
            // Each tick starts a fresh coroutine for the next second instead of looping.
            StartCoroutine(xay());
        }
        else
        {
            // At zero the build visuals give way to children 3 and 4, which wait for a tap to
            // collect.
            if (PlayerPrefs.GetString("hientimexay") == gameObject.name)
                DialogTimeXay.instance.Close();
            transform.GetChild(2).gameObject.SetActive(false);
            transform.GetChild(3).gameObject.SetActive(true);
            transform.GetChild(4).gameObject.SetActive(true);
        }
    }
    private IEnumerator HoanThanhXay()
    {
        btnSetting.instance.nhamoi();
        // Fireworks spawn one unit above child 4.
        Instantiate(phaoHoa, new Vector3(transform.GetChild(4).position.x, transform.GetChild(4).position.y + 1, 0), Quaternion.identity);
        transform.GetChild(3).gameObject.SetActive(false);
        transform.GetChild(1).gameObject.SetActive(true);
        var time1 = Time.time;
        var time2 = time1;
        // For about two seconds child 4 rises 0.01 units per loop; each wait lasts at least one
        // frame, so the total rise depends on frame rate.
        while ((time2 - time1) < 2f)
        {
            time2 = Time.time;
            yield return new WaitForSeconds(0.01f);
            transform.GetChild(4).transform.position = new Vector3(transform.GetChild(4).position.x, transform.GetChild(4).position.y + 0.01f, 0);
        }

        transform.GetChild(4).gameObject.SetActive(false);
        // Child 3 is hidden again here in case it was reactivated during the two seconds.
        if (transform.GetChild(3).gameObject.activeInHierarchy)
        {
            transform.GetChild(3).gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// The sorting order comes from height as round((40 - y) * 100), so lower objects draw in
    /// front; y 2.5 gives 3750 and y 3 gives 3700.
    /// </summary>
    public void SetOder()
    {
        var pos = transform.GetChild(1).position;
        if (transform.GetChild(1).GetComponent<SpriteRenderer>() != null)
        {
            transform.GetChild(1).GetComponent<SpriteRenderer>().sortingOrder = Mathf.RoundToInt((40 - pos.y) * 100);
            transform.GetChild(1).GetComponent<SpriteRenderer>().sortingLayerName = "Default";
        }
        else
        {
            for (int i = 0; i < transform.GetChild(1).childCount; i++)
            {
                var pos2 = transform.GetChild(1).GetChild(i).position;
                transform.GetChild(1).GetChild(i).GetComponent<SpriteRenderer>().sortingOrder = Mathf.RoundToInt((40 - pos2.y) * 100);
                transform.GetChild(1).GetChild(i).GetComponent<SpriteRenderer>().sortingLayerName = "Default";
            }
        }
    }
    /// <summary>
    /// Build and completion sprites take the main sprite's order so they sort as one object;
    /// children of child 2 named "4" keep their own order.
    /// </summary>
    public void SetOderBuild()
    {
        var pos = transform.GetChild(1).position;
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
