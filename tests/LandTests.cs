/*
 * Exercises land expansion on the `OCayRung` tiles. This covers adjacency checks, USD and coin
 * prices, the build countdown, its speed-up and its resumption after a reload, the level cap on
 * expansions, and the fence upgrade. `FreeFarm` places a level 1 plot at (8, 14), and `MovePlotTo`
 * moves it with a long press, a drag and a confirm. Whether a move sticks shows whether the target
 * land has been opened.
 */
using UnityEngine;
using Xunit;

public class LandTests
{
    /// <summary>A farm past the tutorial, with one crop plot placed on the open land of "OCayRung (10)".</summary>
    static void FreeFarm()
    {
        Farm.New();
        PlayerPrefs.DeleteKey("huongdan");
        PlayerPrefs.SetInt("slcongtrinh0", 1);
        PlayerPrefs.SetFloat("xcongtrinh00", 8f);
        PlayerPrefs.SetFloat("ycongtrinh00", 14f);
        PlayerPrefs.SetInt("levelcongtrinh00", 1);
        Farm.Reload();
    }

    /// <summary>
    /// The 1.1 s hold is what starts a move on the plot. The drag then reports the new position,
    /// and the confirm button commits it.
    /// </summary>
    static void MovePlotTo(float x, float y)
    {
        Farm.Do("hold congtrinh00 1.1");
        Farm.Do("drag congtrinh00 " + x + " " + y);
        Farm.Do("click DialogDiChuyen/btnYes");
    }

    [Fact]
    public void BuyingAPlotCountsDownThenOpensItsLandAndItsNeighbours()
    {
        FreeFarm();
        MovePlotTo(0, 18);
        // Before any land is bought, confirming at (0, 18) does not commit. After the dialog is
        // dismissed, x is still the original 8.
        Farm.Do("click DialogDiChuyen/btnNo");
        Assert.Equal(8f, PlayerPrefs.GetFloat("xcongtrinh00"));
        Farm.Do("tap \"OCayRung (9)\"");
        Assert.True(Farm.Shows("Unlock adjacent expansion!"));

        Farm.Do("tap \"OCayRung (5)\"");
        Assert.Equal("100 Usd", Farm.Text("DialogMoROng/dialog/txtUSD"));
        Assert.Equal("10 Coin", Farm.Text("DialogMoROng/dialog/txtCoin"));
        Farm.Do("click DialogMoROng/dialog/btnUSD");
        Assert.Equal(900, Farm.Int("usd"));
        // One USD purchase advances `mothemdat` to 7, raises the next prices to 250 usd and 20
        // coin, and sets mission progress `nhiemvu1` to 1.
        Assert.Equal(7, Farm.Int("mothemdat"));
        Assert.Equal(250, Farm.Int("giamothemdatusd"));
        Assert.Equal(20, Farm.Int("giamothemdatcoin"));
        Assert.Equal(1, Farm.Int("nhiemvu1"));
        Farm.Do("tap \"OCayRung (5)\"");
        // Buying starts a 60 s countdown, shown as "1:0" in the unpadded m:s format.
        Assert.Equal("1:0", Farm.Text("DialogTimeXay/bg/txtTime"));
        Farm.Do("click DialogTimeXay/bg/btnXayNhanh");
        // Speeding up costs 5 of the 50 starting coin.
        Assert.Equal(45, Farm.Int("coin"));
        Farm.Wait(1.1f);
        Assert.Equal(1, Farm.Int("damoodatOCayRung (5)"));
        // Opening tile 5 also removes the fence segment it shares with tile 12.
        Assert.Null(GameObject.Find("OCayRung (12)/hangrao/s3"));

        MovePlotTo(0, 18);
        Assert.Equal(0f, PlayerPrefs.GetFloat("xcongtrinh00"));
        Assert.Equal(18f, PlayerPrefs.GetFloat("ycongtrinh00"));
        Farm.Reload();
        Farm.Do("tap \"OCayRung (9)\"");
        // After the reload, tile 9 is now adjacent, but with `mothemdat` at 7 a level 1 farm gets
        // the level prompt instead of prices. The refusals test below shows the same.
        Assert.Equal("Unlock level 2", Farm.Text("DialogMoROng/dialog/obLock/txtUnLockLV"));
        Farm.NoErrors();
    }

    [Fact]
    public void ACountdownResumedAtReloadIsNotCountedAgainAndStillOpens()
    {
        FreeFarm();
        Farm.Do("tap \"OCayRung (13)\"");
        Farm.Do("click DialogMoROng/dialog/btnCoin");
        // The coin price is 10 of the 50 starting coin.
        Assert.Equal(40, Farm.Int("coin"));
        Farm.Wait(3);
        Farm.Reload();
        // The reload did not count the purchase a second time.
        Assert.Equal(1, Farm.Int("nhiemvu1"));
        Farm.Do("tap \"OCayRung (13)\"");
        // About 3 s of the 60 s countdown were spent before the reload, so 57 s show as "0:57" or,
        // if a second ticked over, "0:56".
        Assert.StartsWith("0:5", Farm.Text("DialogTimeXay/bg/txtTime"));
        Farm.Wait(60);
        Assert.Equal(1, Farm.Int("damoodatOCayRung (13)"));
        // Finishing a countdown that was resumed after a reload leaves the mission count at 1.
        Assert.Equal(1, Farm.Int("nhiemvu1"));
        Farm.NoErrors();
    }

    [Fact]
    public void RefusalsChargeNothing()
    {
        FreeFarm();
        Farm.Do("tap \"OCayRung (2)\"");
        Assert.True(Farm.Shows("Unlock adjacent expansion!"));
        // A non-adjacent tile shows only the refusal, with no price dialog.
        Assert.Null(Farm.Text("DialogMoROng/dialog/txtUSD"));

        // One short of each price (100 usd, 10 coin) is enough to trigger both refusals.
        PlayerPrefs.SetInt("usd", 99);
        PlayerPrefs.SetInt("coin", 9);
        Farm.Do("tap \"OCayRung (13)\"");
        Farm.Do("click DialogMoROng/dialog/btnUSD");
        Assert.True(Farm.Shows("Not enough money!"));
        Farm.Do("click DialogMoROng/dialog/btnCoin");
        Assert.True(Farm.Shows("Not enough coin!"));

        // Here the funds are ample, so only the level cap reached with `mothemdat` 7 can refuse
        // the purchase.
        PlayerPrefs.SetInt("mothemdat", 7);
        PlayerPrefs.SetInt("usd", 1000);
        PlayerPrefs.SetInt("coin", 50);
        Farm.Do("click DialogMoROng/dialog/btnClose");
        Farm.Do("tap \"OCayRung (13)\"");
        Assert.Equal("Unlock level 2", Farm.Text("DialogMoROng/dialog/obLock/txtUnLockLV"));
        Farm.Wait(1.2f);
        Farm.Do("click DialogMoROng/dialog/btnUSD");
        Farm.Do("click DialogMoROng/dialog/btnCoin");
        // Both buttons give the level refusal. The asserts after this show neither was charged,
        // and no countdown key was written.
        Assert.Equal(2, Farm.Screen().FindAll(l => l.EndsWith("Not enough level!")).Count);
        Assert.Equal(1000, Farm.Int("usd"));
        Assert.Equal(50, Farm.Int("coin"));
        Assert.Equal(7, Farm.Int("mothemdat"));
        Assert.False(PlayerPrefs.HasKey("timeOCayRung (13)"));
        Farm.NoErrors();
    }

    [Fact]
    public void FenceUpgradeNeedsLevelTenAndStaysAfterReload()
    {
        FreeFarm();
        PlayerPrefs.SetInt("level", 9);
        PlayerPrefs.SetInt("coin", 400);
        Farm.Do("tap NangCapHangRao");
        Assert.True(Farm.Shows("You need to reach level 10 to upgrade the fence!"));
        Assert.Null(GameObject.Find("UpgradeHangRao/dialog"));

        PlayerPrefs.SetInt("level", 10);
        Farm.Do("tap NangCapHangRao");
        Farm.Do("click UpgradeHangRao/dialog/btnTien");
        // At level 10 the cash button is refused with the 1000 starting usd, while the gold button
        // takes 300 of the 400 coin.
        Assert.True(Farm.Shows("Not enough money"));
        Farm.Do("click UpgradeHangRao/dialog/btnVang");
        Assert.Equal(100, Farm.Int("coin"));
        Assert.Equal(1, Farm.Int("hangrao"));
        Assert.Null(GameObject.Find("UpgradeHangRao/dialog"));
        Farm.Reload();
        // The upgrade is kept in `hangrao`, and after a reload both the gate and the fence sprites
        // show it.
        Assert.Equal("cong_moi", GameObject.Find("NangCapHangRao").GetComponent<SpriteRenderer>().sprite.name);
        var fence = GameObject.Find("OCayRung (10)/hangrao/s0").transform;
        Assert.Equal("hangrao_nangcap1", fence.GetChild(0).GetComponent<SpriteRenderer>().sprite.name);
        Farm.NoErrors();
    }

    [Fact]
    public void ACountdownSavedBeforeNewYearHasOpenedAfterIt()
    {
        FreeFarm();
        PlayerPrefs.SetInt("timeOCayRung (13)", 30);
        // The exit stamp is 10 s before this year's January 1, so the elapsed time runs across the
        // year change. The 30 s countdown must still be complete when the scene loads.
        PlayerPrefs.SetInt("timethoatOCayRung (13)", Farm.LastYear());
        Farm.Reload();
        Assert.Equal(1, Farm.Int("damoodatOCayRung (13)"));
        Farm.NoErrors();
    }
}
