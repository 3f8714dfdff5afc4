// Stand-ins for Google Mobile Ads (banner) and Unity Ads (video): they only print what they would show.
using System;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public int Width { get; }
        public int Height { get; }
        public AdSize(int width, int height) { Width = width; Height = height; }
        public static readonly AdSize Banner = new AdSize(320, 50), MediumRectangle = new AdSize(300, 250),
            IABBanner = new AdSize(468, 60), Leaderboard = new AdSize(728, 90), SmartBanner = new AdSize(0, 0);
    }

    public enum AdPosition { Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight, Center }

    public class AdRequest
    {
        public class Builder
        {
            public Builder AddTestDevice(string deviceId) { return this; }
            public Builder AddKeyword(string keyword) { return this; }
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class BannerView
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }
        public void LoadAd(AdRequest request) { UnityEngine.Debug.Log("GoogleAds: banner requested"); }
        public void Show() { }
        public void Hide() { }
        public void Destroy() { UnityEngine.Debug.Log("GoogleAds: banner destroyed"); }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
        public string gamerSid { get; set; }
    }

    public static class Advertisement
    {
        public static bool isSupported => true;
        public static bool isInitialized { get; private set; } = true;
        public static bool isShowing => false;
        public static void Initialize(string gameId, bool testMode = false) { isInitialized = true; }
        public static bool IsReady() { return true; }
        public static bool IsReady(string placementId) { return true; }
        public static void Show() { Show(null, null); }
        public static void Show(string placementId) { Show(placementId, null); }
        public static void Show(ShowOptions options) { Show(null, options); }
        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("UnityAds: video shown");
            options?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
