// Stand-in for the AdMob ad plug-in: it shows no ad and writes each request to Engine.calls.
using UnityEngine;

public class AdmobAd
{
    private static AdmobAd s_instance = new AdmobAd();

    public static AdmobAd Instance() { return s_instance; }

    public void ShowBannerAd() { Engine.calls.Add("AdmobAd.ShowBannerAd()"); }
    public void HideBannerAd() { Engine.calls.Add("AdmobAd.HideBannerAd()"); }
    public void ShowInterstitialAd() { Engine.calls.Add("AdmobAd.ShowInterstitialAd()"); }
}
