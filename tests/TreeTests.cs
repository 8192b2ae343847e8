/*
 * Tests the apple orchard through building, growing, fertilising, skipping and harvesting, mostly
 * through its prefs. timevuoncaylaunam00 is the growth countdown in seconds and slqua0 is the
 * fruit count. Each harvest also yields one of product 26. Orchards are either bought through the
 * shop or written straight into prefs and reloaded.
 */
using UnityEngine;
using Xunit;

public class TreeTests
{
    // Buys an apple orchard "caylaunam00" from the build shop and places it.
    static void BuyOrchard()
    {
        Farm.Do("click HUD/btnShop");
        Farm.Do("click ScrollView/Content/itembuild15");
        Farm.Do("click Info/btnBuyUsd");
        Farm.Do("click DialogDiChuyen/btnYes");
    }

    [Fact]
    public void BuildFinishGrowAndHarvestFruitAndLeaves()
    {
        // The purchase costs 150 of 1000 USD and one worker. A tap after 31 s finishes the build,
        // and 3 s later the dialog shows 4 : 57, which is 297 s left of the 300 s growth.
        Farm.Free(5);
        BuyOrchard();
        Assert.Equal(850, Farm.Int("usd"));
        Assert.Equal(9, Farm.Int("congnhan"));
        Farm.Wait(31);
        Farm.Do("tap caylaunam00");
        Farm.Wait(3);
        Farm.Do("tap caylaunam00");
        Assert.Equal("Apple orchard-Level 1", Farm.Text("DialogTrongCayLauNam/bg/txtName"));
        Assert.Equal("4 : 57", Farm.Text("DialogTrongCayLauNam/bg/txtTime"));
        Farm.Do("click DialogTrongCayLauNam/bg/btnClose");
        // The harvest gives 4 fruit and 1 of product 26, five more stored items. The countdown
        // then reads 298, so growth has restarted.
        Farm.Wait(297);
        Farm.Do("tap caylaunam00");
        Farm.Wait(2);
        Assert.Equal(4, Farm.Int("slqua0"));
        Assert.Equal(1, Farm.Int("slsanphamnhamay26"));
        Assert.Equal(5 + 5, Farm.Int("succhua"));
        Assert.Equal(5 + 6, Farm.Int("kinhnghiem"));
        Assert.Equal(4, Farm.Int("nhiemvu15"));
        Assert.Equal(298, Farm.Int("timevuoncaylaunam00"));
        Farm.NoErrors();
    }

    // A saved orchard: placed, with no timer yet.
    static void SavedOrchard()
    {
        Farm.New();
        PlayerPrefs.DeleteKey("huongdan");
        PlayerPrefs.SetInt("level", 5);
        PlayerPrefs.SetInt("slcaylaunam0", 1);
        PlayerPrefs.SetFloat("xcaylaunam00", 0f);
        PlayerPrefs.SetFloat("ycaylaunam00", 12f);
        PlayerPrefs.SetInt("levelcaylaunam00", 1);
        Farm.Reload();
    }

    [Fact]
    public void FertiliserTakesTwentySecondsOnceAddsTwoFruitAndSurvivesAReload()
    {
        SavedOrchard();
        PlayerPrefs.SetInt("slsanphamnhamay18", 1);
        Farm.Wait(10);
        Farm.Do("tap caylaunam00");
        Farm.Do("click bg/btnPhanBon");
        Farm.Do("click phanbon/btnDung");
        Farm.Wait(1);
        // Starting from 300, the 10 s wait, the 20 s taken by fertiliser and 1 s more give 269.
        Assert.Equal(269, Farm.Int("timevuoncaylaunam00"));
        Assert.Equal(0, Farm.Int("slsanphamnhamay18"));
        Farm.Do("tap caylaunam00");
        Farm.Do("click bg/btnPhanBon");
        Assert.True(Farm.Shows("Used fertilizer!"));
        Farm.Do("click DialogTrongCayLauNam/bg/btnClose");
        Farm.Do("tap quaVuon");
        Assert.Equal(0, Farm.Int("slqua0"));

        // The bonus must survive the reload: the skipped harvest gives 4 plus 2. The later refusal
        // concerns stock, not reuse, so the used mark is cleared by the harvest.
        Farm.Reload();
        Farm.Do("tap caylaunam00");
        Farm.Do("click bg/btnSkip");
        Farm.Wait(1.5f);
        Farm.Do("tap quaVuon");
        Assert.Equal(4 + 2, Farm.Int("slqua0"));
        Assert.Equal(1, Farm.Int("slsanphamnhamay26"));
        Assert.Equal(6, Farm.Int("nhiemvu15"));
        Farm.Do("tap caylaunam00");
        Farm.Do("click bg/btnPhanBon");
        Farm.Do("click phanbon/btnDung");
        Assert.True(Farm.Shows("Not enough fertilizer"));
        Farm.NoErrors();
    }

    [Fact]
    public void AnOrchardPlacedAndReloadedBeforeItsFinishingTapGrows()
    {
        Farm.Free(5);
        BuyOrchard();
        Farm.Reload();
        Farm.Wait(2);
        Assert.Equal(298, Farm.Int("timevuoncaylaunam00"));
        Farm.Wait(299);
        Farm.Do("tap caylaunam00");
        Assert.Equal(4, Farm.Int("slqua0"));
        Farm.NoErrors();
    }

    [Fact]
    public void SkipNeedsTheShownCoinAndAFullBarnLeavesTheFruitWithOneGrowth()
    {
        SavedOrchard();
        PlayerPrefs.SetInt("coin", 6);
        Farm.Wait(2);
        Farm.Do("tap caylaunam00");
        // The shown skip price is 6 coin. With 5 coin the skip is refused and the coin is
        // untouched; with 6 it is spent in full.
        Assert.Equal("6", Farm.Text("DialogTrongCayLauNam/bg/btnSkip/txtCoin"));
        PlayerPrefs.SetInt("coin", 5);
        Farm.Do("click bg/btnSkip");
        Assert.True(Farm.Shows("Not enough coin"));
        Assert.Equal(5, Farm.Int("coin"));

        PlayerPrefs.SetInt("coin", 6);
        Farm.Do("click bg/btnSkip");
        Assert.Equal(0, Farm.Int("coin"));
        Farm.Wait(1.5f);
        // Room for only 4 more items refuses the harvest of 4 fruit plus 1 product. The fruit
        // stays and the countdown stays at -1 instead of restarting.
        PlayerPrefs.SetInt("succhuamax", Farm.Int("succhua") + 4);
        Farm.Do("tap caylaunam00");
        Assert.True(Farm.Shows("Not enough space in depot!"));
        Farm.Wait(3);
        Assert.Equal(0, Farm.Int("slqua0"));
        Assert.Equal(-1, Farm.Int("timevuoncaylaunam00"));

        // Once there is room, the same fruit is collected and a single growth starts, reading 297
        // after 3 s.
        PlayerPrefs.SetInt("succhuamax", 200);
        Farm.Do("tap caylaunam00");
        Farm.Wait(3);
        Assert.Equal(4, Farm.Int("slqua0"));
        Assert.Equal(297, Farm.Int("timevuoncaylaunam00"));
        Farm.NoErrors();
    }

    [Fact]
    public void FruitSavedBeforeNewYearIsRipeAfterIt()
    {
        SavedOrchard();
        // A 5 s countdown left in the previous year must read as ripe after the reload.
        PlayerPrefs.SetInt("timevuoncaylaunam00", 5);
        PlayerPrefs.SetInt("timethoatcaylaunam00", Farm.LastYear());
        Farm.Reload();
        Farm.Do("tap caylaunam00");
        Assert.Equal(4, Farm.Int("slqua0"));
        Farm.NoErrors();
    }
}
