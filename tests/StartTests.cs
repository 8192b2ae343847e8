/*
 * Checks that a new game starts from fixed seeded values, both in saved prefs and in the HUD text.
 * It also checks that a reload rebuilds state from prefs edited between the two steps.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void NewGameStartsWithTheSeededFarmOnTheHud()
    {
        Farm.New();
        Assert.Equal(1000, Farm.Int("usd"));
        Assert.Equal(50, Farm.Int("coin"));
        Assert.Equal(1, Farm.Int("level"));
        Assert.Equal(20, Farm.Int("energy"));
        Assert.Equal(10, Farm.Int("congnhan"));
        Assert.Equal(5, Farm.Int("slnongsan0"));
        Assert.Equal("1000", Farm.Text("HUD/txtUsd"));
        Assert.Equal("50", Farm.Text("HUD/txtCoin"));
        Assert.Equal("1", Farm.Text("HUD/txtLevel"));
        Assert.Equal("20", Farm.Text("HUD/txtEnergy"));
        Farm.NoErrors();
    }

    [Fact]
    public void ReloadKeepsPrefsAndRebuildsAPlacedPlot()
    {
        Farm.New();
        // With the tutorial key removed and a count of 1 plus x and y keys, the reload places the
        // first plot, congtrinh00, at (0, 12).
        PlayerPrefs.DeleteKey("huongdan");
        PlayerPrefs.SetInt("usd", 777);
        PlayerPrefs.SetInt("slcongtrinh0", 1);
        PlayerPrefs.SetFloat("xcongtrinh00", 0f);
        PlayerPrefs.SetFloat("ycongtrinh00", 12f);
        Farm.Reload();
        Assert.Equal("777", Farm.Text("HUD/txtUsd"));
        var plot = GameObject.Find("congtrinh00");
        Assert.NotNull(plot);
        Assert.Equal(0f, plot.transform.position.x, 2);
        Assert.Equal(12f, plot.transform.position.y, 2);
        Farm.NoErrors();
    }
}
