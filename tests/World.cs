// The test world: a fresh engine, save folder, player and the example's scenes for each test.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class World
{
    public static readonly List<string> Log = new List<string>();

    // Empties the world, points saves at a new temporary folder, resets the player, registers the
    // example's scenes and prefabs, seeds Random, and loads the scene when one is named.
    public static string Start(string scene = null, bool ai = false)
    {
        EngineHost.Reset();
        string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        EngineHost.SetPersistentDataPath(folder);
        EngineHost.SetScreen(720, 1280);
        Log.Clear();
        EngineHost.Logged = Log.Add;
        UnityEngine.Random.InitState(1);
        PlayerData.Initialize();
        Scenes.WithAI = ai;
        Scenes.Register();
        if (scene != null) SceneManager.LoadScene(scene);
        return folder;
    }

    public static void Run(float seconds) { EngineHost.Run(seconds); }

    public static bool Logged(string part) { return Log.Exists(line => line.Contains(part)); }

    // The component on the object at PATH (as the example's click finds it).
    public static T Get<T>(string path) { return Commands.Find(path).GetComponent<T>(); }

    public static void Do(string command) { Commands.Run(command); }
}
