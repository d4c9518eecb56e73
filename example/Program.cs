/*
 * Maps scene names to their builders, then runs the host loop. Main takes the data path from the
 * first argument, then GAME_DATA, then a data folder beside the program. It loads scene 0, steps
 * once, and prints the result of each command line.
 */
using System;
using System.IO;
using UnityEngine;

// The example host: registers the scenes, loads the main menu and runs typed commands from standard input.
public static class Scenes
{
    public static void Register()
    {
        Host.RegisterScene("MainMenu", MenuScene.Build);
        Host.RegisterScene("World1", () => WorldScene.Build(1));
        Host.RegisterScene("World2", () => WorldScene.Build(2));
        Host.RegisterScene("World3", () => WorldScene.Build(3));
        Host.RegisterScene("LevelEditor", EditorScene.Build);
        Host.RegisterScene("OldTutorial", OldTutorialScene.Build);
    }
}

public static class Program
{
    public static void Main(string[] args)
    {
        // ?? binds tighter than ?:, so the environment variable and the default folder are used
        // only when no argument is given.
        Host.DataPath = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_DATA") ?? Path.Combine(AppContext.BaseDirectory, "data");
        Scenes.Register();
        Host.LoadScene(0);
        Host.Step(1);
        string line;
        // The loop stops at end of input or when a quit is requested. Blank lines and lines
        // starting with # are skipped.
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
            if (line.Trim().Length > 0 && !line.StartsWith("#"))
                Console.WriteLine(Commands.Run(line));
    }
}
