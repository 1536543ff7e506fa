using UnityEngine;

/// <summary>
/// The virtual currencies named in GameAnalytics resource events. Passed as the first argument of
/// EventManager.LogResourcessEvent, which reports the member's name ("diamonds", "energy").
/// </summary>
public enum GACurrencyDef
{
    diamonds,
    energy
}
