using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A test through the game as the host starts it: the main scene built by example/.</summary>
public abstract class GameTest : EngineTest
{
    protected GameTest()
    {
        Start();
    }

    /// <summary>A new run of the app on the same saved prefs, of the given build.</summary>
    protected void Restart(BuildTypeManager.BuildTypePlatform platform = BuildTypeManager.BuildTypePlatform.googlePlay)
    {
        Engine.Reset();
        Start(platform);
    }

    void Start(BuildTypeManager.BuildTypePlatform platform = BuildTypeManager.BuildTypePlatform.googlePlay)
    {
        PluginManager.Reset();
        Billing.Reset();
        StandInSettings.ClearOverrides();
        Cheetah.CMPSDKBindings.Reports.Clear();
        GameDataManager.applicationLaunchType = GameDataManager.ApplicationLaunchType.notDetermined;
        Scene.Build(platform);
        Engine.Step();
        Scene.AfterStart();
    }

    /// <summary>Runs host commands, one a line.</summary>
    protected static void Do(string commands)
    {
        foreach (string line in commands.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0))
            Program.Run(line);
    }

    protected static void NoErrors()
    {
        Assert.Empty(Engine.Errors.Select(e => e.ToString()));
    }

    protected static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }
}
