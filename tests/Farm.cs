using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads scene 1 with fresh PlayerPrefs through the host's loader and drives it as the host does.</summary>
public static class Farm
{
    public static void New(SystemLanguage language = SystemLanguage.English)
    {
        Engine.Init(typeof(Manager).Assembly);
        Engine.SetLanguage(language);
        Engine.ClearPrefs();
        Random.InitState(1);
        Reload();
    }
    /// <summary>A farm past the tutorial, at that level.</summary>
    public static void Free(int level = 1)
    {
        New();
        PlayerPrefs.DeleteKey("huongdan");
        PlayerPrefs.SetInt("level", level);
        Reload();
    }
    /// <summary>Scene 1 again, with the PlayerPrefs as they are.</summary>
    public static void Reload()
    {
        Engine.Errors.Clear();
        Engine.ErrorCount = 0;
        Engine.LoadScene(1);
        Engine.Step();
    }
    /// <summary>The clock the scripts stamp their "timethoat" keys with, at that moment.</summary>
    public static int Clock(System.DateTime d) { return (d - new System.DateTime(2000, 1, 1)).Days * 24 * 60 * 60 + d.Hour * 60 * 60 + d.Minute * 60 + d.Second; }
    public static int SecondsAgo(int s) { return Clock(System.DateTime.Now.AddSeconds(-s)); }
    /// <summary>Ten seconds before this year's New Year.</summary>
    public static int LastYear() { return Clock(new System.DateTime(System.DateTime.Now.Year, 1, 1).AddSeconds(-10)); }
    public static void Do(string command) { Engine.Execute(command); }
    public static void Wait(float seconds) { Engine.Run(seconds); }
    public static int Int(string key) { return PlayerPrefs.GetInt(key); }
    public static List<string> Screen() { return Engine.ScreenTexts(); }
    public static string Text(string pathEnd) { return Screen().Where(l => l.Split(':')[0].EndsWith(pathEnd)).Select(l => l.Substring(l.IndexOf(':') + 2)).FirstOrDefault(); }
    public static bool Shows(string text) { return Screen().Any(l => l.Contains(text)); }
    public static void NoErrors() { Assert.Equal(new string[0], Engine.Errors.ToArray()); }
}
