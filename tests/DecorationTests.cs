/*
 * Checks the decoration tab of the shop. DecoShop starts a new farm in a given language, drops the
 * huongdan key, sets the level, reloads and opens the tab. One test buys and places a flower bed;
 * the other checks refusals with their Indonesian messages.
 */
using UnityEngine;
using Xunit;

public class DecorationTests
{
    static void DecoShop(int level, SystemLanguage language = SystemLanguage.English)
    {
        Farm.New(language);
        PlayerPrefs.DeleteKey("huongdan");
        PlayerPrefs.SetInt("level", level);
        Farm.Reload();
        Farm.Do("call DialogShop.Open");
        Farm.Do("click DialogShop/dialog/btnTabDeco");
    }

    [Fact]
    public void BuyAndPlaceAFlowerBed()
    {
        DecoShop(3);
        Farm.Do("click DialogShop/dialog/ShopDeco/itemdeco1");
        Assert.Equal("Flower bed", Farm.Text("ShopDeco/txtName"));
        Assert.Equal("Level: 2", Farm.Text("ShopDeco/txtLevel"));
        Assert.Equal("40 Usd", Farm.Text("ShopDeco/txtUsd"));
        Assert.Equal("2 Coin", Farm.Text("ShopDeco/txtCoin"));
        Assert.Equal("0:15", Farm.Text("ShopDeco/txtTimeXay"));
        Assert.Equal("+ 2", Farm.Text("ShopDeco/txtEnergy"));
        Assert.Equal("+ 3", Farm.Text("ShopDeco/txtExp"));
        Farm.Do("click DialogShop/dialog/ShopDeco/btnDecoUsd");
        // Price, energy and exp are applied at Yes: usd goes from 1000 to 960, energy rises by the
        // shown 2 to 22, and kinhnghiem is 3 three seconds later.
        Assert.Equal(1000, Farm.Int("usd"));
        Farm.Do("drag trangtri10 2 11");
        Farm.Do("click DialogDiChuyen/btnYes");
        Assert.Equal(960, Farm.Int("usd"));
        Assert.Equal(22, Farm.Int("energy"));
        Assert.Equal(1, Farm.Int("sltrangtri1"));
        Assert.Equal(1, Farm.Int("nhiemvu12"));
        Assert.Equal(2f, PlayerPrefs.GetFloat("xtrangtri10"));
        Assert.Equal(11f, PlayerPrefs.GetFloat("ytrangtri10"));
        Farm.Wait(3);
        Assert.Equal(3, Farm.Int("kinhnghiem"));
        // 3 + 13 = 16 seconds passes the 0:15 build time before the taps.
        Farm.Wait(13);
        Farm.Do("tap trangtri10");
        Farm.Wait(3);
        Farm.Do("tap trangtri10");
        Assert.Equal("Flower bed", Farm.Text("Detail/bg/txtName"));
        Farm.NoErrors();
    }

    [Fact]
    public void DecorationIsRefusedAboveThePlayersLevelOrWithoutMoney()
    {
        DecoShop(1, SystemLanguage.Indonesian);
        Farm.Do("click DialogShop/dialog/ShopDeco/itemdeco5");
        Farm.Do("click DialogShop/dialog/ShopDeco/btnDecoUsd");
        Assert.True(Farm.Shows("Levelnya tidak cukup!"));
        // Once the level check passes at 10, coin 9 and usd 249 are each too little for itemdeco5,
        // so nothing is placed.
        PlayerPrefs.SetInt("level", 10);
        PlayerPrefs.SetInt("coin", 9);
        PlayerPrefs.SetInt("usd", 249);
        Farm.Do("click DialogShop/dialog/ShopDeco/btnDecoCoin");
        Assert.True(Farm.Shows("Koin tidak cukup!"));
        Farm.Do("click DialogShop/dialog/ShopDeco/btnDecoUsd");
        Assert.True(Farm.Shows("Tidak cukup uang!"));
        Assert.Null(GameObject.Find("trangtri50"));
        Assert.Equal(1, Farm.Int("move"));
        Farm.NoErrors();
    }
}
