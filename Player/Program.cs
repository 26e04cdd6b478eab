// The start: a console program that does the engine's part. It creates the boot objects, then steps frames at
// 90 Hz until Application.Quit() or the number of seconds given, with the save folder given.
//   dotnet run --project Player -- --seconds N --data DIR
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        float seconds = float.PositiveInfinity;
        string data = "save";
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--seconds")
                seconds = float.Parse(args[i + 1], CultureInfo.InvariantCulture);
            else if (args[i] == "--data")
                data = args[i + 1];
        }

        EngineHost.SetDataPath(data);
        SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("[{0,7:F2}s] scene loaded: {1}", Time.time, scene.name);
        Boot.CreateBootObjects();
        Console.WriteLine("save folder: {0} (new save: {1})", Application.persistentDataPath, DuckSeasonManager.isNewSaveFile);

        while (!EngineHost.QuitRequested && Time.unscaledTime < seconds)
            EngineHost.Step(1f / 90f);

        Console.WriteLine("[{0,7:F2}s] stopped after {1} frames{2}; active scene: {3}",
            Time.time, Time.frameCount, EngineHost.QuitRequested ? " (quit)" : "", SceneManager.GetActiveScene().name);
        return EngineHost.Errors.Count == 0 ? 0 : 1;
    }
}
