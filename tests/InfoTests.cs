/*
 * Opens the info dialog from a crop plot and from a production building and compares its rows with
 * the game's data tables. Expected texts are built from `Manager.instance` data, so the tests
 * follow whatever values those tables hold. `FarmWithPlotAndMill` reloads the scene itself, so the
 * tests start straight from a placed plot and mill.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class InfoTests
{
    /// <summary>A farm past the tutorial with a level 2 crop plot and a level 1 feed mill placed.</summary>
    static void FarmWithPlotAndMill()
    {
        Farm.New();
        PlayerPrefs.DeleteKey("huongdan");
        PlayerPrefs.SetInt("slcongtrinh0", 1);
        PlayerPrefs.SetFloat("xcongtrinh00", 8f);
        PlayerPrefs.SetFloat("ycongtrinh00", 14f);
        PlayerPrefs.SetInt("levelcongtrinh00", 2);
        PlayerPrefs.SetInt("slcongtrinh2", 1);
        PlayerPrefs.SetFloat("xcongtrinh20", 4f);
        PlayerPrefs.SetFloat("ycongtrinh20", 11f);
        PlayerPrefs.SetInt("levelcongtrinh20", 1);
        Farm.Reload();
    }

    [Fact]
    public void PlotInfoShowsTheCropByLevelWithThePlotLevelMarked()
    {
        FarmWithPlotAndMill();
        var crop = Manager.instance.ns.data[0];
        Farm.Do("tap congtrinh00");
        Farm.Do("click DialogTrongNongSan/Detail/btnInfo");
        Assert.Equal(crop.name, Farm.Text("DialogInfo/bg/txtName"));
        Assert.Equal("-" + crop.giamua, Farm.Text("infoField/lv1/txtGia"));
        // Times are shown as minutes, a colon and seconds with no zero padding, so a time of 125 s
        // shows as "2:5".
        Assert.Equal(crop.time / 60 + ":" + crop.time % 60, Farm.Text("infoField/lv5/txtTime"));
        Assert.Equal("+" + crop.sanluong, Farm.Text("infoField/lv1/txtSanLuong"));
        Assert.Equal("+" + (crop.sanluong + 4), Farm.Text("infoField/lv5/txtSanLuong"));
        Assert.Equal("+" + crop.exp, Farm.Text("infoField/lv3/txtExp"));
        // Because the plot is at level 2, the lv2 row must match the yield the plot's own dialog
        // shows, and only that row is tinted green while lv1 stays white.
        Assert.Equal("+" + Farm.Text("DialogTrongNongSan/Detail/txtSanLuong"), Farm.Text("infoField/lv2/txtSanLuong"));
        Assert.Equal((Color)new Color32(53, 219, 11, 255), GameObject.Find("infoField/lv2").GetComponent<Image>().color);
        Assert.Equal((Color)new Color32(255, 255, 255, 255), GameObject.Find("infoField/lv1").GetComponent<Image>().color);

        Farm.Do("click DialogInfo/bg/btnNext");
        Assert.Equal(Manager.instance.ns.data[1].name, Farm.Text("DialogInfo/bg/txtName"));
        Farm.Do("click DialogInfo/bg/btnClose");
        // Once the dialog is closed no screen line ends with this path, so `Farm.Text` returns
        // null.
        Assert.Null(Farm.Text("DialogInfo/bg/txtName"));
        Farm.NoErrors();
    }

    [Fact]
    public void FactoryInfoStepsThroughItsProductsAndStopsAtBothEnds()
    {
        FarmWithPlotAndMill();
        var vp = Manager.instance.ct.data[2].vp;
        Farm.Do("tap congtrinh20");
        Farm.Do("click DialogNhaMay/bg/btnInfo");
        // Prev on the first product stays on it instead of wrapping to the end.
        Farm.Do("click DialogInfo/bg/btnPrev");
        Assert.Equal(vp[0].namevp, Farm.Text("DialogInfo/bg/txtName"));
        int t = vp[0].timesanxuat - 10;
        // The level 2 row shows the base production time less 10 s, with the same m:s format as
        // the crop rows.
        Assert.Equal(t / 60 + ":" + t % 60, Farm.Text("infoNhaMay/lv2/txtTime"));
        // Pressing Next `vp.Length` times is one press more than needed to reach the last product,
        // which checks that Next stops at the end.
        for (int i = 0; i < vp.Length; i++) Farm.Do("click DialogInfo/bg/btnNext");
        var last = vp[vp.Length - 1];
        Assert.Equal(last.namevp, Farm.Text("DialogInfo/bg/txtName"));
        Assert.Equal("+" + last.exp, Farm.Text("infoNhaMay/lv1/txtExp"));
        // The lv1 row shows the unreduced base time.
        Assert.Equal(last.timesanxuat / 60 + ":" + last.timesanxuat % 60, Farm.Text("infoNhaMay/lv1/txtTime"));
        Farm.NoErrors();
    }
}
