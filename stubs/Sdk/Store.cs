// Stand-ins for the app store's billing and the ad network. Billing answers every purchase unpaid,
// a second after it is asked (the store's own dialog); only a test's own call (PayNextPurchase)
// makes the next one pay. Prices come from the "prices"
// section of standin.json. A rewarded video is available when the setting "video_available" says
// so and, shown, completes with its reward; interstitials show and close.
using System;
using System.Text.Json;
using UnityEngine;

public static class Billing
{
    static int paidPurchases;

    /// <summary>For tests only: the next purchase is paid.</summary>
    public static void PayNextPurchase() { paidPurchases++; }

    public static void Reset() { paidPurchases = 0; }

    public static void Purchase(string productId, Action<bool> onResult)
    {
        bool paid = paidPurchases > 0;
        if (paid) paidPurchases--;
        Engine.Answer(1f, () =>
        {
            Debug.Log("[billing] " + productId + (paid ? ": paid" : ": not paid"));
            onResult(paid);
        });
    }

    public static string GetFormattedPrice(string productId)
    {
        JsonElement e;
        return StandInSettings.Section("prices").TryGetValue(productId, out e) ? e.GetString() : string.Empty;
    }
}

public static class AdNetwork
{
    public static bool IsRewardedVideoAvailable() { return StandInSettings.GetBool("video_available"); }

    /// <summary>Shows a rewarded video: completed (true) when one is available.</summary>
    public static void ShowRewardedVideo(Action<bool> onClosed)
    {
        bool shown = IsRewardedVideoAvailable();
        Debug.Log("[ads] rewarded video " + (shown ? "watched" : "not available"));
        onClosed(shown);
    }

    public static void CacheInterstitial() { }

    public static void ShowInterstitial(Action onClosed)
    {
        Debug.Log("[ads] interstitial shown and closed");
        if (onClosed != null) onClosed();
    }
}

/// <summary>The time server: this machine's clock, shifted by the setting "time_shift_hours".</summary>
public static class TimeSource
{
    public static DateTime UtcNow
    {
        get
        {
            double shift;
            double.TryParse(StandInSettings.Get("time_shift_hours"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out shift);
            return DateTime.UtcNow.AddHours(shift);
        }
    }
}
