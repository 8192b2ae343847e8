/*
 * A building that the player can place, move, flip and upgrade on an isometric grid. It saves its
 * flip and position in PlayerPrefs keyed by its GameObject name, and it marks its sizeX by sizeZ
 * footprint in Manager's occupancy array. Holding the building for one second frees those cells
 * and starts move mode, where dragging snaps the building and checkTrung tints the footprint red
 * over occupied cells; Yes or No in DialogMove marks the cells again. Upgrading runs a one-second
 * tick coroutine that swaps child sprite groups, and a tap after it ends plays the completion
 * effect. The code depends on child order: 0 is the footprint tiles, 1 the main sprite, 2 the
 * construction group, 3 the finished group and 4 a marker that floats upward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class Barn : MonoBehaviour
{
    #region INSPECTOR

    [SerializeField] private Color gizmosColor;
    /// <summary>
    /// Footprint size in cells along the two grid axes; every footprint loop visits sizeX times
    /// sizeZ cell positions.
    /// </summary>
    [SerializeField] private int sizeX;
    [SerializeField] private int sizeZ;
    [SerializeField] private bool showGrid;
    /// <summary>
    /// Cell edge in the pre-scale units of the node methods, which multiply by 0.01 at the end.
    /// </summary>
    [SerializeField] private int cellSize;
    /// <summary>
    /// Vertical squash of the grid: with 0.5, node (1,0) at cellSize 32 sits at local (0.32, 0.16),
    /// so each cell diamond is 0.64 wide and 0.32 tall.
    /// </summary>
    [SerializeField] private float W_H_RATE;
    #endregion
    /// <summary>
    /// The Y_CORRECT term is multiplied by y, which is always 0 in both node conversions, so it
    /// adds nothing to the result.
    /// </summary>
    private readonly float Y_CORRECT = Mathf.Cos(-0.5235988f) * Mathf.Sqrt(2f) ;
    /// <summary>
    /// Handle of the hold-to-move coroutine, kept so OnMouseUp can stop it when the press ends
    /// within the first second.
    /// </summary>
    private Coroutine move;
    /// <summary>
    /// True while in move mode; Start then does not mark cells, and the mouse handlers drag instead
    /// of tapping.
    /// </summary>
    public bool checkDiChuyen;
    /// <summary>
    /// Flip value captured by BeginMove so that ButtonNo can undo any rotations made during the
    /// move.
    /// </summary>
    int quayCu;
    public int idcongtrinh;
    /// <summary>
    /// Set by nangCap and cleared only when the player taps the building after the countdown has
    /// reached zero.
    /// </summary>
    bool checkXayDung;
    /// <summary>
    /// Seconds left in the build; timegoc is the full duration and serves as the progress bar's
    /// denominator.
    /// </summary>
    int timeXayDung;
    private int timegoc;
    [SerializeField]
    private GameObject phaoHoa;

    // Use this for initialization
    void Start()
    {
        // GetInt returns 0 for a missing key, so only a stored 2 mirrors the sprite; 1 or no value
        // leaves it unflipped.
        if (PlayerPrefs.GetInt("quay" + this.gameObject.name) == 2)
        {
            transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
        }
        if (PlayerPrefs.HasKey("x" + this.gameObject.name))
        {
            transform.position = new Vector3(PlayerPrefs.GetFloat("x" + this.gameObject.name), PlayerPrefs.GetFloat("y" + this.gameObject.name), 0);
        }
        timeXayDung = 60;
        timegoc = 60;

        // The footprint cells below are computed from the position that posStart returns, not the
        // raw saved one.
        transform.position = Manager.instance.posStart(transform.position);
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
        SetOder();
        SetOderBuild();
        // On the first run both level counters start at 1; nangCap later adds 1 and 5 to them.
        if (!PlayerPrefs.HasKey("level" + this.gameObject.name))
        {
            PlayerPrefs.SetInt("level" + this.gameObject.name, 1);
            PlayerPrefs.SetInt("levelupgrade" + this.gameObject.name, 1);
        }
    }

    private void OnMouseDown()
    {
        if (!checkDiChuyen)
        {

            // A "move" value of 1 is the idle state; BeginMove sets it to 2, so no other building
            // can start its hold timer during a move.
            if (PlayerPrefs.GetInt("move") == 1)
            {
                move = StartCoroutine(diChuyen());
            }
        } else
        {
            Manager.instance.LockCam();
        }
    }

    private void OnMouseDrag()
    {
        if (checkDiChuyen)
        {

            Vector3 oldPos = transform.position;
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            transform.position = Manager.instance.posNew(mousePos);
            // Overlap is checked only when posNew snapped to a different spot, not on every drag
            // event.
            if (transform.position != oldPos)
            {
                checkTrung();
            }


        }
    }
    void OnMouseUpAsButton()
    {
        // A tap counts only when it is not over UI, no move is active and the "huongdan" key is
        // absent.
        if (!EventSystem.current.IsPointerOverGameObject(0) && PlayerPrefs.GetInt("move") == 1 && !PlayerPrefs.HasKey("huongdan"))
        {
            if (!checkDiChuyen)
            {
                if (checkXayDung == true)
                {
                    if (timeXayDung > 0)
                    {
                        DialogTimeXay.instance.show(this.gameObject.name, transform.GetChild(1).position);
                        // Integer minutes and seconds without padding: 45 seconds left shows
                        // "0:45" and fills (60-45)/60 = 0.25.
                        DialogTimeXay.instance.txtTime.text = timeXayDung / 60 + ":" + timeXayDung % 60;
                        DialogTimeXay.instance.imgFill.fillAmount = (float)(timegoc - timeXayDung) / timegoc;
                    }
                    else
                    {
                        checkXayDung = false;
                        StartCoroutine(HoanThanhXay());
                    }
                }
                else
                {
                    transform.GetChild(1).GetComponent<Animator>().Play("ClickOb", -1, 0);
                    DialogKho.instance.OpenDialogKho();
                    DialogUpgrade.instance.Chon(this.gameObject.name, DialogUpgrade.Loaitang.tangkho, 0, DialogUpgrade.Loai.kho);

                }
            }
        }

    }
    public void xaynhanh()
    {
        // The running xay chain next decrements this to -1 and ends, so the finished state appears
        // within one second rather than at once.
        timeXayDung = 0;
    }
    private void OnMouseUp()
    {
        if (!checkDiChuyen)
        {
            if (move != null)
            {
                StopCoroutine(move);
            }
        }
    }
    public void nangCap()
    {
        // The countdown resets to 60 before xayDung starts the tick chain, which reads these
        // fields on each step.
        timeXayDung = 60;
        timegoc = 60;
        DialogKho.instance.CloseDialogKho();
        checkXayDung = true;
        PlayerPrefs.SetInt("level" + this.gameObject.name, PlayerPrefs.GetInt("level" + this.gameObject.name) + 1);
        PlayerPrefs.SetInt("levelupgrade" + this.gameObject.name, PlayerPrefs.GetInt("levelupgrade" + this.gameObject.name) + 5);
        xayDung();
        // HoanThanhXay moves this marker upward, so it is put back at its origin for the next
        // completion.
        transform.GetChild(4).localPosition = new Vector3(0, 0, 0);
        //check nv
        DialogMission.instance.checknvnangcap(0, "kho");
        // Each upgrade raises the global "succhuamax" by 200.
        PlayerPrefs.SetInt("succhuamax", PlayerPrefs.GetInt("succhuamax") + 200);
        SetOderBuild();
    }
    IEnumerator diChuyen()
    {
        yield return new WaitForSeconds(1f);
        BeginMove();

        // The footprint is freed after the hold, so checkTrung does not see the building's own
        // cells as occupied while it is dragged.
        for (int i = 0; i < sizeX; i++)
        {
            for (int j = 0; j < sizeZ; j++)
            {
                Vector2 pos = transform.TransformPoint(NodeToLocalPos(i, j));
                Manager.instance.RemoveArray(pos);
            }
        }

    }

    public void xayDung()
    {
        transform.GetChild(1).gameObject.SetActive(false);
        transform.GetChild(2).gameObject.SetActive(true);
        StartCoroutine(xay());
        btnSetting.instance.xaynha();
    }
    IEnumerator xay()
    {
        yield return new WaitForSeconds(1);
        // Each step waits one second, decrements, and then starts a new coroutine while time
        // remains, so the countdown is a chain of one-step coroutines.
        timeXayDung--;
        // "hientimexay" holds the name of the building whose timer dialog is open, and only that
        // building updates it.
        if (PlayerPrefs.GetString("hientimexay") == this.gameObject.name)
        {
            DialogTimeXay.instance.txtTime.text = timeXayDung / 60 + ":" + timeXayDung % 60;
            DialogTimeXay.instance.imgFill.fillAmount = (float)(timegoc - timeXayDung) / timegoc;

        }
        if (timeXayDung > 0)
        {
            StartCoroutine(xay());
        }
        else
        {
            if (PlayerPrefs.GetString("hientimexay") == this.gameObject.name)
                DialogTimeXay.instance.Close();
            // checkXayDung stays true here, so the next tap goes to HoanThanhXay instead of
            // opening the storage dialog.
            this.transform.GetChild(2).gameObject.SetActive(false);
            this.transform.GetChild(3).gameObject.SetActive(true);
            this.transform.GetChild(4).gameObject.SetActive(true);
        }
    }
    IEnumerator HoanThanhXay()
    {
        btnSetting.instance.nhamoi();
        // The effect spawns one unit above the marker, at z 0.
        Instantiate(phaoHoa, new Vector3(this.transform.GetChild(4).position.x, this.transform.GetChild(4).position.y + 1, 0), Quaternion.identity);
        this.transform.GetChild(3).gameObject.SetActive(false);
        this.transform.GetChild(1).gameObject.SetActive(true);
        float time1 = Time.time;
        float time2 = Time.time;
        // The step count depends on frame rate, because each wait lasts at least one frame; at 60
        // fps that is about 120 steps, which raises the marker by about 1.2 units over two
        // seconds.
        while (time2 - time1 < 2f)
        {
            time2 = Time.time;
            yield return new WaitForSeconds(0.01f);
            this.transform.GetChild(4).transform.position = new Vector3(this.transform.GetChild(4).position.x, this.transform.GetChild(4).position.y + 0.01f, 0);
        }
        this.transform.GetChild(4).gameObject.SetActive(false);
        if (this.transform.GetChild(3).gameObject.activeInHierarchy == true)
        {
            this.transform.GetChild(3).gameObject.SetActive(false);
        }
    }

    

    public void BeginMove()
    {
        // Setting "move" to 2 blocks new holds, as OnMouseDown and OnMouseUpAsButton require 1.
        PlayerPrefs.SetInt("move", 2);

        DialogMove.instance.Open();
        DialogMove.instance.posOld = this.transform.position;
        quayCu = PlayerPrefs.GetInt("quay" + this.gameObject.name, 1);
        DialogMove.instance.btnYes.onClick.AddListener(ButtonYes);
        DialogMove.instance.btnNo.onClick.AddListener(ButtonNo);
        DialogMove.instance.btnDelete.interactable = false;
        DialogMove.instance.btnRotate.onClick.AddListener(ButtonRotate);
        transform.GetChild(0).gameObject.SetActive(true);
        checkDiChuyen = true;
        
        Manager.instance.LockCam();
        Manager.instance.BatLuoi();
        // The sprite moves to the "canvas" layer so it draws above other sprites while it is
        // dragged; SetOder puts it back on "Default".
        transform.GetChild(1).GetComponent<SpriteRenderer>().sortingLayerName = "canvas";
        transform.GetChild(1).GetComponent<SpriteRenderer>().sortingOrder = 1;

    }
    public void ButtonYes()
    {
        DialogMove.instance.Close();
        Manager.instance.TatLuoi();
        transform.GetChild(0).gameObject.SetActive(false);
        // Forces z to 0 so that the saved x and y fully describe the position that Start restores.
        transform.position = new Vector3(this.transform.position.x, this.transform.position.y, 0);
        checkDiChuyen = false;
        for (int i = 0; i < sizeX; i++)
        {
            for (int j = 0; j < sizeZ; j++)
            {
                Vector2 pos = transform.TransformPoint(NodeToLocalPos(i, j));
                Manager.instance.SetArray(pos);
            }
        }
        // If no flip was ever chosen, 1 is stored, so BeginMove's default matches what was saved.
        if (!PlayerPrefs.HasKey("quay" + this.gameObject.name))
        {
            PlayerPrefs.SetInt("quay" + this.gameObject.name, 1);
        }
        PlayerPrefs.SetFloat("x" + this.gameObject.name, this.transform.position.x);
        PlayerPrefs.SetFloat("y" + this.gameObject.name, this.transform.position.y);
        SetOder();
        SetOderBuild();

    }
    public void ButtonNo()
    {
        // Only an odd number of rotations leaves a different value, and one extra mirror then
        // restores the original scale.
        if (PlayerPrefs.GetInt("quay" + this.gameObject.name) != quayCu)
        {
            transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
            PlayerPrefs.SetInt("quay" + this.gameObject.name, quayCu);
        }
        DialogMove.instance.Close();
        Manager.instance.TatLuoi();
        transform.position = DialogMove.instance.posOld;
        transform.GetChild(0).gameObject.SetActive(false);
        checkDiChuyen = false;
        // The cells freed by diChuyen are marked again at the restored position; ButtonNo saves no
        // position.
        for (int i = 0; i < sizeX; i++)
        {
            for (int j = 0; j < sizeZ; j++)
            {

                Vector2 pos = transform.TransformPoint(NodeToLocalPos(i, j));
                Manager.instance.SetArray(pos);
            }
        }
        SetOder();
    }
    public void ButtonRotate()
    {

        if (PlayerPrefs.GetInt("quay" + this.gameObject.name) != 2)
        {
            PlayerPrefs.SetInt("quay" + this.gameObject.name, 2);
        }
        else
        {
            PlayerPrefs.SetInt("quay" + this.gameObject.name, 1);
        }
        // Negative x scale also mirrors TransformPoint, so the footprint cells change and must be
        // checked again.
        transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
        checkTrung();
    }
    #region NODE METHODS

    private void OnDrawGizmos()
    {
        if (showGrid)
        {
            Gizmos.color = gizmosColor;
            // sizeX+1 and sizeZ+1 lines are needed to draw the outer edges of the grid as well.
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

    public Vector2 NodeToLocalPos(int nodeX, int nodeZ)
    {
        // Isometric projection of a cell corner: with cellSize 32 and W_H_RATE 0.5, node (1,1)
        // gives x=z=32, localX 0 and localY 0.32, straight above the origin.
        float x = nodeX * cellSize;
        float y = 0;
        float z = nodeZ * cellSize;
        float localX = (x - z);
        float localY = y * Y_CORRECT + (x + z) * W_H_RATE;
        return new Vector2(localX * 0.01f, localY * 0.01f);
    }
    public Vector2 FindNodeInMaps(Vector3 target)
    {
        Vector3 localTarget = transform.InverseTransformPoint(target);
        float x = localTarget.x * 100;
        // This inverts the projection: with X=x−z and Y=(x+z)·W, z=(Y−X·W)/(2W) and x=X+z. Local
        // (0.32, 0.16) gives z=0, x=32, and so node (1,0) at cellSize 32.
        int z = Mathf.RoundToInt((localTarget.y * 100 - x * W_H_RATE) / (2 * W_H_RATE));
        // RoundToInt returns an int and cellSize is an int, so these divisions truncate toward
        // zero before FloorToInt sees them.
        int nodeX = Mathf.FloorToInt(Mathf.RoundToInt(x + z) / cellSize);
        int nodeZ = Mathf.FloorToInt(z / cellSize);
        return new Vector2(nodeX, nodeZ);
    }
    public Vector2 NodeToCenterLocalPos(float nodeX, float nodeZ)
    {
        // The integer cellSize/2 moves the point to the cell's middle; at cellSize 32, node (0,0)
        // becomes x=z=16 and maps to local (0, 0.16).
        float x = nodeX * cellSize + (cellSize / 2);
        float y = 0;
        float z = nodeZ * cellSize + (cellSize / 2);
        float localX = (x - z);
        float localY = y * Y_CORRECT + (x + z) * W_H_RATE;
        return new Vector2(localX * 0.01f, localY * 0.01f);
    }
    #endregion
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
    public void checkTrung()
    {
        int check = 0;
        for (int i = 0; i < sizeX; i++)
        {
            for (int j = 0; j < sizeZ; j++)
            {
                // Cell centers lie inside a cell rather than on grid lines, so Manager's lookup
                // does not fall on a boundary.
                Vector2 pos = transform.TransformPoint(NodeToCenterLocalPos(i, j));
                Vector2 node = Manager.instance.FindNodeInMaps(pos);
                // A value of 1 in myArray marks a cell taken by a placed building.
                if (Manager.instance.myArray[(int)node.x, (int)node.y] == 1)
                {
                    check++;
                    ChuyenMauDo();
                }
            }
        }
        // Any single hit keeps the tiles red and Yes disabled; only a position with no hits brings
        // back white tiles and an enabled Yes.
        if (check == 0)
        {
            maubt();
        }
    }
    public void SetOder()
    {
        Vector3 pos = transform.GetChild(1).position;
        // Lower objects draw in front: y 2.5 gives order 3750, and y 3 gives 3700.
        transform.GetChild(1).GetComponent<SpriteRenderer>().sortingOrder = Mathf.RoundToInt((40 - pos.y) * 100);
        transform.GetChild(1).GetComponent<SpriteRenderer>().sortingLayerName = "Default";
    }
    public void SetOderBuild()
    {
        Vector3 pos = transform.GetChild(1).position;
        for (int i = 0; i < transform.GetChild(2).childCount; i++)
        {
            // A construction child named "4" is skipped and keeps its own sorting order.
            if (transform.GetChild(2).GetChild(i).name != "4")
            {
                transform.GetChild(2).GetChild(i).GetComponent<SpriteRenderer>().sortingOrder = Mathf.RoundToInt((40 - pos.y) * 100);
            }
        }
        for (int i = 0; i < transform.GetChild(3).childCount; i++)
        {
            // The finished group uses the main sprite's y as well, so it sorts like the building
            // it replaces.
            transform.GetChild(3).GetChild(i).GetComponent<SpriteRenderer>().sortingOrder = Mathf.RoundToInt((40 - pos.y) * 100);
        }
    }
}
