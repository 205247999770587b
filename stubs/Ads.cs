// Stand-in for Unity Ads and Google AdMob: ads are always ready, showing one prints that it was
// shown, and a video shown with options reports that it was watched to the end. Nothing is fetched.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool IsReady(string placementId) => true;

        public static void Show(string placementId) => Console.WriteLine("Ad shown: " + placementId);

        public static void Show(string placementId, ShowOptions options)
        {
            Show(placementId);
            options.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) { }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request) => loaded = true;

        public bool IsLoaded() => loaded;

        /// <summary>Prints that it was shown and uses it up until the next LoadAd.</summary>
        public void Show()
        {
            Console.WriteLine("Interstitial shown: " + adUnitId);
            loaded = false;
        }
    }
}
