// Stand-in for the Unity engine (UnityEngine): the virtual clock, the console log, Application,
// Screen, the host's queued taps, PlayerPrefs kept in a file, Resources read from the copied
// src/Resources folder, JsonUtility, and the inspector attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        /// <summary>
        /// A long step is not capped here; Unity limits deltaTime by Time.maximumDeltaTime.
        /// </summary>
        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            unscaledTime += dt;
            realtimeSinceStartup += dt;
            time += deltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            deltaTime = unscaledDeltaTime = time = unscaledTime = realtimeSinceStartup = 0f;
            frameCount = 0;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message?.ToString()); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        public static int targetFrameRate = 60;
        public static bool isPlaying = true;
        public static bool isEditor = false;
        public static string version = "1.0";
        public static string identifier = "com.example.game";
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>The language of this machine, from LANG (English when unknown).</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = Environment.GetEnvironmentVariable("LANG") ?? "en";
                string two = lang.Length >= 2 ? lang.Substring(0, 2) : lang;
                CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.NeutralCultures);
                foreach (SystemLanguage l in Enum.GetValues(typeof(SystemLanguage)))
                {
                    CultureInfo c = cultures.FirstOrDefault(x => x.EnglishName == l.ToString());
                    if (c != null && c.TwoLetterISOLanguageName == two) return l;
                }
                return SystemLanguage.English;
            }
        }
        /// <summary>Opened addresses, printed and kept for whoever asks.</summary>
        public static readonly List<string> OpenedURLs = new List<string>();
        public static void OpenURL(string url) { OpenedURLs.Add(url); Debug.Log("OpenURL: " + url); }
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
    }

    /// <summary>Taps queued by the host: a queued tap is down for one frame.</summary>
    public static class Input
    {
        static int queued;
        static bool down;
        public static void QueueTap() { queued++; }
        internal static void BeginFrame()
        {
            down = queued > 0;
            if (down) queued--;
        }
        internal static void EndFrame() { down = false; }
        internal static void Reset() { queued = 0; down = false; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
    }

    /// <summary>Kept in a file "prefs.txt" in the folder named by UNITY_PREFS_DIR (default: "prefs"
    /// beside the program), written on each change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        internal static string Folder
        {
            get { return Environment.GetEnvironmentVariable("UNITY_PREFS_DIR") ?? Path.Combine(AppContext.BaseDirectory, "prefs"); }
        }
        static string FilePath { get { return Path.Combine(Folder, "prefs.txt"); } }

        internal static void Reload() { values = null; }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    values = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? values;
                return values;
            }
        }

        static void Write()
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }

        static void Set(string key, string value) { Values[key] = value; Write(); }
        static string Get(string key) { string v; return Values.TryGetValue(key, out v) ? v : null; }

        public static void SetInt(string key, int value) { Set(key, "i" + value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "s" + value); }
        public static int GetInt(string key, int defaultValue = 0)
        {
            string v = Get(key);
            return v != null && v[0] == 'i' ? int.Parse(v.Substring(1), CultureInfo.InvariantCulture) : defaultValue;
        }
        public static string GetString(string key, string defaultValue = "")
        {
            string v = Get(key);
            return v != null && v[0] == 's' ? v.Substring(1) : defaultValue;
        }
        public static void DeleteAll() { Values.Clear(); Write(); }
        public static void Save() { Write(); }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
    }

    /// <summary>Reads the game's src/Resources folder, copied beside the program.</summary>
    public static class Resources
    {
        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            string dir = Path.GetDirectoryName(Path.Combine(Root, path));
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault();
            if (file == null) return null;
            if (type.IsAssignableFrom(typeof(TextAsset)))
                return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                // An asset saved as JSON of its serialized fields.
                ScriptableObject asset = ScriptableObject.CreateInstance(type);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), asset);
                asset.name = Path.GetFileName(path);
                return asset;
            }
            // Any other type gives null here, while Unity also loads textures, audio clips and
            // prefabs.
            return null;
        }
        /// <summary>Every live object of the type, inactive ones too.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return Engine.FindAll(typeof(T), true).Cast<T>().ToArray(); }
    }

    /// <summary>Unity's JSON for plain serializable classes: public fields; enums read as names or numbers.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, Converters = { new System.Text.Json.Serialization.JsonStringEnumConverter() } };
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
        /// <summary>
        /// Enum fields are written as names and public properties are included; Unity's JsonUtility
        /// writes enums as numbers and takes fields only.
        /// </summary>
        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }
        public static void FromJsonOverwrite(string json, object target)
        {
            // A fresh object is read and its public fields copied over, so fields missing from the
            // JSON return to that object's initial values and private SerializeField fields are
            // not read; Unity's FromJsonOverwrite leaves unmentioned fields as they are and reads
            // SerializeField ones.
            object read = JsonSerializer.Deserialize(json, target.GetType(), options);
            for (Type t = target.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly))
                    f.SetValue(target, f.GetValue(read));
        }
    }

    public static class WWW
    {
        /// <summary>
        /// Spaces become %20 here; Unity's EscapeURL writes them as +.
        /// </summary>
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// These are fixed values here; Unity reads them from the device.
        /// </summary>
        public static string deviceModel = "Stand-in device";
        public static string deviceUniqueIdentifier = "stand-in-device";
        public static string operatingSystem = Environment.OSVersion.ToString();
        public static int systemMemorySize = 4096;
        public static int graphicsDeviceID = 0;
        public static string graphicsDeviceName = "Stand-in GPU";
    }

    public class PropertyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public class HideInInspector : Attribute { }
    public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
}
