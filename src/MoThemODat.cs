/*
 * Runs one expandable plot, an isometric grid of sizeX by sizeZ cells whose unLock state runs from
 * 0 up to 4. Start registers each cell's world position with Manager.SetArray, checkUnLock makes
 * the plot unlockable once a neighbour in tg is finished, and LuuGame restores a saved build. Taps
 * open DialogMoROng or DialogTimeXay depending on the state. MoXayDung starts the DemNguoc
 * countdown, which saves its remaining seconds and the wall-clock time on each tick so that a
 * restart can deduct the time spent away. On completion, hoanthanh shows the fences, removes the
 * cells from Manager and has every plot recheck its neighbours.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Color = UnityEngine.Color;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;

public class MoThemODat : MonoBehaviour
{
    [SerializeField] private Color gizmosColor;
    /// <summary>
    /// sizeX and sizeZ count the cells along each grid axis, and cellSize is a cell's edge in the
    /// units that NodeToLocalPos scales by 0.01.
    /// </summary>
    [SerializeField] private int sizeX;
    [SerializeField] private int sizeZ;
    [SerializeField] private bool showGrid;
    [SerializeField] private int cellSize;
    /// <summary>
    /// Vertical squash of the isometric projection: the local height per unit of x + z, before the
    /// 0.01 scale is applied.
    /// </summary>
    [SerializeField] private float W_H_RATE;
    /// <summary>
    /// Fence objects indexed by tiepGiap.vitri. checkUnLock hides the one that faces a finished
    /// neighbour.
    /// </summary>
    [SerializeField] private GameObject[] Hangrao;
    /// <summary>
    /// timeGoc is the full build length used for the progress fill, and time holds the seconds
    /// still left. Start sets both to 60, overriding the inspector values.
    /// </summary>
    [SerializeField] private int timeGoc;
    [SerializeField] private int time;
    /// <summary>
    /// Pairs a neighbouring plot (ob) with the index into Hangrao of the fence on the side that
    /// faces it.
    /// </summary>
    [Serializable]
    public struct tiepGiap
    {
        public int vitri;
        public GameObject ob;
    }

    public tiepGiap[] tg;
    private float Y_CORRECT = Mathf.Cos(-30 * Mathf.Deg2Rad) * Mathf.Sqrt(2);
    public int unLock;
    // 0 khi chưa mở khóa
    // 1 khi chưa xây dụng
    // 2 khi đang xây dựng
    // 3 khi đã xây dựng
    [SerializeField] private Sprite hangRaoNangCap1;
    [SerializeField] private Sprite haangRaoNangCap2;
    private void Start()
    {
        timeGoc = 60;
        time = 60;
        // This runs before the cell loop because each cell's world position is derived from the
        // transform.
        transform.position = Manager.instance.posStart(transform.position);
        // A plot already set to 4 skips cell registration and loses its collider, so it takes no
        // taps.
        if(unLock != 4)
        for (int x = 0; x < sizeX; x++)
        {
            for (int z = 0; z < sizeZ; z++)
            {
                Vector2 pos = transform.TransformPoint(NodeToLocalPos(x, z));
                Manager.instance.SetArray(pos);
            }
        }
        else gameObject.GetComponent<PolygonCollider2D>().enabled = false;
        // Saved state is applied after checkUnLock, so a resumed build or a finished plot replaces
        // the state and marker that checkUnLock may have set.
        checkUnLock();
        LuuGame();
        // This is the same hangrao flag that NangCapHangRao checks. When it is 1, this plot's
        // fences take the upgraded sprites.
        if (PlayerPrefs.GetInt("hangrao") == 1)
        {
            nangcap();
        }
    }

    public void LuuGame()
    {
        // A finished plot takes precedence over any saved countdown.
        if (PlayerPrefs.HasKey("damoodat" + gameObject.name))
        {
            hoanthanh();
        }
        else if(PlayerPrefs.HasKey("time"+gameObject.name))
        {
            // Seconds since 1 January 2000, measured against the save made on the last tick.
            int hieu = (DateTime.Now - new DateTime(2000, 1, 1)).Days * 24 * 60 * 60 + DateTime.Now.Hour * 60 * 60 + DateTime.Now.Minute * 60 + DateTime.Now.Second - PlayerPrefs.GetInt("timethoat" + gameObject.name);
            // Example: 40 s were left at the last tick and 15 s have passed, so hieu is 15, time
            // becomes 25 and the countdown resumes. Once 40 s or more have passed, the plot
            // finishes at once.
            if(hieu >= PlayerPrefs.GetInt("time"+gameObject.name))
            {
                unLock = 3;
                hoanthanh();
                PlayerPrefs.SetInt("damoodat"+gameObject.name, 1);
            }else
            {
                time = PlayerPrefs.GetInt("time"+gameObject.name) - hieu;
                MoXayDung();
            }
           
           
        }
       
    }
    /// <summary>
    /// Press position and press time, compared on release to tell a tap from a drag.
    /// </summary>
    private Vector3 posNew, posOld;
    float downTime;
    private void OnMouseDown()
    {
        posOld = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        downTime = Time.time;
    }



    private void OnMouseUp()
    {
        posNew = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        if(!EventSystem.current.IsPointerOverGameObject(0))
        if (Vector3.Distance(posOld, posNew) < 0.2f && Time.time - downTime < 0.2f && PlayerPrefs.GetInt("move") == 1)
        {
            // Without the huongdan key, every state responds. With the key, taps only work at
            // huongdan 6: the locked state gets no notice, and the unlockable state also calls
            // SinhBanTayCanvas on btnUSD.
            if(!PlayerPrefs.HasKey("huongdan"))
            {
                if (unLock == 0)
                {
                    Manager.instance.ThongBao("Hãy mở khóa khu vực lân cận trước!", "Unlock adjacent expansion!", "Buka ekspansi yang berdekatan!", transform.position);
                }

                if (unLock == 1)
                {
                    DialogMoROng.instance.Open(gameObject.name);
                }

                if (unLock == 2)
                {
                    DialogTimeXay.instance.show(gameObject.name, transform.GetChild(1).position);
                    // Minutes and seconds are not padded, so 125 s shows as 2:5.
                    DialogTimeXay.instance.txtTime.text = time / 60 + ":" + time % 60;
                    // The bar's total is timeGoc, 60 s. Example: time 45 gives a fill of 0.25.
                    DialogTimeXay.instance.imgFill.fillAmount = (float) (timeGoc - time) / timeGoc;
                }

                // A tap at state 3 finishes the plot. At state 4 the collider is off, so no taps
                // arrive.
                if (unLock == 3)
                {
                    hoanthanh();
                }
            }else
            {
                if(PlayerPrefs.GetInt("huongdan") == 6)
                {
                    if (unLock == 1)
                    {
                        DialogMoROng.instance.Open(gameObject.name);
                        Manager.instance.SinhBanTayCanvas(GameObject.Find("DialogMoROng/dialog/btnUSD").transform);
                    }

                    if (unLock == 2)
                    {
                        DialogTimeXay.instance.show(gameObject.name, transform.GetChild(1).position);
                        DialogTimeXay.instance.txtTime.text = time / 60 + ":" + time % 60;
                        DialogTimeXay.instance.imgFill.fillAmount = (float) (timeGoc - time) / timeGoc;
                    }

                    if (unLock == 3)
                    {
                        hoanthanh();
                    }
                }
            }
        }
    }

    /// <summary>
    /// This does not stop DemNguoc. Its next tick saves 0 and drops time to -1, and since that is
    /// not above 0, the plot finishes.
    /// </summary>
    public void xaynhanh()
    {
        time = 0;
        Manager.instance.buff(transform.position);
    }
    
    public void MoXayDung()
    {
        // Children: 0 is the locked look, 1 the build timer, 2 the finished fences and 3 the
        // unlockable marker. A countdown that LuuGame resumes has its saved time and was counted
        // for the mission when it was bought, so only a new purchase counts.
        if (!PlayerPrefs.HasKey("time" + gameObject.name))
            DialogMission.instance.checknvmodat();
        transform.GetChild(0).gameObject.SetActive(false);
        transform.GetChild(1).gameObject.SetActive(true);
        transform.GetChild(3).gameObject.SetActive(false);
        unLock = 2;
        StartCoroutine(DemNguoc());
        if (PlayerPrefs.GetInt("huongdan") == 7)
        {
            StartCoroutine(delayHD());
        }
        btnSetting.instance.morongdat();
    }

    /// <summary>
    /// Child 2 holds four fence sides, each with four sprite children. Sides 0 and 3 take
    /// hangRaoNangCap1, and sides 1 and 2 take haangRaoNangCap2.
    /// </summary>
    public void nangcap()
    {
        for (int i = 0; i < 4; i++)
        {
            if (i == 0 || i == 3)
            {
                transform.GetChild(2).GetChild(i).GetChild(0).GetComponent<SpriteRenderer>().sprite = hangRaoNangCap1;
                transform.GetChild(2).GetChild(i).GetChild(1).GetComponent<SpriteRenderer>().sprite = hangRaoNangCap1;
                transform.GetChild(2).GetChild(i).GetChild(2).GetComponent<SpriteRenderer>().sprite = hangRaoNangCap1;
                transform.GetChild(2).GetChild(i).GetChild(3).GetComponent<SpriteRenderer>().sprite = hangRaoNangCap1;
            }else
            {
                transform.GetChild(2).GetChild(i).GetChild(0).GetComponent<SpriteRenderer>().sprite = haangRaoNangCap2;
                transform.GetChild(2).GetChild(i).GetChild(1).GetComponent<SpriteRenderer>().sprite = haangRaoNangCap2;
                transform.GetChild(2).GetChild(i).GetChild(2).GetComponent<SpriteRenderer>().sprite = haangRaoNangCap2;
                transform.GetChild(2).GetChild(i).GetChild(3).GetComponent<SpriteRenderer>().sprite = haangRaoNangCap2;
            }
        }
    }

    /// <summary>
    /// Waits 2 s, then moves the camera to the object named congtrinh00 and calls SinhBanTay at its
    /// child 1. GameObject.Find only returns that object if it exists and is active.
    /// </summary>
    IEnumerator delayHD()
    {
        yield return new WaitForSeconds(2);
        Manager.instance.MoveCam(GameObject.Find("congtrinh00").transform.position);
        Manager.instance.SinhBanTay(GameObject.Find("congtrinh00").transform.GetChild(1).position);
    }
    
    /// <summary>
    /// State 4 is final. The collider is disabled so taps stop, the cells leave Manager's array,
    /// and every plot reruns checkUnLock, so neighbours still at 0 become unlockable now that this
    /// plot's child 2 is active.
    /// </summary>
    public void hoanthanh()
    {
        transform.GetChild(0).gameObject.SetActive(false);
        transform.GetChild(1).gameObject.SetActive(false);
        transform.GetChild(3).gameObject.SetActive(false);
        transform.GetChild(2).gameObject.SetActive(true);
        unLock = 4;
        gameObject.GetComponent<PolygonCollider2D>().enabled = false;
        setArrayVe0();
        var mods = FindObjectsOfType<MoThemODat>();
        foreach (var t in mods)
        {
            t.GetComponent<MoThemODat>().checkUnLock();
        }
    }

    /// <summary>
    /// Each tick saves the remaining seconds before the decrement, together with the wall-clock
    /// seconds since 2000, and LuuGame subtracts these on the next start. Starting from 60, the
    /// plot finishes after 60 ticks of about one second each.
    /// </summary>
    IEnumerator DemNguoc()
    {
        yield return new WaitForSeconds(1);
        PlayerPrefs.SetInt("time"+gameObject.name, time);
        PlayerPrefs.SetInt("timethoat"+gameObject.name, (DateTime.Now - new DateTime(2000, 1, 1)).Days * 24 * 60 * 60 + DateTime.Now.Hour * 60 * 60 + DateTime.Now.Minute * 60 + DateTime.Now.Second);
        time--;
        // Only the plot whose name is stored under hientimexay refreshes the open dialog.
        if (PlayerPrefs.GetString("hientimexay") == gameObject.name)
        {
            DialogTimeXay.instance.txtTime.text = time / 60 + ":" + time % 60;
            DialogTimeXay.instance.imgFill.fillAmount = (float) (timeGoc - time) / timeGoc;
        }
        

        if (time > 0)
        {
            StartCoroutine(DemNguoc());
        }
        else
        {
            unLock = 3;
            hoanthanh();
            PlayerPrefs.SetInt("damoodat"+gameObject.name, 1);
        }
    }

  

    /// <summary>
    /// Removes the same cell positions that Start registered. They match only while the transform
    /// has not moved since then.
    /// </summary>
    public void setArrayVe0()
    {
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
    /// A plot at 0 becomes unlockable once any neighbour in tg has its finished fences (child 2)
    /// active. The fence facing an unfinished neighbour stays visible and the one facing a finished
    /// neighbour is hidden. Other states are left unchanged.
    /// </summary>
    public void checkUnLock()
    {
        for (int i = 0; i < tg.Length; i++)
        {
            if (!tg[i].ob.transform.GetChild(2).gameObject.activeInHierarchy)
            {
                Hangrao[tg[i].vitri].SetActive(true);
            }
            else
            {
                Hangrao[tg[i].vitri].SetActive(false);
                if (unLock == 0)
                {
                    unLock = 1;
                    transform.GetChild(3).gameObject.SetActive(true);
                }
            }
        }
    }
    
    
    /// <summary>
    /// In the editor, when showGrid is set, draws sizeX + 1 lines along one axis and sizeZ + 1
    /// lines along the other, tracing the cell edges.
    /// </summary>
    private void OnDrawGizmos()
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
    /// Projects a cell corner to local space: local x is x - z and local y is (x + z) * W_H_RATE,
    /// both multiplied by 0.01. With cellSize 100 and W_H_RATE 0.5, node (1, 0) gives (1, 0.5) and
    /// node (0, 1) gives (-1, 0.5).
    /// </summary>
    public Vector2 NodeToLocalPos(int nodeX, int nodeZ)
    {
        var x = nodeX * cellSize;
        var y = 0;
        var z = nodeZ * cellSize;
        var localX = (x - z);
        var localY = y * Y_CORRECT + (x + z) * W_H_RATE;
        return new Vector2(localX * 0.01f, localY * 0.01f);
    }  

    
    /// <summary>
    /// Inverts NodeToLocalPos: z = (100y - 100x * W_H_RATE) / (2 * W_H_RATE), then node x comes
    /// from x + z, and each is divided by cellSize. With cellSize 100 and W_H_RATE 0.5, local point
    /// (1, 0.5) gives z 0 and node (1, 0).
    /// </summary>
    public Vector2 FindNodeInMaps(Vector3 target)
    {
        var localTarget = transform.InverseTransformPoint(target);
        var x = localTarget.x * 100f;
        var z = Mathf.RoundToInt((localTarget.y * 100f - x * W_H_RATE) / (2 * W_H_RATE));
        var nodeX = Mathf.FloorToInt(Mathf.RoundToInt(x + z) / cellSize);
        var nodeZ = Mathf.FloorToInt(z / cellSize);
        return new Vector2(nodeX, nodeZ);
    }

    /// <summary>
    /// Works like NodeToLocalPos but offsets by half a cell on both axes, where cellSize / 2 is
    /// integer division. With cellSize 100 and W_H_RATE 0.5, node (0, 0) gives (0, 0.5).
    /// </summary>
    public Vector2 NodeToCenterLocalPos(float nodeX, float nodeZ)
    {
        var x = nodeX * cellSize + cellSize / 2;
        var y = 0;
        var z = nodeZ * cellSize + cellSize / 2;
        var localX = (x - z);
        var localY = y * Y_CORRECT + (x + z) * W_H_RATE;
        return new Vector2(localX * 0.01f, localY * 0.01f);
    }
}
