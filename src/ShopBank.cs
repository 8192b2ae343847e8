/*
 * Lets the player exchange coin for USD in fixed bundles. SelectUSD records the chosen USD amount
 * and its coin price, and btnBuy charges that price through Manager and then refreshes the totals
 * read from PlayerPrefs. Start selects the 1000 bundle, so a price is set before any buy is
 * possible.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopBank : MonoBehaviour
{

    [SerializeField]
    Text txtUsd1, txtUsd2, txtCoin;
    /// <summary>
    /// Chosen USD amount; coin below is its price. SelectUSD sets both and btnBuy reads them.
    /// </summary>
    int chonsoTien = 0;
    int coin = 0;
    [SerializeField]
    Text txtTotalUSD, txtTotalCoin;

    void Start () {
        setTien();
        SelectUSD(1000);
    }
    // Balances can change while the bank tab is hidden, so the totals are reloaded on each show.
    void OnEnable()
    {
        setTien();
    }
    public void SelectUSD(int usd) {
        chonsoTien = usd;
        if (Application.systemLanguage == SystemLanguage.Vietnamese)
        {
            txtUsd1.text = chonsoTien + " Đô la";
        }
        else if (Application.systemLanguage == SystemLanguage.Indonesian)
        {
            txtUsd1.text = chonsoTien + " USD";
		}
        else
        {
            txtUsd1.text = chonsoTien + " USD";
        }
            
        txtUsd2.text = chonsoTien.ToString();
        // Price table: for example, 3000 USD costs 100 coin. An amount not listed here keeps the
        // previous price.
        if(chonsoTien==1000)
        {
            coin = 50;
        }
        if (chonsoTien == 3000)
        {
            coin = 100;
        }
        if (chonsoTien == 5000)
        {
            coin = 150;
        }
        if (chonsoTien == 7000)
        {
            coin = 200;
        }
        if (chonsoTien == 10000)
        {
            coin = 250;
        }
        if (chonsoTien == 15000)
        {
            coin = 300;
        }
        txtCoin.text = coin.ToString();
    }

    public void btnBuy()
    {
        // Checked against the stored balance, so a price equal to the balance is allowed.
        if(coin <= PlayerPrefs.GetInt("coin"))
        {
            Manager.instance.TangCoin(-coin);
            Manager.instance.TangUsd(chonsoTien);
            setTien();
        }
        else
        {
            Manager.instance.ThongBaoCanvas("Không đủ vàng!", "Not enough coin!", "Koin tidak cukup!");
		}
        // Runs whether or not the purchase succeeded.
        btnSetting.instance.click();
    }

    void setTien()
    {
        txtTotalUSD.text = PlayerPrefs.GetInt("usd").ToString();
        txtTotalCoin.text = PlayerPrefs.GetInt("coin").ToString();
    }

}
