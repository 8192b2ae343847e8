/*
 * Checks levelling, experience bookkeeping and missions through `Manager` calls and the mission
 * and level-up dialogs. The tests cover level-up rewards, how the experience threshold grows with
 * the level, the pier unlock when the level 10 dialog closes, and mission collection. `Play`
 * starts past the tutorial at a given level. Its optional key is written before `level`, so the
 * default key `level` is overwritten by the level argument.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelMissionTests
{
    /// <summary>
    /// With `key` left as "level", the first `SetInt` is overwritten by the second. Passing another
    /// key, such as "nhiemvu1", presets that value alongside the level.
    /// </summary>
    static void Play(int level, string key = "level", int value = 0)
    {
        Farm.New();
        PlayerPrefs.DeleteKey("huongdan");
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.SetInt("level", level);
        Farm.Reload();
    }

    [Fact]
    public void LevelUpToTwoShowsItsRewardsAndPaysThem()
    {
        Farm.New();
        // `New` keeps the tutorial key, and calling `tangcap` directly levels up from 1 to 2,
        // showing the dialog and paying its rewards.
        Farm.Do("call Manager.tangcap");
        Assert.Equal(2, Farm.Int("level"));
        Assert.Equal("0/40", Farm.Text("HUD/txtExp"));
        // The level 2 rewards are added to the 1000 usd and 50 coin a new farm starts with.
        Assert.Equal(1000 + 10000 + 200, Farm.Int("usd"));
        Assert.Equal(50 + 100 + 5, Farm.Int("coin"));
        Assert.Equal(10, Farm.Int("slsanphamnhamay12"));
        Assert.Equal(15, Farm.Int("succhua"));
        Assert.Equal(8, Farm.Int("mothemdatmax"));
        Assert.Equal(3, Farm.Int("levelmodat"));
        Assert.Equal("2", Farm.Text("DialogLenLevel/dialog/txtLevel"));
        var rewards = Farm.Screen().Where(l => l.Contains("ObLevel(Clone)/txtSoLuong")).Select(l => l.Split(": ")[1]);
        Assert.Equal(new[] { "200", "5", "10", "New", "New", "New", "New" }, rewards);
        // Below level 10 closing only hides the dialog.
        Farm.Do("click DialogLenLevel/dialog/btnClose");
        Assert.Null(Farm.Text("DialogLenLevel/dialog/txtLevel"));
        // No `loaihang` keys exist after a close below level 10, so the pier orders were not
        // seeded.
        Assert.False(PlayerPrefs.HasKey("loaihang0"));
        Farm.NoErrors();
    }

    [Fact]
    public void ExperienceCarriesOverAndTheThresholdGrowsByLevelBand()
    {
        Play(1);
        PlayerPrefs.SetInt("kinhnghiem", 25);
        Manager.instance.IconFlyExp(10, Vector2.zero);
        // The 10 exp only land after the flying icon arrives: none by 0.5 s, all by 1.2 s. 25 + 10
        // = 35 crosses the level 1 threshold and carries 5 over, shown as "5/40".
        Farm.Wait(0.5f);
        Assert.Equal(25, Farm.Int("kinhnghiem"));
        Farm.Wait(0.7f);
        Assert.Equal(2, Farm.Int("level"));
        Assert.Equal("5/40", Farm.Text("HUD/txtExp"));
        // level before the level-up -> threshold growth
        var bands = new[,] { { 4, 10 }, { 5, 35 }, { 9, 35 }, { 10, 80 }, { 14, 80 }, { 15, 100 }, { 19, 100 }, { 20, 200 } };
        for (int i = 0; i < bands.GetLength(0); i++)
        {
            PlayerPrefs.SetInt("level", bands[i, 0]);
            PlayerPrefs.SetInt("kinhnghiem", 90);
            PlayerPrefs.SetInt("kinhnghiemmax", 100);
            Farm.Do("call Manager.TangKinhNghiem 9");
            Assert.Equal(bands[i, 0], Farm.Int("level"));
            Farm.Do("call Manager.TangKinhNghiem 13");
            // Worked: 90 + 9 = 99 stays below 100. Adding 13 more reaches 112, levels up once,
            // carries 12 over, and grows the threshold by the band amount. From level 10, for
            // example, it grows from 100 to 180.
            Assert.Equal(bands[i, 0] + 1, Farm.Int("level"));
            Assert.Equal(12, Farm.Int("kinhnghiem"));
            Assert.Equal(100 + bands[i, 1], Farm.Int("kinhnghiemmax"));
        }
        Farm.NoErrors();
    }

    [Fact]
    public void ClosingTheLevelTenDialogUnlocksThePierOnce()
    {
        Play(9);
        Assert.Null(GameObject.Find("ControlThuyen"));
        Farm.Do("call Manager.tangcap");
        Farm.Do("click DialogLenLevel/dialog/btnClose");
        for (int i = 0; i < 5; i++)
        {
            // Each of the five pier orders gets a type from 0 to 2, an id and an amount from 5 to
            // 29.
            Assert.InRange(Farm.Int("loaihang" + i), 0, 2);
            Assert.True(PlayerPrefs.HasKey("idhang" + i));
            Assert.InRange(Farm.Int("slhang" + i), 5, 29);
        }
        Assert.NotNull(GameObject.Find("ControlThuyen"));
        Assert.Null(GameObject.Find("BenTau/khoa"));
        Farm.Wait(1.1f);
        Assert.True(Farm.Shows("Unlocked Pier"));
        // After 1.1 s the unlock toast is up and the camera has moved to y = 20.5 + 1.2, with a
        // tolerance of 2 decimals.
        Assert.Equal(20.5f + 1.2f, Camera.main.transform.position.y, 2);
        // The orders are seeded only once.
        PlayerPrefs.SetInt("slhang0", 99);
        Farm.Do("call Manager.dongDialogLenLv");
        Assert.Equal(99, Farm.Int("slhang0"));
        Farm.NoErrors();
    }

    [Fact]
    public void BuiltPlotCompletesItsMissionWhichCollectPaysAndRemoves()
    {
        Play(1);
        Farm.Do("click HUD/btnShop");
        Farm.Do("click DialogShop/dialog/ShopBuild/ScrollView/Content/odat");
        Farm.Do("click DialogShop/dialog/ShopBuild/Info/btnBuyUsd");
        Farm.Do("click DialogDiChuyen/btnYes");
        Farm.Wait(1.5f);
        // Placing the bought plot costs 10 of the 1000 usd, which the dialog below shows as 990.
        // The plot's 5 exp arrive after the icon flight.
        Assert.Equal(5, Farm.Int("kinhnghiem"));
        Farm.Do("click HUD/btnMisssion");
        Assert.Equal("Build a farm plot (1/1)", Farm.Text("Nhiem vu 0/txtdetail"));
        Assert.Equal("990", Farm.Text("DialogMission/dialog/txtTotalUsd"));
        Farm.Do("click \"DialogMission/dialog/scroll/content/Nhiem vu 0/btnCollect\"");
        Assert.Equal(10, Farm.Int("kinhnghiem"));
        // Collecting pays the mission's 5 exp and 20 usd, marks it done in `hoanthanhnhiemvu0` and
        // removes its row.
        Assert.Equal(1010, Farm.Int("usd"));
        Assert.Equal(1, Farm.Int("hoanthanhnhiemvu0"));
        Assert.Null(Farm.Text("Nhiem vu 0/txtdetail"));
        Assert.Equal("1010", Farm.Text("DialogMission/dialog/txtTotalUsd"));
        Farm.NoErrors();
    }

    [Fact]
    public void CollectBeforeTheTargetIsRefused()
    {
        Play(1);
        Farm.Do("click HUD/btnMisssion");
        Assert.Null(GameObject.Find("Nhiem vu 1/btnCollect"));
        // The button is hidden until the target is met. Calling its handler directly must still
        // refuse, and pay or mark nothing.
        Farm.Do("call \"Nhiem vu 1.BtnCollect\"");
        Assert.True(Farm.Shows("You not complete mision"));
        Assert.Equal(50, Farm.Int("coin"));
        Assert.Equal(0, Farm.Int("kinhnghiem"));
        Assert.False(PlayerPrefs.HasKey("hoanthanhnhiemvu1"));
        Assert.Equal("Open new farm land (0/1)", Farm.Text("Nhiem vu 1/txtdetail"));
        Farm.NoErrors();
    }

    [Fact]
    public void LevelUpFromACollectAddsTheNewLevelsMissions()
    {
        Play(1, "nhiemvu1", 1);
        // The preset mission progress meets mission 1's target, and its exp reward pushes the 28
        // exp past the level 1 threshold.
        PlayerPrefs.SetInt("kinhnghiem", 28);
        Farm.Do("click HUD/btnMisssion");
        Assert.Null(GameObject.Find("Nhiem vu 4"));
        Farm.Do("click \"DialogMission/dialog/scroll/content/Nhiem vu 1/btnCollect\"");
        Assert.Equal(2, Farm.Int("level"));
        Farm.Do("click DialogLenLevel/dialog/btnClose");
        Farm.Do("click HUD/btnMisssion");
        for (int i = 4; i <= 8; i++)
        {
            Assert.Equal(0, Farm.Int("nhiemvu" + i));
            Assert.EndsWith("(0/" + DataMission.instance.listNV[i].soluong + ")", Farm.Text("Nhiem vu " + i + "/txtdetail"));
        }
        // The collected mission is gone, missions 4 to 8 for level 2 are listed at zero progress,
        // and mission 9 is not listed yet.
        Assert.Null(GameObject.Find("Nhiem vu 1"));
        Assert.Null(GameObject.Find("Nhiem vu 9"));
        Farm.NoErrors();
    }
}
