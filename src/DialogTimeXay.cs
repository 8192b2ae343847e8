/*
 * Shows a build-time popup at a given position for three seconds and offers to finish that
 * object's build for 5 coin. The PlayerPrefs key "hientimexay" holds the name of the object the
 * popup is showing, or "a" when it is hidden; Start, show and Close each set it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogTimeXay : MonoBehaviour
{
    public static DialogTimeXay instance;

    public Text txtTime;
    public Image imgFill;

    private Coroutine hien;

    private string tenOb;

    private void Start()
    {
        instance = this;
        PlayerPrefs.SetString("hientimexay", "a");
    }
    public void show(string name, Vector2 pos)
    {
        this.tenOb = name;
        this.transform.position = pos;
        PlayerPrefs.SetString("hientimexay", name);
        this.transform.GetChild(0).localScale = Vector3.one;
        // Stopping the previous coroutine restarts the three-second timer, so an earlier wait
        // cannot close a popup that was just shown again.
        if(this.hien != null)
        {
            StopCoroutine(this.hien);
        }
        this.hien = StartCoroutine(this.hientime());
    }

    public void Close()
    {
        PlayerPrefs.SetString("hientimexay", "a");
        this.transform.GetChild(0).localScale = Vector3.zero;
    }

    public void xaynhanh()
    {
        // Deducts through Manager.TangCoin with -5, then sends "xaynhanh" to the object named in
        // show and hides the popup; with too few coins it shows a notice in three languages
        // instead.
        if(PlayerPrefs.GetInt("coin") >= 5)
        {
            Manager.instance.TangCoin(-5);
            GameObject.Find(this.tenOb).SendMessage("xaynhanh");
            this.Close();
        }
        else
        {
            Manager.instance.ThongBaoCanvas("không đủ vàng!", "Not enough coin!", "Koin tidak cukup!");
        }
    }

    private IEnumerator hientime()
    {
        yield return new WaitForSeconds(3);
        this.Close();
    }
}
