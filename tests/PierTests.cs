/*
 * Tests pier deliveries once level 10 is reached: taking the goods, paying double the sale price
 * when the icon lands, redrawing the order, the cooldown, and the unlock while a harvest happens
 * before the level-up dialog is closed. `Farm10` writes orders for boats 0 and 2 and an apple
 * stock before the reload.
 */
using UnityEngine;
using Xunit;

public class PierTests
{
    // Level 10 with the pier on: boat 0 wants 10 corn, boat 2 wants 27 apples (giaban 12).
    static void Farm10(int apples)
    {
        Farm.New();
        PlayerPrefs.DeleteKey("huongdan");
        PlayerPrefs.SetInt("level", 10);
        PlayerPrefs.SetInt("loaihang0", 0);
        PlayerPrefs.SetInt("idhang0", 1);
        PlayerPrefs.SetInt("slhang0", 10);
        PlayerPrefs.SetInt("loaihang2", 1);
        PlayerPrefs.SetInt("idhang2", 0);
        PlayerPrefs.SetInt("slhang2", 27);
        PlayerPrefs.SetInt("slqua0", apples);
        PlayerPrefs.SetInt("succhua", 5 + apples);
        Farm.Reload();
    }

    [Fact]
    public void DeliveryTakesTheGoodsPaysDoubleWhenTheIconLandsAndDrawsANewOrder()
    {
        Farm10(30);
        Assert.Equal("30/27", Farm.Text("Thuyen2/txtSL"));
        Farm.Do("tap ThuyenCon2");
        Assert.Equal(3, Farm.Int("slqua0"));
        // Delivering 27 apples leaves 3 of the 30 and lowers `succhua` by the same 27, from 35 to
        // 8. Payment waits for the icon.
        Assert.Equal(8, Farm.Int("succhua"));
        Assert.Equal(1000, Farm.Int("usd"));
        Farm.Wait(8);
        // Worked: 2 × 12 × 27 = 648, so usd goes to 1648.
        Assert.Equal(1000 + 2 * 12 * 27, Farm.Int("usd"));
        Assert.False(Farm.Int("loaihang2") == 1 && Farm.Int("idhang2") == 0 && Farm.Int("slhang2") == 27);
        Assert.EndsWith("/" + Farm.Int("slhang2"), Farm.Text("Thuyen2/txtSL"));
        Farm.NoErrors();
    }

    [Fact]
    public void MissingStockAndTheCooldownAreRefused()
    {
        Farm10(27);
        Farm.Do("tap ThuyenCon0");
        Assert.True(Farm.Shows("Not enough item!"));
        Assert.Equal(5, Farm.Int("slnongsan0"));
        Farm.Do("tap ThuyenCon2");
        Assert.Equal(0, Farm.Int("slqua0"));
        // Directly after a delivery the boat is on cooldown. A further 100 s later the cooldown is
        // over, and the refusal is for stock only.
        Farm.Wait(8);
        Farm.Do("tap ThuyenCon2");
        Assert.True(Farm.Shows("Please wait!"));
        Farm.Wait(100);
        Farm.Do("tap ThuyenCon2");
        Assert.False(Farm.Shows("Please wait!"));
        Assert.True(Farm.Shows("Not enough item!"));
        // Only the first delivery was paid.
        Assert.Equal(1000 + 2 * 12 * 27, Farm.Int("usd"));
        Farm.NoErrors();
    }

    [Fact]
    public void HarvestAtLevelTenBeforeTheLevelUpDialogIsClosed()
    {
        Farm.New();
        PlayerPrefs.DeleteKey("huongdan");
        PlayerPrefs.SetInt("level", 9);
        PlayerPrefs.SetInt("slcongtrinh0", 1);
        PlayerPrefs.SetFloat("xcongtrinh00", 0f);
        PlayerPrefs.SetFloat("ycongtrinh00", 12f);
        PlayerPrefs.SetInt("idodatcongtrinh00", 1);
        PlayerPrefs.SetInt("timeodatcongtrinh00", 0);
        ControlTHuyen.instance = null; // as on a fresh launch, before any pier has started
        Farm.Reload();
        Farm.Do("tap BenTau");
        Assert.True(Farm.Shows("Unlock at level 10!"));
        Farm.Do("call Manager.tangcap");
        Assert.Equal(10, Farm.Int("level"));
        Farm.Do("tap congtrinh00");
        // At level 10 with the dialog still open, harvesting the ready plot adds 2 `slnongsan1`
        // without logging errors.
        Assert.Equal(2, Farm.Int("slnongsan1"));
        Farm.NoErrors();
        Farm.Do("click DialogLenLevel/dialog/btnClose");
        Farm.Wait(1.5f);
        Assert.True(Farm.Shows("Unlocked Pier"));
        // Closing the dialog seeds all five orders, with `slhang4` being the last, and the pier
        // shows boat 0's amount.
        Assert.True(PlayerPrefs.HasKey("slhang4"));
        Assert.EndsWith("/" + Farm.Int("slhang0"), Farm.Text("Thuyen0/txtSL"));
        Farm.NoErrors();
    }
}
