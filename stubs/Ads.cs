// Stand-ins for Google Mobile Ads (banner) and Unity Ads (video): they only print what they would show.
namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Top, Bottom }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class BannerView
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }
        public void LoadAd(AdRequest request) { UnityEngine.Debug.Log("GoogleAds: banner requested"); }
        public void Destroy() { UnityEngine.Debug.Log("GoogleAds: banner destroyed"); }
    }
}

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        /// <summary>
        /// Always true here, unlike Unity Ads, where it is false until an ad has loaded.
        /// </summary>
        public static bool IsReady() { return true; }
        public static void Show() { Debug.Log("UnityAds: video shown"); }
    }
}
