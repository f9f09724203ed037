// Stand-in for the ad mediation plugin (AdMediator): no network has an ad, nothing is shown.
using UnityEngine;

public static class AdMediator
{
    public static void initAdNetworks()
    {
        Debug.Log("AdMediator: no ad networks");
    }

    public static void showInterstitial()
    {
        Debug.Log("AdMediator: no interstitial to show");
    }
}
