// Settings of the stand-ins (not of the game): stubs/standin.json copied beside the program,
// each key overridable by an environment variable STANDIN_<key> or by a host's or test's Set.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

public static class StandInSettings
{
    static Dictionary<string, JsonElement> file;
    static readonly Dictionary<string, string> overrides = new Dictionary<string, string>();

    public static void Set(string key, string value) { if (value == null) overrides.Remove(key); else overrides[key] = value; }
    public static void ClearOverrides() { overrides.Clear(); }

    public static string Get(string key)
    {
        string v;
        if (overrides.TryGetValue(key, out v)) return v;
        v = Environment.GetEnvironmentVariable("STANDIN_" + key);
        if (v != null) return v;
        JsonElement e;
        return Section(null).TryGetValue(key, out e) ? (e.ValueKind == JsonValueKind.String ? e.GetString() : e.ToString()) : null;
    }

    public static bool GetBool(string key) { bool b; return bool.TryParse(Get(key), out b) && b; }

    /// <summary>The keys of one object of the file (null: the top level).</summary>
    public static Dictionary<string, JsonElement> Section(string name)
    {
        if (file == null)
        {
            string path = Path.Combine(AppContext.BaseDirectory, "standin.json");
            file = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)) : new Dictionary<string, JsonElement>();
        }
        if (name == null) return file;
        JsonElement e;
        return file.TryGetValue(name, out e) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(e.GetRawText()) : new Dictionary<string, JsonElement>();
    }
}
