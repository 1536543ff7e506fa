using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The host: does what Unity does for the game. It builds the main scene (Scene.Build), runs the
/// frame loop and reads one command a line from standard input:
///   tap OBJECT METHOD [ARG]  call the handler that a button on the screen calls on a named object
///   touch                    touch the screen once
///   wait SECONDS             let the game run
///   pause / resume           the app goes to the background / comes back
///   show                     the current board, its visible texts and the balances
///   quit
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // "chineseAndroid": the chinese Android build (BuildTypeManager's platform) instead of Google Play's.
        Scene.Build(args.Contains("chineseAndroid") ? BuildTypeManager.BuildTypePlatform.chineseAndroid : BuildTypeManager.BuildTypePlatform.googlePlay);
        Engine.Step();
        Scene.AfterStart();
        // "autoplay": the debug autoplayer plays every level (Settings' autoplayer object).
        if (args.Contains("autoplay"))
            Settings.Instance.autoplayerObject.SetActive(true);
        Console.WriteLine("Ready. Commands: tap OBJECT METHOD [ARG], touch, wait SECONDS, pause, resume, show, quit");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            if (!Run(line)) break;
        }
        Engine.Broadcast("OnApplicationQuit");
    }

    /// <summary>Runs one command; false on quit.</summary>
    public static bool Run(string line)
    {
        string[] words = line.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
        switch (words[0].ToLowerInvariant())
        {
            case "tap":
                if (words.Length < 3) Console.WriteLine("usage: tap OBJECT METHOD [ARG]");
                else Tap(words[1], words[2], words.Length > 3 ? words[3] : null);
                Engine.Step();
                break;
            case "touch":
                Input.QueueTap();
                Engine.Step();
                break;
            case "wait":
                float seconds;
                if (words.Length < 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                    Console.WriteLine("usage: wait SECONDS");
                else Engine.Run(seconds);
                break;
            case "pause":
                Engine.Broadcast("OnApplicationPause", true);
                break;
            case "resume":
                Engine.Broadcast("OnApplicationPause", false);
                Engine.Step();
                break;
            case "show":
                Scene.Show();
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
        return true;
    }

    /// <summary>Calls METHOD with its int, float, bool or string argument on the first component
    /// of the named active object that has it, where a button on the screen calls it.</summary>
    public static void Tap(string objectName, string method, string arg)
    {
        GameObject target = GameObject.Find(objectName);
        if (target == null) { Console.WriteLine("no active object named " + objectName); return; }
        foreach (MonoBehaviour c in target.GetComponents<MonoBehaviour>())
        {
            MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length <= 1 && (arg == null) == (x.GetParameters().Length == 0 || x.GetParameters()[0].HasDefaultValue));
            if (m == null) m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
            if (m == null) continue;
            if (!Scene.HasButton(c.GetType().Name + "." + method, arg)) { Console.WriteLine("no button calls " + c.GetType().Name + "." + method); return; }
            ParameterInfo[] ps = m.GetParameters();
            object[] values = ps.Length == 0 ? null : new[] { arg == null ? ps[0].DefaultValue : Convert(arg, ps[0].ParameterType) };
            m.Invoke(c, values);
            return;
        }
        Console.WriteLine(objectName + " has no handler " + method);
    }

    static object Convert(string arg, Type type)
    {
        if (type.IsEnum) return Enum.Parse(type, arg, true);
        return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
    }
}
