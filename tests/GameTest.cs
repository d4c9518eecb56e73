using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the example's scenes on a fresh stand-in with its own save folder.
public abstract class GameTest : IDisposable
{
    protected readonly string DataFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Host.DataPath = DataFolder;
        Restart();
    }

    // Runs typed commands as a player types them, returning the last answer.
    protected static string Run(params string[] lines)
    {
        string answer = "";
        foreach (string line in lines)
            answer = Commands.Run(line);
        return answer;
    }

    // Runs typed commands with a second finger held on the screen.
    protected static void WithASecondFinger(params string[] lines)
    {
        Host.SetTouches(Vector2.zero, new Vector2(1, 1));
        Run(lines);
        Host.SetTouches();
    }

    // The text of the UI Text named name.
    protected static string Text(string name) { return GameObject.Find(name).GetComponent<UnityEngine.UI.Text>().text; }

    protected static RootSystem RootSystem => UnityEngine.Object.FindObjectOfType<RootSystem>();

    protected static void Drag(Vector3 a, Vector3 b) { Run(FormattableString.Invariant($"drag {a.x} {a.y} {b.x} {b.y}")); }

    // Loads world w at level l (cost > 0: every tier costs that much), as the level select does, and waits out the camera intro.
    protected static void StartLevel(int world, int level, int cost = 0)
    {
        SaveScript.AMD.SetLevel(world, level);
        Host.LoadScene(world);
        if (cost > 0)
            UnityEngine.Object.FindObjectOfType<GrowHeight>().SetTierCosts(cost, cost, cost);
        Run("wait 3.5");
    }

    // Taps the gauge, presses play and waits for the turn to end.
    protected static void Turn()
    {
        Run("button WaterMeterCenter", "button PlayButton", "wait 6");
    }

    // Restarts the program on the same save folder: everything in memory is dropped.
    protected void Restart()
    {
        Host.Reset();
        // A new program starts with the game's static flags at their first values.
        GameUtilities.SetGameControlsLocked(false);
        typeof(TurnController).GetProperty("WorldPhase").GetSetMethod(true).Invoke(null, new object[] { false });
        VibrateDevice.enableVibration = true;
        typeof(SaveScript).GetField("amd", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Scenes.Register();
    }

    public void Dispose()
    {
        Assert.Empty(Host.Errors);
        try { Directory.Delete(DataFolder, true); } catch (IOException) { }
    }
}
