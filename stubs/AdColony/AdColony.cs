// Stand-in for the AdColony plugin: no video is ever available; the callbacks are only stored.
using System;
using UnityEngine;

public static class AdColony
{
    public static Action<bool> OnVideoFinished;
    public static Action<bool, string, int> OnV4VCResult;
    private static string customId;

    public static void SetCustomID(string id)
    {
        customId = id;
    }

    public static void Configure(string options, string appId, params string[] zoneIds)
    {
        Debug.Log("AdColony: configured " + appId + " for " + customId + " (" + zoneIds.Length + " zones), no videos");
    }

    public static bool IsV4VCAvailable(string zoneId)
    {
        return false;
    }

    public static bool IsVideoAvailable(string zoneId)
    {
        return false;
    }

    public static bool OfferV4VC(bool postPopup, string zoneId)
    {
        return false;
    }

    public static bool ShowV4VC(bool postPopup, string zoneId)
    {
        return false;
    }

    /// <summary>
    /// Always false, and nothing plays, so OnVideoFinished is never invoked, unlike AdColony after
    /// a video.
    /// </summary>
    public static bool ShowVideoAd(string zoneId)
    {
        return false;
    }
}
