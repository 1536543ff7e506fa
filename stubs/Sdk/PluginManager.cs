// Stand-in for the publisher's plug-in manager (PluginManager and PM): remote parameters from the
// "remote" section of standin.json (a missing key is not there), a ready event that the host or
// a test raises, the cloud-save load event, and device values from this machine or the settings.
using System;
using System.Globalization;
using System.Text.Json;

public static class PluginManager
{
    public static bool IsPluginManagerReady { get; private set; }
    public static event Action PluginManagerIsReadyEvent;

    /// <summary>The manager finished starting: raised once by the host (or a test).</summary>
    public static void MarkReady()
    {
        if (IsPluginManagerReady) return;
        IsPluginManagerReady = true;
        if (PluginManagerIsReadyEvent != null) PluginManagerIsReadyEvent();
    }

    /// <summary>For a new run of the player: not ready, no listeners.</summary>
    public static void Reset() { IsPluginManagerReady = false; PluginManagerIsReadyEvent = null; PM.CloudSave.Reset(); }

    public static string GetRemoteParameter(string key)
    {
        string v = StandInSettings.Get("remote" + key);
        if (v != null) return v;
        JsonElement e;
        if (!StandInSettings.Section("remote").TryGetValue(key, out e)) return null;
        return e.ValueKind == JsonValueKind.String ? e.GetString() : e.ToString();
    }

    public static string GetDeviceLocalization()
    {
        return StandInSettings.Get("country") ?? RegionInfo.CurrentRegion.TwoLetterISORegionName;
    }

    public static string GetDeviceTypeString() { return StandInSettings.Get("device_type") ?? "phone"; }
}

namespace PM
{
    public static class CloudSave
    {
        public static event Action LoadCompleteHandler;
        /// <summary>A cloud save was loaded into the prefs: raised by the host or a test.</summary>
        public static void RaiseLoadComplete() { if (LoadCompleteHandler != null) LoadCompleteHandler(); }
        internal static void Reset() { LoadCompleteHandler = null; }
    }
}

namespace PM.Utils
{
    public static class PMNativeUtils
    {
        public static string GetMCC() { return StandInSettings.Get("mcc") ?? string.Empty; }
        public static string GetMNC() { return StandInSettings.Get("mnc") ?? string.Empty; }
        public static string GetAdvertisingId() { return StandInSettings.Get("advertising_id") ?? UnityEngine.SystemInfo.deviceUniqueIdentifier; }
    }
}
