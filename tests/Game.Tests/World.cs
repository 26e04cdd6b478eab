/*
 * Test base that puts the game back in its starting state before each test: static fields are
 * captured by reflection once, when the class is first used, and written back in the constructor,
 * and then the engine host is reset, pointed at a private temp save folder and given a fixed
 * random seed. Dispose resets the host again and deletes that folder. Tests run one at a time
 * because they share this static state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Base of every test: a fresh engine world and an empty save folder.</summary>
public abstract class World : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    /// <summary>The game's static fields as a fresh start of the player has them.</summary>
    static readonly List<(FieldInfo field, object value)> initialStatics = SnapshotStatics();

    static List<(FieldInfo, object)> SnapshotStatics()
    {
        List<(FieldInfo, object)> fields = new List<(FieldInfo, object)>();
        // Open generic types are skipped because their static fields cannot be read.
        foreach (Type t in typeof(DuckSeasonManager).Assembly.GetTypes())
            if (!t.ContainsGenericParameters)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral)
                        fields.Add((f, f.GetValue(null)));
        return fields;
    }

    static void RestoreStatics()
    {
        foreach ((FieldInfo field, object value) in initialStatics)
        {
            // An empty non-array collection is swapped for a new empty one, since the snapshot
            // object itself may have been filled since it was captured.
            bool emptyCollection = value is ICollection c && c.Count == 0 && !(value is Array);
            if (field.IsInitOnly)
            {
                // Readonly fields keep their instance, so an empty collection is cleared in place
                // instead.
                if (emptyCollection)
                    ((dynamic)value).Clear();
            }
            else
                field.SetValue(null, emptyCollection ? Activator.CreateInstance(value.GetType()) : value);
        }
    }

    protected World()
    {
        RestoreStatics();
        EngineHost.Reset();
        EngineHost.SetDataPath(dataPath);
        // Seed 1 makes random results repeat from run to run.
        UnityEngine.Random.InitState(1);
    }

    public void Dispose()
    {
        EngineHost.Reset();
        // DirectoryNotFoundException is an IOException, so a folder that was never created is
        // ignored.
        try { Directory.Delete(dataPath, true); } catch (IOException) { }
    }

    /// <summary>Creates an inactive object with components, for the test to wire before SetActive(true) runs Awake.</summary>
    protected static GameObject Inactive(string name, params Type[] components)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        foreach (Type t in components)
            go.AddComponent(t);
        return go;
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            EngineHost.Step();
    }

    protected static void AssertNoScriptErrors()
    {
        Assert.True(EngineHost.Errors.Count == 0, string.Join("\n", EngineHost.Errors));
    }
}
