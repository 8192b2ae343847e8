/*
 * Tests the barn, the produce shop and the bank against seeded amounts, checking prefs and labels
 * after each UI action. succhua is the stored total shown as "stored/200", so every sale or
 * purchase must move it by the traded amount.
 */
using UnityEngine;
using Xunit;

public class StorageTests
{
    /// <summary>
    /// Seeds a level-3 game past the tutorial and sets the values before Reload so that the scene
    /// loads them. Only row 1 (slnongsan1) is set, so row 0 keeps the 5 that New seeds.
    /// </summary>
    static void Farm3(int usd, int coin, int succhua, int corn = 0)
    {
        Farm.New();
        PlayerPrefs.DeleteKey("huongdan");
        PlayerPrefs.SetInt("level", 3);
        PlayerPrefs.SetInt("usd", usd);
        PlayerPrefs.SetInt("coin", coin);
        PlayerPrefs.SetInt("succhua", succhua);
        PlayerPrefs.SetInt("slnongsan1", corn);
        Farm.Reload();
    }

    [Fact]
    public void BarnSellsTheChosenAmountOfARow()
    {
        Farm3(1000, 50, 13, 8);
        Farm.Do("tap NhaKho");
        Assert.Equal("13/200", Farm.Text("dialogDepot/txtSlKho"));
        // Row 1 opens preset to its whole stock of 8, and two decrements leave 6. These sell at 5
        // USD each, so 1000 becomes 1030, stock 8 becomes 2 and the stored total 13 becomes 7.
        Farm.Do("click kho1");
        Assert.Equal("8", Farm.Text("chiTiet/txtSlItem"));
        Farm.Do("click chiTiet/btnTru");
        Farm.Do("click chiTiet/btnTru");
        Farm.Do("click chiTiet/btnBan");
        Assert.Equal(1030, Farm.Int("usd"));
        Assert.Equal(2, Farm.Int("slnongsan1"));
        Assert.Equal(7, Farm.Int("succhua"));
        Assert.Equal("7/200", Farm.Text("dialogDepot/txtSlKho"));
        Assert.Equal("2", Farm.Text("list/kho1/sl/txtSl"));
        Farm.NoErrors();
    }

    [Fact]
    public void SellingZeroIsRefusedAndTheAmountStaysWithinStock()
    {
        Farm3(1000, 50, 5);
        Farm.Do("tap NhaKho");
        Farm.Do("click kho0");
        // The amount never rises above the stock of 5, and six decrements stop at 0.
        Farm.Do("click chiTiet/btnCong");
        Assert.Equal("5", Farm.Text("chiTiet/txtSlItem"));
        for (int i = 0; i < 6; i++) Farm.Do("click chiTiet/btnTru");
        Assert.Equal("0", Farm.Text("chiTiet/txtSlItem"));
        Farm.Do("click chiTiet/btnBan");
        Assert.True(Farm.Shows("Not enough products to sell!"));
        Assert.Equal(1000, Farm.Int("usd"));
        Assert.Equal(5, Farm.Int("slnongsan0"));
        Assert.Equal(5, Farm.Int("succhua"));
        Farm.NoErrors();
    }

    [Fact]
    public void BuyingProduceChargesUsdAndFillsStorage()
    {
        Farm3(1000, 50, 5);
        Farm.Do("click btnShop");
        Farm.Do("click btnTabNongSan");
        Farm.Do("click itemns2");
        // Three increments on item 2 price at 18, or 6 USD each, so buying leaves 982 USD and a
        // stored total of 5 + 3.
        for (int i = 0; i < 3; i++) Farm.Do("click btnNsCong");
        Assert.Equal("18", Farm.Text("ShopNongSan/txtGia"));
        Farm.Do("click btnNsBuy");
        Assert.Equal(982, Farm.Int("usd"));
        Assert.Equal(3, Farm.Int("slnongsan2"));
        Assert.Equal(8, Farm.Int("succhua"));
        Assert.Equal("8/200", Farm.Text("ShopNongSan/txtslKho"));
        Assert.Equal("982", Farm.Text("HUD/txtUsd"));
        Farm.NoErrors();
    }

    [Fact]
    public void ProduceAmountIsCappedByFreeStorage()
    {
        Farm3(1000, 50, 198);
        Farm.Do("click btnShop");
        Farm.Do("click btnTabNongSan");
        Farm.Do("click itemqua0");
        // With 198 of 200 places filled, four increments are capped at 2, costing 24 USD and
        // filling the barn.
        for (int i = 0; i < 4; i++) Farm.Do("click btnNsCong");
        Assert.Equal("2", Farm.Text("ShopNongSan/txtSlItem"));
        Farm.Do("click btnNsBuy");
        Assert.Equal(976, Farm.Int("usd"));
        Assert.Equal(2, Farm.Int("slqua0"));
        Assert.Equal(200, Farm.Int("succhua"));
        Farm.NoErrors();
    }

    [Fact]
    public void BankExchangesCoinForUsdWithTotalsShownAfterOtherTrades()
    {
        Farm3(1000, 200, 5);
        Farm.Do("click btnShop");
        Farm.Do("click btnTabBank");
        // A purchase of one item at 3 USD, made on the produce tab, must appear when the bank tab
        // is opened again.
        Farm.Do("click btnTabNongSan");
        Farm.Do("click btnNsCong");
        Farm.Do("click btnNsBuy");
        Farm.Do("click btnTabBank");
        Assert.Equal("997", Farm.Text("ShopBank/txtTotalUSD"));
        // The 5000 USD pack costs 150 coin, so coin goes from 200 to 50.
        Farm.Do("click btnBank5000");
        Assert.Equal("150", Farm.Text("ShopBank/txtCoin"));
        Farm.Do("click btnBankBuy");
        Assert.Equal(50, Farm.Int("coin"));
        Assert.Equal(5997, Farm.Int("usd"));
        Assert.Equal("5997", Farm.Text("ShopBank/txtTotalUSD"));
        Assert.Equal("50", Farm.Text("HUD/txtCoin"));
        Farm.NoErrors();
    }

    [Fact]
    public void BankRefusesWithoutEnoughCoin()
    {
        Farm3(1000, 99, 5);
        Farm.Do("click btnShop");
        Farm.Do("click btnTabBank");
        Farm.Do("click btnBank3000");
        Farm.Do("click btnBankBuy");
        Assert.True(Farm.Shows("Not enough coin!"));
        Assert.Equal(99, Farm.Int("coin"));
        Assert.Equal(1000, Farm.Int("usd"));
        Farm.NoErrors();
    }
}
