// Stand-in for the Google Mobile Ads (AdMob) plugin: no fill; every load fails with "No fill", on the
// next frame, as the ad server answers after the request.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class InterstitialAd
    {
        private readonly string adUnitId;

        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            if (!answerer)
            {
                answerer = new UnityEngine.GameObject("AdMob").AddComponent<AdServerAnswerer>();
                UnityEngine.Object.DontDestroyOnLoad(answerer.gameObject);
            }
            pending.Add(this);
        }

        private static readonly List<InterstitialAd> pending = new List<InterstitialAd>();
        private static AdServerAnswerer answerer;

        private class AdServerAnswerer : UnityEngine.MonoBehaviour
        {
            void Update()
            {
                foreach (InterstitialAd ad in pending.ToArray())
                {
                    pending.Remove(ad);
                    if (ad.OnAdFailedToLoad != null)
                    {
                        ad.OnAdFailedToLoad(ad, new AdFailedToLoadEventArgs { Message = "No fill" });
                    }
                }
            }

            void OnDestroy()
            {
                pending.Clear();
            }
        }

        public bool IsLoaded()
        {
            return false;
        }

        // Nothing is loaded, so there is nothing to show and nothing to close.
        public void Show()
        {
            UnityEngine.Debug.Log("AdMob: no interstitial loaded for " + adUnitId);
        }

        public void Destroy()
        {
        }
    }
}
