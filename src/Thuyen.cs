/*
 * Runs one delivery boat's order, whose category (loai), item id and required amount live in
 * PlayerPrefs keys suffixed with id. Show reloads that order and refreshes the icon, name and
 * stock/required text, then checkSL compares the matching stock key with the amount and sets check
 * and the button sprite. When check holds and no delivery is pending, giaoHang deducts the stock,
 * computes the payout and starts a 105-second lock. It then runs delayHieuUng, which animates each
 * unit, pays out, sends the boat off and calls LoadIDNew to roll and save a fresh order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Thuyen : MonoBehaviour
{
    /// <summary>
    /// Index of this boat; it suffixes the PlayerPrefs order keys and picks this boat's slot in
    /// ControlTHuyen's mangThuyen and posHieuUng.
    /// </summary>
    public int id;
    [SerializeField] GameObject hieuUngTha;
    [SerializeField] GameObject vpTha;
    [SerializeField] Image btnok, thung, icon;
    [SerializeField] Text txtName, txtSL;
    [SerializeField] Sprite thungOpen, thungLock,ok,unok;
    /// <summary>
    /// scaX flips between -1 and 1 for each spawned effect so consecutive ones face opposite ways;
    /// loai 0, 1 or 2 selects the ns, cln or vn entry and its stock key.
    /// </summary>
    int sl, loai, idvp, scaX = 1;
    /// <summary>
    /// True only when the matching stock is at least sl, as last set by checkSL.
    /// </summary>
    bool check;
    /// <summary>
    /// Payout computed in giaoHang and paid out at the end of delayHieuUng.
    /// </summary>
    int tien;
    /// <summary>
    /// Set when a delivery starts and cleared by wait after 105 seconds; while set, giaoHang only
    /// shows a wait notice.
    /// </summary>
    bool checkgiaoHang;
    void Start()
    {
        // With no saved keys PlayerPrefs returns 0, so a new boat shows category 0, item 0 and an
        // amount of 0.
        Show();
    }
    public void giaoHang()
    {
        if (!checkgiaoHang)
        {
            if (check)
            {
                // Set first so any further call during the animation is refused.
                checkgiaoHang = true;
                StartCoroutine(wait());
                switch (loai)
                {
                    // Payout is double the sale price times the amount; for example, giaban 5 and
                    // sl 12 give 5 * 12 * 2 = 120.
                    case 0: PlayerPrefs.SetInt("slnongsan" + idvp, PlayerPrefs.GetInt("slnongsan" + idvp) - sl); tien = Manager.instance.ns.data[idvp].giaban * sl * 2; break;
                    case 1: PlayerPrefs.SetInt("slqua" + idvp, PlayerPrefs.GetInt("slqua" + idvp) - sl); tien = Manager.instance.cln.data[idvp].giaban * sl * 2; break;
                    case 2: PlayerPrefs.SetInt("slsanphamvatnuoi" + idvp, PlayerPrefs.GetInt("slsanphamvatnuoi" + idvp) - sl); tien = Manager.instance.vn.data[idvp].giaban * sl * 2; break;
                }
                Manager.instance.tangKho(-sl);
                DialogDonHang.instance.CheckDonHang();

                // The coroutine runs on its own, so this method returns before the payout and the
                // new order happen.
                StartCoroutine(delayHieuUng());
            }
            else Manager.instance.ThongBao("Không đủ sản phẩm!", "Not enough item!", "Tidak cukup item!", transform.position);
        }
        else Manager.instance.ThongBao("Vui lòng chờ!", "Please wait!", "Tunggu sebentar!", transform.GetChild(0).position);
    }
    IEnumerator wait()
    {
        // The lock lasts 105 seconds however short the animation is, so the new order loaded by
        // delayHieuUng stays blocked until then.
        yield return new WaitForSeconds(105);
        checkgiaoHang = false;
    }
    IEnumerator delayHieuUng()
    {
        btnok.sprite = ok;
        int soluong = 0;
        // One effect per unit; with sl 12 this loop takes 12 * 0.2 = 2.4 s, plus the two 0.5 s
        // waits below.
        for (int i = 0; i < sl; i++)
        {
            scaX *= -1;
            // Spawned at this boat's effect position taken from ControlTHuyen.
            GameObject obj = Instantiate(vpTha, ControlTHuyen.instance.posHieuUng[id].transform.position, Quaternion.identity);
            obj.transform.localScale = new Vector3(scaX, 1, 1);
            switch (loai)
            {
                case 0: obj.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = Manager.instance.ns.data[idvp].iconsanpham; break;
                case 1: obj.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = Manager.instance.cln.data[idvp].iconsanpham; break;
                case 2: obj.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = Manager.instance.vn.data[idvp].iconsanpham; break;
            }
            yield return new WaitForSeconds(0.2f);
            soluong++;
            // Counts up from 1/sl to sl/sl, replacing the stock/required text that Show wrote.
            txtSL.text = soluong + "/" + sl;
            btnSetting.instance.napthuyen();
            thung.transform.gameObject.GetComponent<Animator>().Play("imgExp", -1, 0);
        }
        btnok.sprite = unok;
        yield return new WaitForSeconds(0.5f);
        // The locked crate sprite stays until Show sets the open sprite again.
        thung.sprite = thungLock;
        // Pays the tien value computed in giaoHang, at the boat's position.
        Manager.instance.IconFlyUsd(tien, transform.position);
        btnSetting.instance.thuHoach();
        yield return new WaitForSeconds(0.5f);
        ControlTHuyen.instance.mangThuyen[id].GetComponent<Animator>().enabled = true;
        ControlTHuyen.instance.mangThuyen[id].GetComponent<Animator>().Play("ThuyenDi", -1, 0);
        // Rolls and saves the next order right away, while checkgiaoHang still blocks delivery
        // until wait ends.
        LoadIDNew();

    }


    public void LoadIDNew()
    {
        // Random.Range with int bounds excludes the upper bound, so loai is 0, 1 or 2.
        loai = UnityEngine.Random.Range(0, 3);
        switch (loai)
        {
            // Redraws the id until the entry's capmo is at most the saved level.
            case 0: idvp = UnityEngine.Random.Range(0, Manager.instance.ns.data.Length);
                while (Manager.instance.ns.data[idvp].capmo > PlayerPrefs.GetInt("level")) idvp = UnityEngine.Random.Range(0, Manager.instance.ns.data.Length);
                // Amounts per category: 10–19 here, 20–29 for category 1 and 5–14 for category 2,
                // since the upper bound is exclusive.
                sl = UnityEngine.Random.Range(10, 20);
                break;
            case 1: idvp = UnityEngine.Random.Range(0, Manager.instance.cln.data.Length);
                while (Manager.instance.cln.data[idvp].capmo > PlayerPrefs.GetInt("level")) idvp = UnityEngine.Random.Range(0, Manager.instance.cln.data.Length);
                sl = UnityEngine.Random.Range(20, 30);
                break;
            case 2: idvp = UnityEngine.Random.Range(0, Manager.instance.vn.data.Length);
                while (Manager.instance.vn.data[idvp].capmo > PlayerPrefs.GetInt("level")) idvp = UnityEngine.Random.Range(0, Manager.instance.vn.data.Length);
                sl = UnityEngine.Random.Range(5, 15);
                break;
        }
        // Saved under this boat's id so Show and later sessions read the same order.
        PlayerPrefs.SetInt("loaihang" + id, loai);
        PlayerPrefs.SetInt("idhang" + id, idvp);
        PlayerPrefs.SetInt("slhang" + id, sl);
        Show();
    }

    public void Show()
    {
        thung.sprite = thungOpen;
        loai = PlayerPrefs.GetInt("loaihang" + id);
        idvp = PlayerPrefs.GetInt("idhang" + id);
        sl = PlayerPrefs.GetInt("slhang" + id);
        switch (loai)
        {
            case 0: icon.sprite = Manager.instance.ns.data[idvp].iconsanpham; icon.SetNativeSize(); 
                // Vietnamese and Indonesian systems show sanpham and sanphamindo; every other
                // language falls back to product.
                if (Application.systemLanguage == SystemLanguage.Vietnamese) txtName.text = Manager.instance.ns.data[idvp].sanpham;
                else if (Application.systemLanguage == SystemLanguage.Indonesian) txtName.text = Manager.instance.ns.data[idvp].sanphamindo;
                else txtName.text = Manager.instance.ns.data[idvp].product;

                // Stock over required; for example, 7 in stock against 15 shows "7/15".
                txtSL.text = PlayerPrefs.GetInt("slnongsan" + idvp) + "/" + sl;
                break;
            case 1: icon.sprite = Manager.instance.cln.data[idvp].iconsanpham; icon.SetNativeSize(); 
                if (Application.systemLanguage == SystemLanguage.Vietnamese) txtName.text = Manager.instance.cln.data[idvp].sanpham;
                else if (Application.systemLanguage == SystemLanguage.Indonesian) txtName.text = Manager.instance.cln.data[idvp].sanphamindo;
                else txtName.text = Manager.instance.cln.data[idvp].product;
               
                txtSL.text = PlayerPrefs.GetInt("slqua" + idvp) + "/" + sl;
                break;
            case 2: icon.sprite = Manager.instance.vn.data[idvp].iconsanpham; icon.SetNativeSize(); 
                if (Application.systemLanguage == SystemLanguage.Vietnamese) txtName.text = Manager.instance.vn.data[idvp].sanpham;
                else if (Application.systemLanguage == SystemLanguage.Indonesian) txtName.text = Manager.instance.vn.data[idvp].sanphamindo;
                else txtName.text = Manager.instance.vn.data[idvp].product;
               
                txtSL.text = PlayerPrefs.GetInt("slsanphamvatnuoi" + idvp) + "/" + sl;
                break;
        }
        // checkSL re-reads the stock and rewrites txtSL in the same stock/required form.
        checkSL();
    }
    /// <summary>
    /// Called from Show and from ControlTHuyen.checkSanPham; it only reads stock and never changes
    /// it.
    /// </summary>
    public void checkSL()
    {
        switch (loai)
        {
            case 0:
                // Equal counts are enough; sl 15 with 15 in stock sets check to true.
                if (sl <= PlayerPrefs.GetInt("slnongsan" + idvp))
                {
                    check = true;
                    btnok.sprite = ok;
                }
                else
                {
                    check = false;
                    btnok.sprite = unok;
                }
                txtSL.text = PlayerPrefs.GetInt("slnongsan" + idvp) + "/" + sl; break;
            case 1:
                if (sl <= PlayerPrefs.GetInt("slqua" + idvp))
                {
                    check = true;
                    btnok.sprite = ok;
                }
                else
                {
                    check = false;
                    btnok.sprite = unok;
                }
                txtSL.text = PlayerPrefs.GetInt("slqua" + idvp) + "/" + sl; break;
            case 2:
                if (sl <= PlayerPrefs.GetInt("slsanphamvatnuoi" + idvp))
                {
                    check = true;
                    btnok.sprite = ok;
                }
                else
                {
                    check = false;
                    btnok.sprite = unok;
                }
                txtSL.text = PlayerPrefs.GetInt("slsanphamvatnuoi" + idvp) + "/" + sl; break;
        }
    }
}
