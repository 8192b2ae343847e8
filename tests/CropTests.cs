/*
 * Covers a crop on one plot: planting a chosen seed, fertilising, growing across reloads and a
 * year change, skipping with coin, and harvesting into the depot. PlotFarm writes a finished empty
 * plot congtrinh00 into PlayerPrefs before Farm.Reload. Plant taps the plot, picks hatgiong<seed>
 * and presses btnTrong. Time moves only through Farm.Wait. timeodatcongtrinh00 holds the seconds
 * left, counts down from 60 for seed 0 and is deleted at harvest.
 */
using UnityEngine;
using Xunit;

public class CropTests
{
    // A farm past the tutorial with one finished, empty plot "congtrinh00".
    static void PlotFarm(int level = 5)
    {
        Farm.New();
        PlayerPrefs.DeleteKey("huongdan");
        PlayerPrefs.SetInt("level", level);
        PlayerPrefs.SetInt("slcongtrinh0", 1);
        PlayerPrefs.SetFloat("xcongtrinh00", 0f);
        PlayerPrefs.SetFloat("ycongtrinh00", 12f);
        PlayerPrefs.SetInt("levelcongtrinh00", 1);
        Farm.Reload();
    }

    static void Plant(int seed)
    {
        Farm.Do("tap congtrinh00");
        Farm.Do("click listHatGiong/hatgiong" + seed);
        Farm.Do("click Detail/btnTrong");
    }

    [Fact]
    public void PlantFertiliseGrowOnAfterAReloadAndHarvest()
    {
        PlotFarm();
        // One slsanphamnhamay22 is given so that btnDung has something to spend; the count drops
        // to 0.
        PlayerPrefs.SetInt("slsanphamnhamay22", 1);
        Farm.Do("tap congtrinh00");
        Assert.Equal("Wheat ( 5/200 )", Farm.Text("txtNameandAmount"));
        Plant(0);
        Assert.Equal(995, Farm.Int("usd"));
        Farm.Wait(0.5f);
        Farm.Do("tap congtrinh00");
        Farm.Do("click bg/btnPhanBon");
        Farm.Do("click phanbon/btnDung");
        Assert.Equal(0, Farm.Int("slsanphamnhamay22"));
        // Seed 0 cost 5 usd. About ten seconds after planting, 50 of its 60 seconds are left;
        // after the reload, 47 more seconds leave 3, so the plot still shows a 0: time.
        Farm.Wait(10);
        Assert.Equal(50, Farm.Int("timeodatcongtrinh00"));

        Farm.Reload();
        Farm.Wait(47);
        Farm.Do("tap congtrinh00");
        Assert.StartsWith("0:", Farm.Text("DialogXemTime/bg/txtTime"));
        Farm.Do("click DialogXemTime/bg/btnClose");
        Farm.Wait(4);
        Farm.Do("tap congtrinh00");
        Farm.Wait(2);
        // Harvest sums: 5 wheat held, plus 3 grown, plus 2 from the fertiliser; succhua loses the
        // 1 fertiliser and gains those 5.
        Assert.Equal(5 + 3 + 2, Farm.Int("slnongsan0"));
        Assert.Equal(5 - 1 + 5, Farm.Int("succhua"));
        Assert.Equal(2, Farm.Int("kinhnghiem"));
        Assert.Equal(5, Farm.Int("nhiemvu2"));
        Assert.False(PlayerPrefs.HasKey("timeodatcongtrinh00"));
        Farm.Do("tap congtrinh00");
        Assert.Equal("Wheat ( 10/200 )", Farm.Text("txtNameandAmount"));
        Farm.NoErrors();
    }

    [Fact]
    public void PlantingChecksAndChargesTheChosenSeedAndItsLevel()
    {
        PlotFarm(1);
        // hatgiong2 is refused by level, so hatgiong1 stays chosen. 7 usd is refused and 20 leaves
        // 12, so seed 1 costs 8, and idodatcongtrinh00 records seed 1.
        PlayerPrefs.SetInt("usd", 7);
        Farm.Do("tap congtrinh00");
        Farm.Do("click listHatGiong/hatgiong1");
        Farm.Do("click listHatGiong/hatgiong2");
        Assert.True(Farm.Shows("You need to reach level 2 to grow Carrot"));
        Farm.Do("click Detail/btnTrong");
        Assert.True(Farm.Shows("Not enough money"));
        Assert.Equal(7, Farm.Int("usd"));

        PlayerPrefs.SetInt("usd", 20);
        Farm.Do("tap congtrinh00");
        Farm.Do("click Detail/btnTrong");
        Farm.Wait(1);
        Assert.Equal(12, Farm.Int("usd"));
        Assert.Equal(1, Farm.Int("idodatcongtrinh00"));
        Farm.NoErrors();
    }

    [Fact]
    public void AFullBarnRefusesTheWholeHarvestAndKeepsTheCrop()
    {
        PlotFarm();
        Plant(0);
        Farm.Wait(61);
        // After 61 s the 3 wheat are ripe. Room for 2 refuses the whole harvest and keeps the
        // timer key; room for 3 takes all of it and fills the depot exactly.
        PlayerPrefs.SetInt("succhuamax", Farm.Int("succhua") + 2);
        Farm.Do("tap congtrinh00");
        Assert.True(Farm.Shows("Not enough space in depot!"));
        Assert.Equal(5, Farm.Int("slnongsan0"));
        Assert.True(PlayerPrefs.HasKey("timeodatcongtrinh00"));

        PlayerPrefs.SetInt("succhuamax", Farm.Int("succhua") + 3);
        Farm.Do("tap congtrinh00");
        Assert.Equal(8, Farm.Int("slnongsan0"));
        Assert.Equal(Farm.Int("succhuamax"), Farm.Int("succhua"));
        Farm.NoErrors();
    }

    [Fact]
    public void SkipCostsWholeMinutesLeftPlusTwoCoinAndNeedsThem()
    {
        PlotFarm();
        PlayerPrefs.SetInt("coin", 3);
        Plant(1);
        Farm.Wait(0.5f);
        Farm.Do("tap congtrinh00");
        // By the rule in the test's name, 4 is two whole minutes left plus two. 3 coin is refused,
        // and 10 coin leaves 6.
        Assert.Equal("4", Farm.Text("txtCoinSkip"));
        Farm.Do("click DialogXemTime/bg/btnSkip");
        Assert.True(Farm.Shows("Not enough coin!"));
        Assert.Equal(3, Farm.Int("coin"));

        PlayerPrefs.SetInt("coin", 10);
        Farm.Do("click DialogXemTime/bg/btnSkip");
        Assert.Equal(6, Farm.Int("coin"));
        Farm.Wait(1);
        Farm.Do("tap congtrinh00");
        Assert.Equal(3, Farm.Int("slnongsan1"));
        Farm.NoErrors();
    }

    [Fact]
    public void AHarvestRightAfterASkipIsTheOnlyOneAndAReplantGrowsAtOneSecondASecond()
    {
        PlotFarm();
        Plant(0);
        Farm.Wait(0.5f);
        Farm.Do("tap congtrinh00");
        Farm.Do("click DialogXemTime/bg/btnSkip");
        Farm.Do("tap congtrinh00");
        // Right after the skip, 5 + 3 = 8. Two seconds on, the timer key is gone and a further tap
        // adds nothing.
        Assert.Equal(8, Farm.Int("slnongsan0"));
        Farm.Wait(2);
        Assert.False(PlayerPrefs.HasKey("timeodatcongtrinh00"));
        Farm.Do("tap congtrinh00");
        Assert.Equal(8, Farm.Int("slnongsan0"));
        Assert.Equal("Wheat ( 8/200 )", Farm.Text("txtNameandAmount"));

        Farm.Do("click Detail/btnTrong");
        Farm.Wait(0.5f);
        Farm.Do("tap congtrinh00");
        Farm.Do("click DialogXemTime/bg/btnSkip");
        Farm.Do("tap congtrinh00");
        Plant(0);
        Farm.Wait(3);
        // The replant after a second skipped harvest (total 11) counts down at normal speed: 60 -
        // 3 = 57.
        Assert.Equal(57, Farm.Int("timeodatcongtrinh00"));
        Assert.Equal(11, Farm.Int("slnongsan0"));
        Farm.NoErrors();
    }

    [Fact]
    public void ACropSavedBeforeNewYearIsRipeAfterIt()
    {
        PlotFarm();
        PlayerPrefs.SetInt("idodatcongtrinh00", 0);
        PlayerPrefs.SetInt("timeodatcongtrinh00", 5);
        // Five seconds were left when the crop was saved with a time from Farm.LastYear(), so
        // after the reload it is ripe and gives 5 + 3.
        PlayerPrefs.SetInt("timethoatcongtrinh00", Farm.LastYear());
        Farm.Reload();
        Farm.Do("tap congtrinh00");
        Farm.Wait(2);
        Assert.Equal(5 + 3, Farm.Int("slnongsan0"));
        Assert.False(PlayerPrefs.HasKey("timeodatcongtrinh00"));
        Farm.NoErrors();
    }
}
