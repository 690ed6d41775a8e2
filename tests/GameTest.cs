using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameBase;
using UnityEngine;
using Xunit;

// The engine is one process-wide world: tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the host's own scenes with PlayerPrefs in a new temporary folder, a seeded
// Random and the fixed 0.02 s frame, and feeds it the start's typed commands.
public abstract class GameTest : IDisposable
{
    protected readonly List<string> Log = new List<string>();
    readonly string dir = Path.Combine(Path.GetTempPath(), "bikeflip-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Application.persistentDataPath = dir;
        StoreManager.PayForTests = false;
        UnityEngine.Random.InitState(7);
        Game.Register();
        Host.Output = Log.Add;
    }

    // Launches to the main menu, after `before` has set up the saved progress of an earlier run.
    protected void Launch(Action before = null)
    {
        if (before != null)
        {
            UserPrefs.Load();
            before();
            UserPrefs.Save();
        }
        Host.LoadFirstScene();
        Host.Wait(3);
    }

    protected void Run(params string[] commands)
    {
        foreach (var c in commands)
            Commands.Run(c);
    }

    protected static GameState State => GameManager.instance.CurrGameState;
    protected static bool Shows(string text) => Host.Texts().Any(t => t.text.Contains(text));
    protected static string TextOf(string name) => Host.Texts().Last(t => t.name == name).text;
    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
    protected bool Logged(string part) => Log.Any(l => l.Contains(part));

    public void Dispose()
    {
        Assert.DoesNotContain(Log, l => l.Contains("Exception:"));
        Host.Reset();
        Host.Output = Console.WriteLine;
        if (Directory.Exists(dir))
            Directory.Delete(dir, true);
    }
}
