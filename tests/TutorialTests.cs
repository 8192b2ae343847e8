/*
 * Walks the tutorial, whose current step is kept in the huongdan pref. A new farm starts at step
 * 2, each expected action moves the step forward, and finishing deletes the key. Steps runs a
 * batch of Farm.Do commands and then checks the step it reached.
 */
using UnityEngine;
using Xunit;

public class TutorialTests
{
    static void Steps(int expected, params string[] commands)
    {
        foreach (var c in commands) Farm.Do(c);
        Assert.Equal(expected, Farm.Int("huongdan"));
    }

    [Fact]
    public void NewFarmIsGuidedFromTheShopToTheTruckAndTheDailyGift()
    {
        Farm.New();
        Assert.Equal(2, Farm.Int("huongdan"));
        Assert.False(Farm.Shows("Follow the instructions!"));
        Steps(5, "click btnShop", "click odat", "click btnBuyUsd");
        Steps(8, "click DialogDiChuyen/btnYes", "wait 1.2", "tap \"OCayRung (13)\"", "click DialogMoROng/dialog/btnUSD", "wait 2.2");
        Steps(13, "wait 5", "tap congtrinh00", "wait 2.2", "tap congtrinh00", "click DialogTrongNongSan/Detail/btnTrong", "wait 3.2",
            "tap congtrinh00", "click DialogXemTime/bg/btnSkip", "tap congtrinh00", "wait 1.2");
        // The planted and skipped crop adds its yield of 3 to the seeded 5.
        Assert.Equal(8, Farm.Int("slnongsan0"));
        Steps(20, "tap NhaCho", "click Oder1", "click btnShipping", "click btnShop", "click house", "click btnBuyUsd", "click DialogDiChuyen/btnYes");
        Steps(25, "click btnMisssion", "click \"Nhiem vu 0/btnCollect\"", "click \"Nhiem vu 1/btnCollect\"", "click \"Nhiem vu 2/btnCollect\"", "click \"Nhiem vu 3/btnCollect\"");
        Assert.Equal(2, Farm.Int("level"));
        Steps(32, "click DialogLenLevel/dialog/btnClose", "click btnShop", "click ChuongGa", "click btnBuyUsd", "drag chuong00 9 12",
            "click DialogDiChuyen/btnYes", "wait 3.2", "tap chuong00", "wait 2.2", "tap chuong00", "click btnChoAn");
        Steps(39, "click btnShop", "click \"Nha an vat nuoi\"", "click btnBuyUsd", "drag congtrinh20 5 15", "click DialogDiChuyen/btnYes",
            "wait 3.2", "tap congtrinh20", "wait 2.2", "tap congtrinh20", "click vatpham1", "click btnSanXuatVatPham", "wait 1.2");
        // The truck tap completes the tutorial. The daily gift appears only after 1.2 s, by which
        // time the huongdan key is gone.
        Farm.Do("tap XeVang");
        Assert.True(Farm.Shows("You have completed the tutorial"));
        Assert.False(Farm.Shows("Daily Gift"));
        Farm.Wait(1.2f);
        Assert.False(PlayerPrefs.HasKey("huongdan"));
        Assert.True(Farm.Shows("Daily Gift"));
        Farm.NoErrors();
    }

    [Fact]
    public void OffStepActionsLeaveTheStepAndQuittingRestartsTheTutorial()
    {
        Farm.New();
        Farm.Do("click btnShop");
        Farm.Do("click house");
        Farm.Do("tap NhaCho");
        Farm.Do("click btnMisssion");
        Farm.Do("click btnTabDeco");
        // Off-step actions only show a warning. The first shop click moved the step from 2 to 3,
        // and the later actions leave it there.
        Assert.True(Farm.Shows("Follow the instructions!"));
        Farm.Do("click btnHome");
        Assert.True(Farm.Shows("Follow the tutorial!"));
        Assert.Equal(3, Farm.Int("huongdan"));
        Farm.Do("click odat");
        Farm.Do("click btnBuyUsd");
        Farm.Do("click DialogDiChuyen/btnYes");
        Assert.Equal(990, Farm.Int("usd"));
        // Progress is not kept: the reload returns to step 2 with USD back at 1000 and no plot.
        Farm.Reload();
        Assert.Equal(2, Farm.Int("huongdan"));
        Assert.Equal(1000, Farm.Int("usd"));
        Assert.Null(GameObject.Find("congtrinh00"));
        Farm.NoErrors();
    }
}
