/*
 * Places a multi-cell building on an isometric grid, keeps its position and mirroring in
 * PlayerPrefs, and registers its footprint cells with Manager. A quick tap plays a click
 * animation, opens the Detail panel and moves the camera. Holding for one second lifts the
 * building and frees its cells, then opens DialogMove. Drags then snap it through Manager.posNew
 * and turn the footprint red wherever a cell is taken. ButtonYes registers the cells at the new
 * spot and saves it; ButtonNo puts back the earlier position and mirroring and registers the cells
 * there. Taps and long presses act only while the PlayerPrefs key "move" is 1, and BeginMove sets
 * it to 2.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class MainHouse : MonoBehaviour
{
    #region class members
    [SerializeField] private Color gizmosColor;
    /// <summary>
    /// sizeX and sizeZ count footprint cells along the two grid axes, and every footprint loop
    /// walks sizeX by sizeZ nodes.
    /// </summary>
    [SerializeField] private int sizeX;
    [SerializeField] private int sizeZ;
    [SerializeField] private bool showGrid;
    /// <summary>
    /// cellSize is in hundredths of a local unit, because NodeToLocalPos scales its result by 0.01.
    /// </summary>
    [SerializeField] private int cellSize;
    [SerializeField] private float W_H_RATE;

    private float Y_CORRECT = Mathf.Cos(-30f * Mathf.Deg2Rad) * Mathf.Sqrt(2f);
    #endregion

    Coroutine move;
    /// <summary>
    /// True while the building is lifted; drags move it only then, and its cells are freed in
    /// Manager until ButtonYes or ButtonNo runs.
    /// </summary>
    public bool checkDiChuyen;
    /// <summary>
    /// The "quay" value read when a move begins, so ButtonNo can compare against it.
    /// </summary>
    int quayCu;

    public int idcongtrinh;

    /// <summary>
    /// posOld and downTime are set on press and checked on release to tell a tap from a drag or a
    /// hold.
    /// </summary>
    Vector3 posOld;
    Vector3 posNew;
    float downTime;
    private void Start()
    {
        // A stored 2 means mirrored, and mirroring is done by negating the x scale, so one flip of
        // the prefab scale restores it.
        if (PlayerPrefs.GetInt("quay" + gameObject.name) == 2)
        {
            transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
        }
        if (PlayerPrefs.HasKey("x" + gameObject.name))
        {
            transform.position = new Vector3(PlayerPrefs.GetFloat("x" + gameObject.name), PlayerPrefs.GetFloat("y" + gameObject.name), 0);
            
        }
        // Both a saved and a scene position still pass through Manager.posStart before the cells
        // are marked.
        transform.position=Manager.instance.posStart(transform.position);
        // A placed building marks each corner node of its footprint, the same points ButtonYes and
        // ButtonNo write back.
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
        setOder();
    }

    private void OnMouseDown()
    {      
        posOld = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        downTime = Time.time;
        if (!checkDiChuyen)
        {            
            // The coroutine waits 1 s before lifting; OnMouseUp stops it, so a shorter press never
            // starts a move.
            if (PlayerPrefs.GetInt("move") == 1)
            {
                    move = StartCoroutine(diChuyen());
            }            
        }
        else
        {
            // While lifted, pressing locks the camera so the drag moves the building, not the
            // view.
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

            // The overlap scan runs only when snapping actually changed the position, not on every
            // drag frame.
            if (transform.position != oldPos) {
                checkTrung(); }
        }

    }

    private void OnMouseUp()
    {
        if (!checkDiChuyen)
        {
            if (move != null)
                StopCoroutine(move);
        }

        Manager.instance.UnlockCam();
        posNew = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        if (!EventSystem.current.IsPointerOverGameObject(0))
        {
            // Counts as a tap only when released within 0.2 world units of the press point and
            // under 0.2 s after it.
            if (Vector3.Distance(posOld, posNew) < 0.2f)
            {
                if (Time.time - downTime < 0.2f)
                {
                    if (PlayerPrefs.GetInt("move") == 1)
                    {
                        transform.GetChild(1).GetComponent<Animator>().Play("ClickOb", -1, 0);
                        Detail.instance.Open("Nhà chính", "Main house", "Rumah utama", false ,1);
                        Manager.instance.MoveCam(transform.position);
                    }
                }               
            }
        }

    }

    IEnumerator diChuyen()
    {
        yield return new WaitForSeconds(1f);

        BeginMove();

        // The building's own cells are freed so checkTrung does not flag its old footprint as
        // taken.
        for (int i = 0; i < sizeX; i++)
        {
            for (int j = 0; j < sizeZ; j++)
            {
                Vector2 pos = transform.TransformPoint(NodeToLocalPos(i, j));

                Manager.instance.RemoveArray(pos);
            
            }
        }
    }

    public void BeginMove()
    {
        // With "move" at 2, OnMouseDown and OnMouseUp on any building skip their actions, since
        // both test for 1.
        PlayerPrefs.SetInt("move",2);
        DialogMove.instance.Open();
        DialogMove.instance.posOld = transform.position;
        quayCu = PlayerPrefs.GetInt("quay" + gameObject.name, 1);
        DialogMove.instance.btnYes.onClick.AddListener(ButtonYes);
        DialogMove.instance.btnNo.onClick.AddListener(ButtonNo);
        DialogMove.instance.btnDelete.interactable = false;
        DialogMove.instance.btnRotate.onClick.AddListener(ButtonRotate);
        // Child 0 holds the footprint sprites that ChuyenMauDo and maubt recolour.
        transform.GetChild(0).gameObject.SetActive(true);
        checkDiChuyen = true;
        Manager.instance.LockCam();

        Manager.instance.BatLuoi();

        // The sprite goes to the "canvas" layer while moving; setOder puts it back on "Default".
        transform.GetChild(1).GetComponent<SpriteRenderer>().sortingLayerName = "canvas";
        transform.GetChild(1).GetComponent<SpriteRenderer>().sortingOrder = 1;
    }

    public void ButtonYes()
    {
        DialogMove.instance.Close();
        Manager.instance.TatLuoi();
        transform.GetChild(0).gameObject.SetActive(false);
        // z is flattened to 0, matching the position Start builds on load.
        transform.position=new Vector3(transform.position.x,transform.position.y,0);
        checkDiChuyen = false;

        for (int i = 0; i < sizeX; i++)
        {
            for (int j = 0; j < sizeZ; j++)
            {
                Vector2 pos = transform.TransformPoint(NodeToLocalPos(i, j));

                Manager.instance.SetArray(pos);
            }
        }

        // A first placement stores 1 so the key exists for later moves.
        if (!PlayerPrefs.HasKey("quay" + gameObject.name))
        {
            PlayerPrefs.SetInt("quay" +gameObject.name, 1);
        }

        PlayerPrefs.SetFloat("x" + gameObject.name, transform.position.x);
        PlayerPrefs.SetFloat("y" + gameObject.name, transform.position.y);

        setOder();
    }
    public void ButtonNo()
    {
        if (PlayerPrefs.GetInt("quay" + gameObject.name) != quayCu)
        {
            transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
            PlayerPrefs.SetInt("quay" + gameObject.name, quayCu);
        }
        DialogMove.instance.Close();
        Manager.instance.TatLuoi();
        // posOld on DialogMove was set by BeginMove to the position before the move.
        transform.position = DialogMove.instance.posOld;
        transform.GetChild(0).gameObject.SetActive(false);
        checkDiChuyen = false;

        // Cells are registered again at the restored spot, since diChuyen freed them.
        for (int i = 0; i < sizeX; i++)
        {
            for (int j = 0; j < sizeZ; j++)
            {
                Vector2 pos = transform.TransformPoint(NodeToLocalPos(i, j));

                Manager.instance.SetArray(pos);
            }
        }
        setOder();
    }
    public void ButtonRotate()
    {
        // Any value other than 2, including a missing key read as 0, becomes 2; 2 becomes 1.
        if (PlayerPrefs.GetInt("quay" + gameObject.name)!=2)
        {
            PlayerPrefs.SetInt("quay" + gameObject.name,2);
        }
        else
        {
            PlayerPrefs.SetInt("quay" + gameObject.name, 1);
        }

        transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
        // Mirroring can change which cells the footprint covers, so overlap is checked again.
        checkTrung();
    }

    #region grid lines

    private void OnDrawGizmos()
    {
        if (showGrid)
        {
            Gizmos.color = gizmosColor;
            // The bounds are inclusive so sizeX + 1 lines enclose sizeX cells, and likewise for
            // sizeZ.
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
    #endregion


    #region map utils
    /// <summary>
    /// Maps grid nodes to isometric local space; with cellSize 100 and W_H_RATE 0.5, node (2,1)
    /// gives x 200, z 100, localX 100 and localY 150, returned as (1.0, 1.5).
    /// </summary>
    public Vector2 NodeToLocalPos(int nodeX, int nodeZ)
    {

        float x = nodeX * cellSize;
        float y = 0;
        float z = nodeZ * cellSize;

        float localX = (x - z);
        float localY = (y * Y_CORRECT) + ((x + z) * W_H_RATE);

        return new Vector2((localX * 0.01f), (localY * 0.01f));
    }

    /// <summary>
    /// Undoes NodeToLocalPos: for (1.0, 1.5) with the values above, x is 100, z is round((150 - 50)
    /// / 1) = 100, and x + z = 200, giving node (2,1).
    /// </summary>
    public Vector2 FindNodeInMaps(Vector3 target)
    {
        Vector3 localTarget = transform.InverseTransformPoint(target);

        float x = localTarget.x * 100;
        int z = Mathf.RoundToInt((localTarget.y * 100 - (x * W_H_RATE)) / (2 * W_H_RATE));

        // Both sides are ints, so the division truncates toward zero before FloorToInt sees it.
        int nodeX = Mathf.FloorToInt(Mathf.RoundToInt(x + z) / cellSize);
        int nodeZ = Mathf.FloorToInt(z / cellSize);

        return new Vector2(nodeX, nodeZ);
    }

    /// <summary>
    /// cellSize / 2 is integer division; with cellSize 100, node (0,0) lands at x = z = 50, giving
    /// localX 0 and localY 100 * W_H_RATE * 0.01.
    /// </summary>
    public Vector2 NodeToCenterLocalPos(float nodeX, float nodeZ)
    {

        float x = nodeX * cellSize + cellSize / 2;
        float y = 0;
        float z = nodeZ * cellSize + cellSize / 2;

        float localX = (x - z);
        float localY = (y * Y_CORRECT) + ((x + z) * W_H_RATE);

        return new Vector2((localX * 0.01f), (localY * 0.01f));
    }
    #endregion

    public void ChuyenMauDo()
    {
        // Confirm stays disabled until maubt runs after a scan with no taken cell.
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
                // Cell centres are looked up through Manager's FindNodeInMaps and its myArray,
                // where a 1 marks a taken cell.
                Vector2 pos = transform.TransformPoint(NodeToCenterLocalPos(i, j));
                Vector2 node = Manager.instance.FindNodeInMaps(pos);

                // A single occupied cell turns the footprint red and disables Confirm. When no
                // cell is occupied, check stays at 0 and the normal look is restored.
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

    public void setOder()
    {
        Vector3 pos = transform.GetChild(1).position;
        // Lower sprites get higher orders and draw in front; a y of 2.5 gives (40 - 2.5) * 100 =
        // 3750.
        transform.GetChild(1).GetComponent<SpriteRenderer>().sortingOrder = Mathf.RoundToInt((40-pos.y) * 100);
        transform.GetChild(1).GetComponent<SpriteRenderer>().sortingLayerName = "Default";
    }

}
