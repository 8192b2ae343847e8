/*
 * Drives build flows through the Farm helper: buying from the shop, placing through the move
 * dialog, rotating, cancelling and demolishing, then reading PlayerPrefs keys, UI texts and scene
 * objects. Each test starts with Farm.Free, sends commands with Farm.Do, moves time with Farm.Wait
 * and ends with Farm.NoErrors. Refusals show at the shop's buy click, while prices and counts are
 * taken only at DialogDiChuyen/btnYes, so checks on charges follow that click.
 */
using UnityEngine;
using Xunit;

public class BuildTests
{
    /// <summary>
    /// Selects a ShopBuild row by its object name, then presses a buy button, which is btnBuyUsd
    /// unless another is given.
    /// </summary>
    static void Buy(string row, string button = "btnBuyUsd")
    {
        Farm.Do("call DialogShop.Open");
        Farm.Do("click DialogShop/dialog/ShopBuild/ScrollView/Content/" + row);
        Farm.Do("click DialogShop/dialog/ShopBuild/Info/" + button);
    }

    [Fact]
    public void BuyPlaceBuildAndFinishAPlot()
    {
        Farm.Free();
        Farm.Do("call DialogShop.Open");
        Farm.Do("click DialogShop/dialog/ShopBuild/ScrollView/Content/odat");
        Assert.Equal("Farm plot", Farm.Text("ShopBuild/txtName"));
        Assert.Equal("10", Farm.Text("ShopBuild/txtBuyUsd"));
        Farm.Do("click DialogShop/dialog/ShopBuild/Info/btnBuyUsd");
        // Usd is still 1000 after the buy click; the 10 shown is taken at btnYes, giving 990.
        Assert.Equal(1000, Farm.Int("usd"));
        Farm.Do("click DialogDiChuyen/btnYes");
        Assert.Equal(990, Farm.Int("usd"));
        Assert.Equal(1, Farm.Int("slcongtrinh0"));
        Assert.Equal(12f, PlayerPrefs.GetFloat("ycongtrinh00"));
        Farm.Do("tap congtrinh00");
        Assert.Equal("0:10", Farm.Text("DialogTimeXay/bg/txtTime"));
        // kinhnghiem reads 5 three seconds after Yes; 3 + 8 = 11 seconds passes the 0:10 build
        // time before the next tap.
        Farm.Wait(3);
        Assert.Equal(5, Farm.Int("kinhnghiem"));
        Farm.Wait(8);
        Farm.Do("tap congtrinh00");
        Farm.Wait(3);
        Farm.Do("tap congtrinh00");
        Assert.Equal("Wheat ( 5/200 )", Farm.Text("txtNameandAmount"));
        Farm.NoErrors();
    }

    [Fact]
    public void SpeedUpCostsFiveCoinAndIsRefusedWithoutThem()
    {
        Farm.Free();
        Buy("house");
        Farm.Do("click DialogDiChuyen/btnYes");
        // The speed-up is refused at 4 coin and accepted at 5, leaving 0, so it costs exactly 5.
        PlayerPrefs.SetInt("coin", 4);
        Farm.Do("tap congtrinh10");
        Farm.Do("click DialogTimeXay/bg/btnXayNhanh");
        Assert.True(Farm.Shows("Not enough coin!"));
        PlayerPrefs.SetInt("coin", 5);
        Farm.Do("click DialogTimeXay/bg/btnXayNhanh");
        Assert.Equal(0, Farm.Int("coin"));
        Farm.Wait(1.1f);
        Farm.Do("tap congtrinh10");
        Farm.Wait(3);
        Farm.Do("tap congtrinh10");
        Assert.Equal("Simple house", Farm.Text("Detail/bg/txtName"));
        Farm.NoErrors();
    }

    [Fact]
    public void YesIsRefusedOverAnotherBuilding()
    {
        Farm.Free();
        Buy("odat");
        Farm.Do("click DialogDiChuyen/btnYes");
        Buy("odat");
        // 0 12 is where the first plot stands, so Yes is refused there: the count stays 1 and usd
        // stays 990. At 3 12 the plot is counted and x 3 is stored.
        Farm.Do("drag congtrinh01 0 12");
        Farm.Do("click DialogDiChuyen/btnYes");
        Assert.Equal(1, Farm.Int("slcongtrinh0"));
        Assert.Equal(990, Farm.Int("usd"));
        Farm.Do("drag congtrinh01 3 12");
        Farm.Do("click DialogDiChuyen/btnYes");
        Assert.Equal(2, Farm.Int("slcongtrinh0"));
        Assert.Equal(3f, PlayerPrefs.GetFloat("xcongtrinh01"));
        Farm.NoErrors();
    }

    [Fact]
    public void CancelChargesNothingAndPutsBackPlaceAndFacing()
    {
        Farm.Free();
        Buy("odat");
        // Clicking No right after buying removes the plot, charges nothing and leaves the count at
        // 0.
        Farm.Do("click DialogDiChuyen/btnNo");
        Assert.Null(GameObject.Find("congtrinh00"));
        Assert.Equal(1000, Farm.Int("usd"));
        Assert.Equal(0, Farm.Int("slcongtrinh0"));
        Assert.Equal(1, Farm.Int("move"));
        Buy("odat");
        Farm.Do("click DialogDiChuyen/btnYes");
        // Holding for 1.1 s reopens the move dialog. Rotate then No keeps facing 1; rotate then
        // Yes stores 2.
        Farm.Do("hold congtrinh00 1.1");
        Farm.Do("click DialogDiChuyen/btnRotate");
        Farm.Do("click DialogDiChuyen/btnNo");
        Assert.Equal(1, Farm.Int("quaycongtrinh00"));
        Farm.Do("hold congtrinh00 1.1");
        Farm.Do("click DialogDiChuyen/btnRotate");
        Farm.Do("click DialogDiChuyen/btnYes");
        Assert.Equal(2, Farm.Int("quaycongtrinh00"));
        Farm.Do("hold congtrinh00 1.1");
        // A drag undone with No restores x 0 and keeps facing 2, which shows as a negative
        // localScale.x.
        Farm.Do("drag congtrinh00 3 12");
        Farm.Do("click DialogDiChuyen/btnNo");
        Assert.Equal(2, Farm.Int("quaycongtrinh00"));
        Assert.Equal(0f, PlayerPrefs.GetFloat("xcongtrinh00"));
        Assert.True(GameObject.Find("congtrinh00").transform.localScale.x < 0);
        Farm.NoErrors();
    }

    [Fact]
    public void TurnedTwiceAndCancelledANeverTurnedBarnOrMainHouseStaysUnmirrored()
    {
        Farm.Free();
        // Two rotations return a building to its first facing, so after No each building must keep
        // a positive x scale and must not store facing 2.
        foreach (string n in new[] { "NhaKho", "MainHouse" })
        {
            Farm.Do("hold " + n + " 1.1");
            Farm.Do("click DialogDiChuyen/btnRotate");
            Farm.Do("click DialogDiChuyen/btnRotate");
            Farm.Do("click DialogDiChuyen/btnNo");
            Assert.True(GameObject.Find(n).transform.localScale.x > 0, n);
            Assert.NotEqual(2, Farm.Int("quay" + n));
        }
        Farm.NoErrors();
    }

    [Fact]
    public void DemolishingATextileMillRefundsUsdAndWorkers()
    {
        Farm.Free(12);
        Buy("itembuild14");
        Farm.Do("drag congtrinh80 4 12");
        Farm.Do("click DialogDiChuyen/btnYes");
        // itembuild14 takes 500 usd and 4 workers: usd goes from 1000 to 500 and congnhan from 10
        // to 6. The refund gives 500 + 490 = 990 and 6 + 4 = 10, and the reload shows that the
        // removal was saved.
        Assert.Equal(500, Farm.Int("usd"));
        Assert.Equal(6, Farm.Int("congnhan"));
        Farm.Do("hold congtrinh80 1.1");
        Farm.Do("click DialogDiChuyen/btnDelete");
        Assert.Equal("+490", Farm.Text("DialogPhaHuy/bg/txtmoney"));
        Assert.Equal("+4", Farm.Text("DialogPhaHuy/bg/txtcongNhan"));
        Farm.Do("click DialogPhaHuy/bg/btnPhaHuy");
        Assert.Equal(990, Farm.Int("usd"));
        Assert.Equal(10, Farm.Int("congnhan"));
        Farm.Reload();
        Assert.Null(GameObject.Find("congtrinh80"));
        Farm.NoErrors();
    }

    [Fact]
    public void WorkerHouseGivesEightWorkersForFiveEnergy()
    {
        Farm.Free();
        // The purchase is refused at 4 energy and accepted at 20, leaving 15, so the house takes 5
        // energy; congnhan becomes 10 + 8 = 18.
        PlayerPrefs.SetInt("energy", 4);
        Buy("house", "btnBuyCoin");
        Assert.True(Farm.Shows("Not enough energy!"));
        Assert.Null(GameObject.Find("congtrinh10"));
        PlayerPrefs.SetInt("energy", 20);
        Buy("house", "btnBuyCoin");
        Farm.Do("click DialogDiChuyen/btnYes");
        Assert.Equal(47, Farm.Int("coin"));
        Assert.Equal(18, Farm.Int("congnhan"));
        Assert.Equal(15, Farm.Int("energy"));
        Assert.Equal(1, Farm.Int("slcongtrinh1"));
        Farm.Wait(3);
        Assert.Equal(0, Farm.Int("kinhnghiem"));
        Farm.NoErrors();
    }

    [Fact]
    public void ShopRefusesWithoutLevelWorkersMoneyOrCoin()
    {
        Farm.Free();
        // Checks run in order: level, then workers (3 is refused, 4 passes), then usd at 499 and
        // coin at 14 are each refused. Nothing is placed.
        Buy("itembuild14");
        Assert.True(Farm.Shows("Not enough level!"));
        PlayerPrefs.SetInt("level", 12);
        PlayerPrefs.SetInt("congnhan", 3);
        Farm.Do("click DialogShop/dialog/ShopBuild/Info/btnBuyUsd");
        Assert.True(Farm.Shows("Not enough worker!"));
        PlayerPrefs.SetInt("congnhan", 4);
        PlayerPrefs.SetInt("usd", 499);
        Farm.Do("click DialogShop/dialog/ShopBuild/Info/btnBuyUsd");
        Assert.True(Farm.Shows("Not enough money!"));
        PlayerPrefs.SetInt("coin", 14);
        Farm.Do("click DialogShop/dialog/ShopBuild/Info/btnBuyCoin");
        Assert.True(Farm.Shows("Not enough coin!"));
        Assert.Null(GameObject.Find("congtrinh80"));
        Assert.Equal(1, Farm.Int("move"));
        Farm.NoErrors();
    }

    [Fact]
    public void TurnedBeforeItsFirstYesABuildingKeepsThatFacingAfterAReload()
    {
        Farm.Free(12);
        // Rows, names and spots pair by index. Each building is rotated once before its first Yes,
        // and after the reload it must keep facing 2 and a negative x scale.
        string[] rows = { "odat", "house", "\"Nha an vat nuoi\"", "itembuild14", "ChuongGa", "itembuild15" };
        string[] names = { "congtrinh00", "congtrinh10", "congtrinh20", "congtrinh80", "chuong00", "caylaunam00" };
        string[] at = { "-6 12", "-4 10", "-4 12", "-2 10", "0 8", "-2 12" };
        for (int i = 0; i < rows.Length; i++)
        {
            Buy(rows[i]);
            Farm.Do("drag " + names[i] + " " + at[i]);
            Farm.Do("click DialogDiChuyen/btnRotate");
            Farm.Do("click DialogDiChuyen/btnYes");
        }
        Farm.Reload();
        foreach (string n in names)
        {
            Assert.Equal(2, Farm.Int("quay" + n));
            Assert.True(GameObject.Find(n).transform.localScale.x < 0, n);
        }
        Farm.NoErrors();
    }
}
