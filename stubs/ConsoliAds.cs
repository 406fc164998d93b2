// Stand-in for the ad SDK: shows no ads. It logs each call and keeps whether the banner and the
// native ad are on screen.
using UnityEngine;

public class ConsoliAds
{
    public static ConsoliAds Instance = new ConsoliAds();
    public bool bannerShown, nativeAdShown;

    public void LogScreen(string screen) => Debug.Log("Ads: screen " + screen);
    public void ShowInterstitial(int place) => Debug.Log("Ads: interstitial " + place);
    public void LoadNativeAd(int place) => Debug.Log("Ads: native ad loaded " + place);
    public string MoreFunURL() => "https://ads.invalid/more-games";

    public void ShowBanner(int place)
    {
        bannerShown = true;
        Debug.Log("Ads: banner " + place);
    }

    public void HideBanner()
    {
        bannerShown = false;
        Debug.Log("Ads: banner hidden");
    }

    public void ShowNativeAd()
    {
        nativeAdShown = true;
        Debug.Log("Ads: native ad shown");
    }

    public void HideNativeAd()
    {
        nativeAdShown = false;
        Debug.Log("Ads: native ad hidden");
    }
}
