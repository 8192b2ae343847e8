/*
 * Tests the order board: shipping an order, the truck that pays on return, refusals, order redraws
 * that avoid orders already on the board, and deleted-order waits with their coin skip. `Farm3`
 * starts a level 3 farm with a chosen corn count and coin, raising `succhua` by the corn added.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class OrderTests
{
    // Level 3: two slots, Oder1 = order 0 (3 wheat, 20 usd, 3 exp), Oder2 = order 2 (4 corn, 35 usd, 5 exp).
    static void Farm3(int corn, int coin)
    {
        Farm.New();
        PlayerPrefs.DeleteKey("huongdan");
        PlayerPrefs.SetInt("level", 3);
        PlayerPrefs.SetInt("slnongsan1", corn);
        PlayerPrefs.SetInt("succhua", 5 + corn);
        PlayerPrefs.SetInt("coin", coin);
        Farm.Reload();
    }

    [Fact]
    public void ShippingTakesTheGoodsAndTheGoldTruckPaysWhenTheIconsLand()
    {
        Farm3(0, 50);
        Farm.Do("tap NhaCho");
        Assert.Equal("5/3", Farm.Text("listNL/nl0/txtSl"));
        Farm.Do("click Oder1");
        Farm.Do("click btnShipping");
        // Order 0 takes 3 of the 5 starting wheat, and `succhua` falls from 5 to 2 with it.
        Assert.Equal(2, Farm.Int("slnongsan0"));
        Assert.Equal(2, Farm.Int("succhua"));
        Assert.NotEqual(0, Farm.Int("dh0"));
        Assert.NotEqual(Farm.Int("dh1"), Farm.Int("dh0"));
        Assert.Null(GameObject.Find("XeVang"));
        // The truck returns as `XeVang` after the wait. Tapping it sends the reward icons, and the
        // 20 usd and 3 exp are only credited once they land 2 s later.
        Farm.Wait(8);
        Farm.Do("tap XeVang");
        Assert.Equal(1000, Farm.Int("usd"));
        Farm.Wait(2);
        Assert.Equal(1020, Farm.Int("usd"));
        Assert.Equal(3, Farm.Int("kinhnghiem"));
        Assert.Equal("1020", Farm.Text("HUD/txtUsd"));
        Assert.Null(GameObject.Find("XeVang"));
        Assert.NotNull(GameObject.Find("xekhong"));
        Farm.NoErrors();
    }

    [Fact]
    public void IncompleteOrderAndBusyTruckAreRefused()
    {
        Farm3(4, 50);
        PlayerPrefs.SetInt("slnongsan0", 0);
        Farm.Do("tap NhaCho");
        Farm.Do("click Oder1");
        Farm.Do("click btnShipping");
        Assert.True(Farm.Shows("The order has not completed yet!"));
        // The refused order keeps id 0 in its slot, while the completed corn order ships and takes
        // all 4 corn.
        Assert.Equal(0, Farm.Int("dh0"));
        Farm.Do("click Oder2");
        Farm.Do("click btnShipping");
        Assert.Equal(0, Farm.Int("slnongsan1"));
        PlayerPrefs.SetInt("slnongsan0", 3);
        Farm.Do("tap NhaCho");
        Farm.Do("click Oder1");
        Farm.Do("click btnShipping");
        // With the truck still out, even a complete order is refused, and nothing is taken.
        Assert.True(Farm.Shows("The car is not back!"));
        Assert.Equal(3, Farm.Int("slnongsan0"));
        Assert.Equal(0, Farm.Int("dh0"));
        Farm.NoErrors();
    }

    [Fact]
    public void ANewOrderIsNeverOneOnTheBoard()
    {
        Farm.New();
        PlayerPrefs.DeleteKey("huongdan");
        PlayerPrefs.SetInt("level", 12);
        for (int i = 0; i < 8; i++) PlayerPrefs.SetInt("dh" + i, i + 1);
        Farm.Reload();
        var drawn = new HashSet<int>();
        for (int n = 0; n < 200; n++)
        {
            int truoc = Farm.Int("dh1");
            Farm.Do("call Oder2.loadDhMoi");
            // Each redraw must differ from the slot's previous order. Over 200 draws it never
            // picks 1 or 3 to 8, which are the ids the other slots hold, but does pick 0.
            Assert.NotEqual(truoc, Farm.Int("dh1"));
            drawn.Add(Farm.Int("dh1"));
        }
        Assert.DoesNotContain(1, drawn);
        for (int i = 3; i <= 8; i++) Assert.DoesNotContain(i, drawn);
        Assert.Contains(0, drawn);
        Farm.NoErrors();
    }

    [Fact]
    public void DeletedOrderWaitsAcrossAReloadAndSkipCostsFiveCoin()
    {
        Farm3(0, 4);
        Farm.Do("tap NhaCho");
        Farm.Do("click Oder2");
        Farm.Do("click DialogDonHang/dialog/btnDelete");
        Farm.Wait(2.01f);
        // A deleted order waits 60 s before a new one, so 58 s are left after about 2 s.
        Assert.Equal("Next order in: 0m 58s", Farm.Text("Oder2/cho/txtTimeCho"));
        Farm.Reload();
        Farm.Do("tap NhaCho");
        Assert.Equal("Miss Lan", Farm.Text("detail/txtName"));
        Farm.Wait(1);
        Assert.StartsWith("Next order in: 0m 5", Farm.Text("Oder2/cho/txtTimeCho"));
        Farm.Do("click Oder2");
        Farm.Do("click btnShipping");
        // Skipping the wait costs 5 coin, so 4 coin is refused and the order stays as id 2.
        Assert.True(Farm.Shows("Not enough coin"));
        Assert.Equal(2, Farm.Int("dh1"));
        PlayerPrefs.SetInt("coin", 9);
        Farm.Do("click btnShipping");
        Farm.Wait(1.1f);
        // With 9 coin the skip leaves 4. It clears the wait key and draws an order that differs
        // from the old one and from slot 0.
        Assert.Equal(4, Farm.Int("coin"));
        Assert.Equal("4", Farm.Text("DialogDonHang/dialog/txtTotalCoin"));
        Assert.False(PlayerPrefs.HasKey("timedh1"));
        Assert.NotEqual(2, Farm.Int("dh1"));
        Assert.NotEqual(Farm.Int("dh0"), Farm.Int("dh1"));
        Assert.Equal(Farm.Text("Oder2/dang/txtName"), Farm.Text("detail/txtName"));
        Assert.NotNull(GameObject.Find("btnShipping/ship"));
        Farm.NoErrors();
    }
}
