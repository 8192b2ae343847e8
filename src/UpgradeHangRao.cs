/*
 * Shows a panel for a one-time fence upgrade, paid with 300 coin or 5000 usd. A successful payment
 * stores "hangrao" = 1, has thayhangRao notify the fence and plot objects, then closes the panel.
 */
using UnityEngine;

public class UpgradeHangRao : MonoBehaviour
{
    public static UpgradeHangRao instance;
    // Start is called before the first frame update
    void Start()
    {
        instance = this;
    }
    public void Open()
    {
        transform.GetChild(0).gameObject.SetActive(true);
        transform.GetChild(1).gameObject.SetActive(true);
    }
    public void Close()
    {
        transform.GetChild(0).gameObject.SetActive(false);
        transform.GetChild(1).gameObject.SetActive(false);
    }
    public void MoBangVang()
    {
        // The check and deduction use the same 300 amount. On failure nothing is deducted or
        // stored.
        if (PlayerPrefs.GetInt("coin") >= 300)
        {
            Manager.instance.TangCoin(-300);
            PlayerPrefs.SetInt("hangrao",1);
            thayhangRao();
            Close();
        }
        else
            Manager.instance.ThongBaoCanvas("Không đủ vàng", "Not enough coin", "Koin tidak cukup");
    }
    public void MoBangTien()
    {
        if (PlayerPrefs.GetInt("usd") >= 5000)
        {
            Manager.instance.TangUsd(-5000);
            PlayerPrefs.SetInt("hangrao", 1);
            thayhangRao();

            Close();
        }
        else
            Manager.instance.ThongBaoCanvas("Không đủ tiền", "Not enough money", "Tidak cukup uang");
    }
    public void thayhangRao()
    {
        // Sends "nangcap" to the first NangCapHangRao found and to every MoThemODat in the scene,
        // then calls btnSetting.instance.hoanthanhnv.
        FindObjectOfType<NangCapHangRao>().SendMessage("nangcap");
        foreach (var item in FindObjectsOfType<MoThemODat>())
        {
            item.SendMessage("nangcap");
        }
        btnSetting.instance.hoanthanhnv();
    }
}
