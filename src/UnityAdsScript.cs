/*
 * Shows a Unity Ads video on request, but only if one is ready.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsScript : MonoBehaviour {
    // 動画広告の準備ができていれば表示
    public void DispAds() {
        if (Advertisement.IsReady()) {
            Advertisement.Show();
        }
    }
}
