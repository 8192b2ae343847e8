/*
 * Points ShopBuild.instance at whichever copy was enabled last and shows the coin and USD totals
 * from PlayerPrefs. Its public fields hold UI and price data, but no logic in this class uses
 * them.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopBuild : MonoBehaviour
{
    public static ShopBuild instance;
    [SerializeField]
    Text txtTotalUsd, txtTotalCoin;

    public Text txtName, txtTimeXay, txtCongWorker, txtCongExp, txtTruEnergy, txtCapDo, txtTruWorker, txtBuyCoin, txtBuyUsd;

    public Button btnCoin, btnUsd;

    public GameObject tickLevel, tickCongNhan, RequiredWorker, obEnergy, PlusWorker;

    public int giaMuacoin, giaMuaUsd, slcongnhan, capdomo;

    public Image[] mangSelect;


    void OnEnable()
    {
        instance = this;
        showcoin();
    }

    /// <summary>
    /// Public, so the totals can be refreshed without re-enabling the panel.
    /// </summary>
    public void showcoin()
    {
        txtTotalCoin.text = PlayerPrefs.GetInt("coin").ToString();
        txtTotalUsd.text = PlayerPrefs.GetInt("usd").ToString();
    }

}
