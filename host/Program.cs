// The start: loads scene 0 (the loading screen), lets it run into scene 1 (the farm), then reads
// one command a line from standard input and passes it to the engine stand-in.
// Usage: dotnet run --project host [-- PREFS_FILE]
using System;
using StandIn;

static class Program
{
    static int Main(string[] args)
    {
        string prefs = args.Length > 0 ? args[0] : "farm.prefs";
        Engine.Init(typeof(Manager).Assembly);
        Engine.LoadPrefs(prefs);
        Engine.LoadScene(0);
        for (int i = 0; i < 1000 && Engine.CurrentScene == 0; i++) Engine.Step();
        Console.WriteLine("scene " + Engine.CurrentScene + " loaded; commands: tap, hold, drag, click, call, wait, screen, prefs, quit");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            if (!Engine.Execute(line)) break;
        }
        Engine.SavePrefs(prefs);
        return 0;
    }
}
