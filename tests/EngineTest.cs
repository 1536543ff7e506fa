/*
 * Gives each test a fresh temporary prefs folder, passed in UNITY_PREFS_DIR before Engine.Reset,
 * and deletes it in Dispose. Parallel tests are off because that variable and the engine are
 * shared by the whole process.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts a new run of the player with its own prefs folder.</summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string PrefsDir = Path.Combine(Path.GetTempPath(), "game-prefs-" + Guid.NewGuid().ToString("N"));

    protected EngineTest()
    {
        Environment.SetEnvironmentVariable("UNITY_PREFS_DIR", PrefsDir);
        Engine.Reset();
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(PrefsDir)) Directory.Delete(PrefsDir, true);
    }

    protected static T Make<T>(string name = null, GameObject parent = null) where T : Component
    {
        var go = new GameObject(name ?? typeof(T).Name);
        if (parent != null) go.transform.SetParent(parent.transform);
        return go.AddComponent<T>();
    }
}
