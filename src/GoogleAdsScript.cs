/*
 * Shows a bottom banner ad through the Google Mobile Ads plugin: Start picks the ad unit id for
 * the running platform, RequestBanner creates and loads the banner, and OnDestroy releases it.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class GoogleAdsScript : MonoBehaviour {
    private BannerView bannerView;
    private string adUnitId = string.Empty;

    // Use this for initialization
    void Start () {
        // On other platforms the id stays empty.
        if (Application.platform == RuntimePlatform.Android) {
            adUnitId = "YOUR_ANDROID_AD_UNIT_ID";
        } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
            adUnitId = "YOUR_IOS_AD_UNIT_ID";
        }
	}

    public void RequestBanner (){
        // バナー広告.
        bannerView = new BannerView (adUnitId, AdSize.Banner, AdPosition.Bottom);

        // 広告のリクエストを作成.
        AdRequest request = new AdRequest.Builder ().Build ();

        // 広告を読み込む.
        bannerView.LoadAd (request);
    }        

    public void OnDestroy() {
        if (bannerView != null) {
            bannerView.Destroy ();
        }
    }
}
