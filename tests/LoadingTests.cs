/*
 * Runs the loading scene (0) directly, checking its texts, the camera letterboxing for two screen
 * shapes, and the timed switch to the farm scene (1).
 */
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
        Engine.SetLanguage(SystemLanguage.Vietnamese);
        Engine.SetScreen(1920, 1200);
        Engine.ClearPrefs();
        Engine.Errors.Clear();
        Engine.LoadScene(0);
        Assert.Single(Farm.Screen().FindAll(l => l.Contains("Gợi ý:")));
        Assert.Equal("Đang tải...", Farm.Text("txtLoading"));
        var r = Camera.main.rect;
        // A 1920x1200 screen gets a viewport 0.9 high, giving 1920/1080, which is 16:9.
        Assert.Equal(new[] { 0f, 0.05f, 1f, 0.9f }, new[] { r.x, r.y, r.width, r.height }, new RoundedEq());
        Engine.Run(0.7f);
        Assert.Null(GameObject.Find("bongbay"));
        Engine.Run(0.2f);
        Assert.NotNull(GameObject.Find("bongbay"));
        Engine.Run(3f);
        Assert.Equal(0, Engine.CurrentScene);
        Engine.SetScreen(2400, 1080);
        Engine.Run(1.2f);
        Assert.Equal(1, Engine.CurrentScene);
        r = Camera.main.rect;
        // At 2400x1080 the viewport is 0.8 wide, giving 1920/1080 again.
        Assert.Equal(new[] { 0.1f, 0f, 0.8f, 1f }, new[] { r.x, r.y, r.width, r.height }, new RoundedEq());
        // The screen and language are reset because `Engine` state is shared with tests that run
        // later.
        Engine.SetScreen(1280, 720);
        Engine.SetLanguage(null);
        Farm.NoErrors();
    }
    class RoundedEq : System.Collections.Generic.IEqualityComparer<float>
    {
        public bool Equals(float a, float b) { return System.Math.Abs(a - b) < 1e-4f; }
        /// <summary>
        /// Equality is tolerant, so every value gets the same hash and `Equals` alone decides.
        /// </summary>
        public int GetHashCode(float f) { return 0; }
    }
}
