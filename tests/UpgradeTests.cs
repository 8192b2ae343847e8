/*
 * Tests building upgrades for the barn and a plot. The dialog shows the current and next level,
 * coin and USD prices, workers as have/need and the needed player level. A paid upgrade takes the
 * price and a worker at once, then runs a timed build that a tap finishes.
 */
using UnityEngine;
using Xunit;

public class UpgradeTests
{
    [Fact]
    public void BarnUpgradeTakesPriceAndWorkerAndAddsCapacity()
    {
        Farm.Free();
        Farm.Do("tap NhaKho");
        Farm.Do("click DialogKho/dialogKho/dialogDepot/btnKho");
        Assert.Equal("Level 1", Farm.Text("DialogUpgrade/bg/txtLevel1"));
        Assert.Equal("Level 2", Farm.Text("DialogUpgrade/bg/txtLevel2"));
        Assert.Equal("12", Farm.Text("DialogUpgrade/bg/btnCoin/txtCoin"));
        Assert.Equal("210", Farm.Text("DialogUpgrade/bg/btnUsd/txtUsd"));
        Assert.Equal("10/1", Farm.Text("DialogUpgrade/bg/txtWorker"));
        Assert.Equal("Need to reach level 1", Farm.Text("DialogUpgrade/bg/txtLevelNeed"));
        // Paying 12 of 50 coin leaves 38 coin and 9 workers. levelupgradeNhaKho becomes 6, the
        // level the next upgrade asks for, and capacity goes from 200 to 400 at once.
        Farm.Do("click DialogUpgrade/bg/btnCoin");
        Assert.Equal(38, Farm.Int("coin"));
        Assert.Equal(9, Farm.Int("congnhan"));
        Assert.Equal(2, Farm.Int("levelNhaKho"));
        Assert.Equal(6, Farm.Int("levelupgradeNhaKho"));
        Assert.Equal(400, Farm.Int("succhuamax"));
        Farm.Wait(3);
        Assert.Equal(5, Farm.Int("kinhnghiem"));
        Farm.Do("tap NhaKho");
        // The build shows under a minute left. After 58 s more, taps finish it and the barn reads
        // 5/400.
        Assert.StartsWith("0:5", Farm.Text("DialogTimeXay/bg/txtTime"));
        Farm.Wait(58);
        Farm.Do("tap NhaKho");
        Farm.Wait(3);
        Farm.Do("tap NhaKho");
        Assert.Equal("5/400", Farm.Text("dialogDepot/txtSlKho"));
        Farm.NoErrors();
    }

    [Fact]
    public void UpgradeIsRefusedAtLevelFiveBelowTheNeededLevelAndWithoutWorkerOrCoin()
    {
        Farm.Free();
        PlayerPrefs.SetInt("levelNhaKho", 5);
        Farm.Do("tap NhaKho");
        Farm.Do("click DialogKho/dialogKho/dialogDepot/btnKho");
        // At level 5 the upgrade dialog does not open.
        Assert.True(Farm.Shows("The building has reached the highest level"));
        Assert.Null(Farm.Text("DialogUpgrade/bg/txtLevel1"));
        PlayerPrefs.SetInt("levelNhaKho", 2);
        PlayerPrefs.SetInt("levelupgradeNhaKho", 6);
        Farm.Do("click DialogKho/dialogKho/dialogDepot/btnKho");
        Assert.Equal("Need to reach level 6", Farm.Text("DialogUpgrade/bg/txtLevelNeed"));
        // Below the needed level the coin button changes nothing, and the available overlay shows
        // the refusal.
        Farm.Do("click DialogUpgrade/bg/btnCoin");
        Assert.Equal(2, Farm.Int("levelNhaKho"));
        Farm.Do("click DialogUpgrade/bg/available");
        Assert.True(Farm.Shows("you can not upgrade at this moment!"));
        PlayerPrefs.SetInt("level", 6);
        PlayerPrefs.SetInt("congnhan", 0);
        Farm.Do("click DialogKho/dialogKho/dialogDepot/btnKho");
        // With the level reached, 0 workers is refused first. With a worker, 13 coin falls short
        // of the level-2 price, and neither refusal changes level or capacity.
        Farm.Do("click DialogUpgrade/bg/btnCoin");
        Assert.True(Farm.Shows("Not enough worker"));
        PlayerPrefs.SetInt("congnhan", 1);
        PlayerPrefs.SetInt("coin", 13);
        Farm.Do("click DialogUpgrade/bg/btnCoin");
        Assert.True(Farm.Shows("Not enough gold"));
        Assert.Equal(2, Farm.Int("levelNhaKho"));
        Assert.Equal(200, Farm.Int("succhuamax"));
        Farm.NoErrors();
    }

    [Fact]
    public void UpgradedPlotYieldsOneMore()
    {
        Farm.New();
        PlayerPrefs.DeleteKey("huongdan");
        PlayerPrefs.SetInt("slcongtrinh0", 1);
        PlayerPrefs.SetFloat("xcongtrinh00", 0f);
        PlayerPrefs.SetFloat("ycongtrinh00", 12f);
        PlayerPrefs.SetInt("levelcongtrinh00", 1);
        PlayerPrefs.SetInt("levelupgradecongtrinh00", 1);
        Farm.Reload();
        Farm.Do("tap congtrinh00");
        // The plot yields 3 at level 1. After a 20 USD upgrade and its 11 s build it yields 4, so
        // the harvest after 61 s turns the seeded 5 into 9.
        Assert.Equal("3", Farm.Text("Detail/txtSanLuong"));
        Farm.Do("click DialogTrongNongSan/Detail/btnUpgrade");
        Farm.Do("click DialogUpgrade/bg/btnUsd");
        Assert.Equal(980, Farm.Int("usd"));
        Assert.Equal(2, Farm.Int("levelcongtrinh00"));
        Farm.Wait(11);
        Farm.Do("tap congtrinh00");
        Farm.Wait(3);
        Farm.Do("tap congtrinh00");
        Assert.Equal("4", Farm.Text("Detail/txtSanLuong"));
        Farm.Do("click DialogTrongNongSan/Detail/btnTrong");
        Farm.Wait(61);
        Farm.Do("tap congtrinh00");
        Assert.Equal(9, Farm.Int("slnongsan0"));
        Farm.NoErrors();
    }
}
