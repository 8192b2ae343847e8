using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LoadingTests
{
    [Fact]
    public void LoadingScreenFillsInAboutFourSecondsThenOpensTheFarm()
    {
        Engine.Init(typeof(Manager).Assembly);
        Engine.ClearPrefs();
        Engine.Errors.Clear();
        Engine.LoadScene(0);
        Assert.Single(Farm.Screen().FindAll(l => l.Contains("Tip:")));
        Engine.Run(0.7f);
        Assert.Null(GameObject.Find("bongbay"));
        Engine.Run(0.2f);
        Assert.NotNull(GameObject.Find("bongbay"));
        Engine.Run(3f);
        Assert.Equal(0, Engine.CurrentScene);
        Engine.Run(1.2f);
        Assert.Equal(1, Engine.CurrentScene);
        Farm.NoErrors();
    }
}
