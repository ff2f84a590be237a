/*
 * Starts the game as play/ does: a fresh copy of the shipped game folder as the working
 * directory, the first scene's object with EOA4Application, and the stand-in engine's frames.
 * The engine and the game keep static state, so the tests run one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using Xunit.Sdk;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: GameRun.RemoveGameFolders]

public static class GameRun
{
    static readonly List<string> s_Folders = new List<string>();

    // Removes the game folders a test made when it ends (the next test makes its own).
    [AttributeUsage(AttributeTargets.Assembly)]
    public class RemoveGameFoldersAttribute : BeforeAfterTestAttribute
    {
        public override void After(MethodInfo methodUnderTest)
        {
            Environment.CurrentDirectory = AppContext.BaseDirectory;
            foreach (string dir in s_Folders) Directory.Delete(dir, true);
            s_Folders.Clear();
        }
    }

    // The shipped game folder, found upward from the test assembly or from this source file.
    public static string ShippedGame([System.Runtime.CompilerServices.CallerFilePath] string sourceFile = "")
    {
        foreach (string start in new[] { AppContext.BaseDirectory, Path.GetDirectoryName(sourceFile) })
            for (string dir = start; dir != null; dir = Path.GetDirectoryName(dir.TrimEnd('/')))
                if (Directory.Exists(Path.Combine(dir, "game", "DBF")))
                    return Path.Combine(dir, "game");
        throw new DirectoryNotFoundException("game/DBF");
    }

    // A new game folder holding the shipped data (not what a run left there), as the working directory.
    public static string NewGameFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "eoa4-" + Guid.NewGuid().ToString("N"));
        s_Folders.Add(dir);
        string shipped = ShippedGame();
        foreach (string folder in new[] { "DBF", "Assetbundles" })
            foreach (string file in Directory.GetFiles(Path.Combine(shipped, folder), "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(dir, Path.GetRelativePath(shipped, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
        Environment.CurrentDirectory = dir;
        return dir;
    }

    // Boots the application in a new game folder (or the current one) and runs it for that long.
    public static EOA4Application Boot(float seconds = 5f, bool newFolder = true, Action<EOA4Application> setup = null)
    {
        EngineLoop.Reset();
        if (newFolder) NewGameFolder();
        EOA4Application app = Program.MakeFirstScene(setup);
        EngineLoop.Run(seconds);
        return app;
    }

    public static string StateName(EOA4Application app)
    {
        GameFramework.GameState state = app.GetCurrentGameState();
        return state == null ? null : state.name;
    }

    // The active object of that name, as the start's click finds it.
    public static GameObject Find(string name)
    {
        foreach (GameObject go in EngineLoop.ActiveObjects())
            if (go.name == name || EngineLoop.PathOf(go).EndsWith("/" + name)) return go;
        return null;
    }

    public static void Click(string name)
    {
        GameObject go = Find(name);
        Assert.True(go != null, "no active " + name);
        EngineLoop.Click(go);
        EngineLoop.Frame();
    }
}
