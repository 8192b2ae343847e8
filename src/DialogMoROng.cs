/*
 * Shows a panel for buying one more land expansion with either coin or USD. All counters and
 * prices are kept in PlayerPrefs. Open records the name of the object that asked, fills in the
 * player's totals and calls showDetail, which prints both prices and shows the lock overlay once
 * the expansion count reaches its cap. btnusd and btnCoin check the cap and the balance, spend
 * through Manager, raise both prices, send MoXayDung to the recorded object and close the panel.
 * Open and Close each call btnSetting.instance.click.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DialogMoROng : MonoBehaviour
{
    /// <summary>
    /// Set in Start, so it stays null until this component's Start has run.
    /// </summary>
    public static DialogMoROng instance;
    [SerializeField] Text txtUnLockLV, txtCoin, txtUSD, txtTotalCoin, txtTotalUSD;
    [SerializeField] Image imgIcon;
    [SerializeField] Sprite iconLock, iconUnLock;
    [SerializeField] GameObject obLock;
    /// <summary>
    /// Set only by Open. The buy methods look this name up with GameObject.Find, so if several
    /// objects share it, only the one Find returns gets MoXayDung.
    /// </summary>
    string tenOdat;
    private void Start()
    {
        instance = this;
    }

    public void Open(string name)
    {
        tenOdat = name;
        // Children 0 and 1 make up the panel and are shown together; Close hides the same pair.
        transform.GetChild(0).gameObject.SetActive(true);
        transform.GetChild(1).gameObject.SetActive(true);
        txtTotalCoin.text = PlayerPrefs.GetInt("coin").ToString();
        txtTotalUSD.text = PlayerPrefs.GetInt("usd").ToString();
        showDetail();
        btnSetting.instance.click();
    }

    public void Close()
    {
        // The panel is hidden only when there is no huongdan key or its value is 7. At any other
        // value, such as 3, it stays open, but click still runs below.
        if (!PlayerPrefs.HasKey("huongdan"))
        {
            transform.GetChild(0).gameObject.SetActive(false);
            transform.GetChild(1).gameObject.SetActive(false);
        }
        else
        {
            if (PlayerPrefs.GetInt("huongdan") == 7)
            {
                transform.GetChild(0).gameObject.SetActive(false);
                transform.GetChild(1).gameObject.SetActive(false);
            }
        }
        btnSetting.instance.click();

    }


    public void showDetail()
    {
        if (Application.systemLanguage == SystemLanguage.Vietnamese)
        {
            txtCoin.text = PlayerPrefs.GetInt("giamothemdatcoin") + " Vàng";
            txtUSD.text = PlayerPrefs.GetInt("giamothemdatusd") + " Đô la";
        }
        else if(Application.systemLanguage == SystemLanguage.Indonesian)
        {
            txtCoin.text = PlayerPrefs.GetInt("giamothemdatcoin") + " Koin";
            txtUSD.text = PlayerPrefs.GetInt("giamothemdatusd") + " Usd";
        }
        else
        {
            txtCoin.text = PlayerPrefs.GetInt("giamothemdatcoin") + " Coin";
            txtUSD.text = PlayerPrefs.GetInt("giamothemdatusd") + " Usd";
        }

        // Unlocked while mothemdat is below mothemdatmax. For example, 2 of 3 shows the unlocked
        // icon, while 3 of 3 shows the lock and the level stored in levelmodat.
        if (PlayerPrefs.GetInt("mothemdat") < PlayerPrefs.GetInt("mothemdatmax"))
        {
            obLock.SetActive(false);
            imgIcon.sprite = iconUnLock;
        }
        else
        {
            obLock.SetActive(true);
            imgIcon.sprite = iconLock;
            if (Application.systemLanguage == SystemLanguage.Vietnamese)
            {
                txtUnLockLV.text = "Mở khóa ở cấp độ " + PlayerPrefs.GetInt("levelmodat");
            }
            else if (Application.systemLanguage == SystemLanguage.Indonesian)
            {
                txtUnLockLV.text = "Buka kunci level " + PlayerPrefs.GetInt("levelmodat");
            }
            else
            {
                txtUnLockLV.text = "Unlock level " + PlayerPrefs.GetInt("levelmodat");
            }
        }

    }

    public void btnusd()
    {
        if (PlayerPrefs.GetInt("mothemdat") < PlayerPrefs.GetInt("mothemdatmax"))
        {
            if(PlayerPrefs.GetInt("giamothemdatusd") <= PlayerPrefs.GetInt("usd"))
            {
                // Both prices rise whichever currency is spent, so a price pair of 300 USD and 20
                // coin becomes 450 and 30.
                PlayerPrefs.SetInt("mothemdat", PlayerPrefs.GetInt("mothemdat") + 1);
                Manager.instance.TangUsd(-PlayerPrefs.GetInt("giamothemdatusd"));
                PlayerPrefs.SetInt("giamothemdatusd", PlayerPrefs.GetInt("giamothemdatusd") + 150);
                PlayerPrefs.SetInt("giamothemdatcoin", PlayerPrefs.GetInt("giamothemdatcoin") + 10);
                // The target is notified before Close, so it reacts even when the huongdan check
                // keeps the panel open.
                GameObject.Find(tenOdat).SendMessage("MoXayDung");
                Close();
            }
            else
            {
                Manager.instance.ThongBaoCanvas("Không đủ tiền!", "Not enough money!", "Tidak cukup uang!");
            }
            
        }
        else
        {
            Manager.instance.ThongBaoCanvas("Không đủ cấp độ!", "Not enough level!", "Levelnya tidak cukup!");
        }

    }

    public void btnCoin()
    {
        // Unlike btnusd, this does nothing at all while any huongdan key exists, with no message
        // shown.
        if (!PlayerPrefs.HasKey("huongdan"))
        {
            if (PlayerPrefs.GetInt("mothemdat") < PlayerPrefs.GetInt("mothemdatmax"))
            {
                if (PlayerPrefs.GetInt("giamothemdatcoin") <= PlayerPrefs.GetInt("coin"))
                {
                    PlayerPrefs.SetInt("mothemdat", PlayerPrefs.GetInt("mothemdat") + 1);
                    Manager.instance.TangCoin(-PlayerPrefs.GetInt("giamothemdatcoin"));
                    PlayerPrefs.SetInt("giamothemdatcoin", PlayerPrefs.GetInt("giamothemdatcoin") + 10);
                    PlayerPrefs.SetInt("giamothemdatusd", PlayerPrefs.GetInt("giamothemdatusd") + 150);
                    GameObject.Find(tenOdat).SendMessage("MoXayDung");
                    Close();
                }
                else
                {
                    Manager.instance.ThongBaoCanvas("Không đủ vàng!", "Not enough coin!", "Koin tidak cukup!");
                }

            }
            else
            {
                Manager.instance.ThongBaoCanvas("Không đủ cấp độ!", "Not enough level!", "Levelnya tidak cukup!");
            }
        }
    }
}
