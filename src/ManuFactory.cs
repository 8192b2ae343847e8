/*
 * Places a building on an isometric grid, saves its position and facing in PlayerPrefs keys built
 * from the object's name, and handles moving it and its build countdown. Start either restores a
 * saved building or snaps a new one to the grid, then marks its cells through Manager.SetArray.
 * Holding the building for a second calls BeginMove, which hands its cells to Manager.RemoveArray
 * and wires the DialogMove buttons. During the drag, checkTrung colors the footprint and gates
 * confirmation. ButtonYes commits the new position (and on first placement charges the cost and
 * starts xay), while ButtonNo reverts the move.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ManuFactory : MonoBehaviour {
    [SerializeField] private Color gizmosColor;
    /// <summary>
    /// Footprint in cells along the two grid axes; every cell loop below walks sizeX by sizeZ
    /// nodes.
    /// </summary>
    [SerializeField] private int sizeX;
    [SerializeField] private int sizeZ;
    [SerializeField] private bool showGrid;
    [SerializeField] private int cellSize;
    /// <summary>
    /// Vertical squash of the isometric projection; NodeToLocalPos multiplies by it and
    /// FindNodeInMaps divides by it, so it must not be zero.
    /// </summary>
    [SerializeField] private float W_H_RATE;
    /// <summary>
    /// Pending long-press coroutine, kept so OnMouseUp can cancel it when the press ends before the
    /// one-second wait.
    /// </summary>
    private Coroutine move;
    public bool checkDiChuyen;
    /// <summary>
    /// Facing saved when the move began, so ButtonNo can undo a rotation made during the move.
    /// </summary>
    int quayCu;
    public bool checkXayDung;
    /// <summary>
    /// Seconds left in the build countdown; a tap can finish construction only once this reaches
    /// zero.
    /// </summary>
    public int timeXayDung;
    public int idcongtrinh;
    [SerializeField] GameObject phaoHoa;
    /// <summary>
    /// Set by checkUsd; on first placement ButtonYes charges giamuausd when true and giamuacoin
    /// otherwise.
    /// </summary>
    private bool usd;
    /// <summary>
    /// Cosine of -30 degrees times root 2, about 1.2247. Here it only multiplies y, which is
    /// always 0, so it has no effect on the result.
    /// </summary>
    private float Y_CORRECT = Mathf.Cos(-30f * Mathf.Deg2Rad) * Mathf.Sqrt(2);
	// Use this for initialization
	void Start () {
        // A saved facing of 2 means mirrored, shown by negating the x scale.
        if (PlayerPrefs.GetInt("quay" + gameObject.name) == 2)
        {
            transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
        }
        // No saved x key means the building has never been confirmed, so it is treated as new and
        // still needing construction.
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
        // A building already in move mode does not claim cells here; ButtonYes claims them once
        // the move is confirmed.
        if (!checkDiChuyen)
        {
            for (int x = 0; x < sizeX; x++)
            {
                for (int z = 0; z < sizeZ; z++)
                {
                    // Each cell's corner node is converted to world space and recorded in
                    // Manager's grid.
                    Vector2 pos = transform.TransformPoint(NodeToLocalPos(x, z));
                    Manager.instance.SetArray(pos);
                }
            }
        }
	}
	
    private void OnMouseDown()
    {
        if (!checkDiChuyen)
        {
            // BeginMove sets "move" to 2, so this check fails for every building until the value
            // is 1 again.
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
    /// While moving, the pointer is snapped through posNew, and overlap is rechecked only when the
    /// snapped position actually changes.
    /// </summary>
    private void OnMouseDrag()
    {
        if (checkDiChuyen)
        {
            Vector2 oldPos = transform.position;
            Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Vector2 newPos = Manager.instance.posNew(mousePos);
            transform.position = newPos;
            if (newPos != oldPos)
            {
                checkTrung();
            }
        }
    }
    private void OnMouseUpAsButton()
    {
        // Pointer id 0 is the first touch; taps that land on UI are ignored.
        if (!EventSystem.current.IsPointerOverGameObject(0))
        {
            if (checkXayDung)
            {
                // A tap finishes construction only once the countdown has reached zero. Taps on a
                // finished building only show a notice.
                if (timeXayDung <= 0)
                {
						checkXayDung = false;
                        StartCoroutine(HoanThanhXay());

                }
            }
            else
            {
                Manager.instance.ThongBaoCanvas("Sắp cập nhật!!!", "Coming soon!", "Perbarui nanti!");
            }

        }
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
        Manager.instance.UnlockCam();

    }
    /// <summary>
    /// Releasing within the one-second wait stops this coroutine in OnMouseUp, so only a held press
    /// starts a move.
    /// </summary>
    IEnumerator diChuyen()
    {
        yield return new WaitForSeconds(1);
        BeginMove();
        // The building's own cells are cleared before dragging, so checkTrung does not count them
        // as overlap.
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
        // Listeners are added on each call, and the dialog calls them on this instance.
        DialogMove.instance.btnYes.onClick.AddListener(ButtonYes);
        DialogMove.instance.btnNo.onClick.AddListener(ButtonNo);
        DialogMove.instance.btnDelete.interactable = true;
        DialogMove.instance.btnDelete.onClick.AddListener(ButtonDelete);
        DialogMove.instance.btnRotate.onClick.AddListener(ButtonRotate);

        // Child 0 holds the footprint tiles that ChuyenMauDo and maubt tint.
        transform.GetChild(0).gameObject.SetActive(true);
        checkDiChuyen = true;
        Manager.instance.LockCam();
        Manager.instance.BatLuoi();
        // Lifts the building sprite to the "canvas" layer while it moves; SetOder puts it back on
        // "Default".
        transform.GetChild(1).GetComponent<SpriteRenderer>().sortingLayerName = "canvas";
        transform.GetChild(1).GetComponent<SpriteRenderer>().sortingOrder = 1;
    }
    public void ButtonYes()
    {
        DialogMove.instance.Close();
        Manager.instance.TatLuoi();
        transform.GetChild(0).gameObject.SetActive(false);
        transform.position = new Vector3(transform.position.x, transform.position.y, 0);
        checkDiChuyen = false;
        // Claims the cells at the confirmed position, which diChuyen had released.
        for (int x = 0; x < sizeX; x++)
        {
            for (int z = 0; z < sizeZ; z++)
            {
                Vector2 pos = transform.TransformPoint(NodeToLocalPos(x, z));
                Manager.instance.SetArray(pos);
            }
        }
        // Runs only on first placement: it sets the per-building counters, takes the price in the
        // chosen currency, takes the workers, and starts construction.
        if (!PlayerPrefs.HasKey("x" + gameObject.name))
        {
            PlayerPrefs.SetInt("slcongtrinh" + idcongtrinh, PlayerPrefs.GetInt("slcongtrinh" + idcongtrinh) + 1);
            PlayerPrefs.SetInt("level" + gameObject.name, 1);
            PlayerPrefs.SetInt("levelupgrade" + gameObject.name, 1);
            PlayerPrefs.SetInt("slosanxuat" + gameObject.name, 1);
            PlayerPrefs.SetInt("dangsanxuat" + gameObject.name, 0);
            PlayerPrefs.SetInt("hoanthanh" + gameObject.name, 0);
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
        // Writing the x key after the branch makes later confirmations skip the first-placement
        // setup.
        PlayerPrefs.SetFloat("x" + gameObject.name, transform.position.x);
        PlayerPrefs.SetFloat("y" + gameObject.name, transform.position.y);
        SetOder();
        SetOderBuild();
    }
    public void ButtonNo()
    {
        // A saved building returns to its old position and facing and claims its old cells again.
        // An unsaved one is destroyed without charge.
        if (PlayerPrefs.HasKey("x" + gameObject.name))
        {
            // A rotation made while moving is undone, on screen and in the saved facing.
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

        }
        else
        {
            DialogMove.instance.Close();
            Manager.instance.TatLuoi();
            Destroy(gameObject);
        }
    }
    public void ButtonDelete()
    {

        // Saved buildings go through the DialogPhaHuy confirmation, which receives the object's
        // name. Unsaved ones are removed at once.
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
    /// <summary>
    /// Deletes the x key and refunds the USD price minus 10, plus workers equal to congnhan + level
    /// - 1. For example, congnhan 3 at level 4 gives back 6.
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
    public void ButtonRotate()
    {
        // Toggles the saved state between 1 and 2. Any other value, including a missing key,
        // counts as 1 (unmirrored) and becomes 2.
        if (PlayerPrefs.GetInt("quay" + gameObject.name) != 2)
        {
            PlayerPrefs.SetInt("quay" + gameObject.name, 2);
        }
        else
        {
            PlayerPrefs.SetInt("quay" + gameObject.name, 1);
        }
        // Mirroring the sprite also mirrors the footprint, because cell positions go through
        // TransformPoint, so overlap is checked again.
        transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
        checkTrung();

    }
    private void OnDrawGizmos()
    {
        if (showGrid)
        { 
            Gizmos.color = gizmosColor;
            // Uses <= so that sizeX + 1 and sizeZ + 1 lines outline all cells.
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
    /// Maps grid node to local isometric position. With cellSize 100 and W_H_RATE 0.5, node (1,0)
    /// gives x=100, z=0, localX 100, localY 50, then scaling by 0.01 gives (1, 0.5). Node (1,1)
    /// gives (0, 1).
    /// </summary>
    public Vector2 NodeToLocalPos(int nodeX, int nodeZ)
    {
        float x = nodeX * cellSize;
        float y = 0;
        float z = nodeZ * cellSize;
        //Calculate vi tri 
        float localX = (x - z);
        float localY = (y * Y_CORRECT) + (x + z) * W_H_RATE;
        return new Vector2(localX * 0.01f, localY * 0.01f);
    }
    /// <summary>
    /// Inverts NodeToLocalPos: z = (localY - localX*W)/(2W) and x = localX + z. Local (1, 0.5)
    /// becomes (100, 50), which gives z 0 and nodeX 100/100 = 1. The division is integer division,
    /// so it truncates before FloorToInt.
    /// </summary>
    public Vector2 FindNodeInMaps(Vector3 target)
    {
        Vector3 convertPos = transform.InverseTransformPoint(target) * 100;
        int z = Mathf.RoundToInt((convertPos.y - convertPos.x * W_H_RATE) / (2 * W_H_RATE));
        int nodeX = Mathf.FloorToInt(Mathf.RoundToInt(convertPos.x + z) / cellSize);
        int nodeZ = Mathf.FloorToInt(z / cellSize);
        return new Vector2(nodeX, nodeZ);
    }
    /// <summary>
    /// Same projection shifted by half a cell, so a lookup hits the cell's interior rather than its
    /// edges. cellSize / 2 is integer division, so an odd cellSize drops the half unit.
    /// </summary>
    public Vector2 NodeToCenterLocalPos(float nodeX, float nodeZ)
    {
        float x = nodeX * cellSize + (cellSize / 2);
        float y = 0;
        float z = nodeZ * cellSize + (cellSize / 2);
        //Calculate vi tri 
        float localX = (x - z);
        float localY = (y * Y_CORRECT) + (x + z) * W_H_RATE;
        return new Vector2(localX * 0.01f, localY * 0.01f);
    }
    /// <summary>
    /// Disables confirmation and tints every footprint tile red.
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
    /// Counts footprint cells whose center falls on a Manager grid entry equal to 1. Any hit keeps
    /// confirmation disabled, and zero hits restore the tiles and the button.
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
                if (Manager.instance.myArray [(int)node.x, (int)node.y] == 1){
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
    public void xayDung()
    {
        // Once the "huongdan" key exists, the countdown is cut to 3 seconds.
        if (PlayerPrefs.HasKey("huongdan"))
        {
            timeXayDung = 3;
        }
        // Hides the finished sprite (child 1) and shows the construction visuals (child 2).
        transform.GetChild(1).gameObject.SetActive(false);
        transform.GetChild(2).gameObject.SetActive(true);
        StartCoroutine(xay());
        btnSetting.instance.xaynha();
    }
    /// <summary>
    /// Re-launches itself every second until the countdown reaches zero.
    /// </summary>
    IEnumerator xay()
    {
        yield return new WaitForSeconds(1);
        timeXayDung--;
        if (PlayerPrefs.GetString("hientimexay") == name)
        {
            // Minutes and seconds without zero padding, so 65 shows as "1:5". The fill is the
            // elapsed fraction: timexay 60 with 45 left gives 15/60 = 0.25.
            DialogTimeXay.instance.txtTime.text = timeXayDung / 60 + ":" + timeXayDung % 60;
            DialogTimeXay.instance.imgFill.fillAmount = (float)(Manager.instance.ct.data[idcongtrinh].timexay - timeXayDung) / Manager.instance.ct.data[idcongtrinh].timexay;
        }
        if (timeXayDung > 0)
        {
            StartCoroutine(xay());
        }
        else
        {
            // At zero, the construction visuals give way to children 3 and 4, and a tap then calls
            // HoanThanhXay.
            if (PlayerPrefs.GetString("hientimexay") == name)
                DialogTimeXay.instance.Close();
            this.transform.GetChild(2).gameObject.SetActive(false);
            this.transform.GetChild(3).gameObject.SetActive(true);
            this.transform.GetChild(4).gameObject.SetActive(true);
        }
    }
    IEnumerator HoanThanhXay()
    {
        transform.GetChild(6).gameObject.SetActive(true);
        btnSetting.instance.nhamoi();
        // Fireworks spawn one unit above child 4.
        Instantiate(phaoHoa, new Vector3(transform.GetChild(4).position.x, transform.GetChild(4).position.y+1, 0), Quaternion.identity);
        transform.GetChild(3).gameObject.SetActive(false);
        transform.GetChild(1).gameObject.SetActive(true);
        float time1 = Time.time;
        float time2 = Time.time;
        // Child 4 rises 0.01 per step for about two seconds; each wait lasts at least a frame, so
        // the total rise depends on frame rate.
        while (time2 - time1 < 2f)
        {
            time2 = Time.time;
            yield return new WaitForSeconds(0.01f);
            transform.GetChild(4).transform.position = new Vector3(transform.GetChild(4).position.x, transform.GetChild(4).position.y + 0.01f, 0);
        }
        transform.GetChild(4).gameObject.SetActive(false);
        if(transform.GetChild(3).gameObject.activeInHierarchy)
        {
            transform.GetChild(3).gameObject.SetActive(false);
        }
        
    }
    public void SetOder()
    {
        Vector3 pos = transform.GetChild(1).position;
        // Sprites lower on screen draw in front: y 2.5 gives order 3750 and y 3.0 gives 3700.
        transform.GetChild(1).GetComponent<SpriteRenderer>().sortingOrder = Mathf.RoundToInt((40 - pos.y) * 100);
        transform.GetChild(1).GetComponent<SpriteRenderer>().sortingLayerName = "Default";
    }
    public void SetOderBuild()
    {
        Vector3 pos = transform.GetChild(1).position;
        for (int i = 0; i < transform.GetChild(2).childCount; i++)
        {
            // The child named "4" keeps its own order; every other construction sprite and all of
            // child 3 share the building's order.
            if (transform.GetChild(2).GetChild(i).name != "4")
                transform.GetChild(2).GetChild(i).GetComponent<SpriteRenderer>().sortingOrder = Mathf.RoundToInt((40 - pos.y) * 100);
        }
        for (int i = 0; i < transform.GetChild(3).childCount; i++)
        {
            transform.GetChild(3).GetChild(i).GetComponent<SpriteRenderer>().sortingOrder = Mathf.RoundToInt((40 - pos.y) * 100);
        }
    }
    /// <summary>
    /// Must be called before a first ButtonYes to choose the currency charged.
    /// </summary>
    public void checkUsd(bool check)
    {
        usd = check;
    }
}
