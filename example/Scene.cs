using System;
using UnityEngine;

/// <summary>
/// Builds the game's main scene in code, as Unity would load it, and shows what is on screen.
/// </summary>
public static class Scene
{
    public static void Build()
    {
        PluginManager.MarkReady();
        var camera = new GameObject("Main Camera").AddComponent<Camera>();
        camera.tag = "MainCamera";
    }

    public static void Show()
    {
        Console.WriteLine("frame " + Time.frameCount + ", time " + Time.realtimeSinceStartup.ToString("F1") + " s");
    }
}
