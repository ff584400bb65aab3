// Stand-in for the Admob plugin (an ad service), not the plugin: nothing is fetched or drawn. An
// interstitial "loads" a frame after it is asked for when the agent has a unit id, and a shown one is
// printed. The banner answers when the agent's object becomes active with autoLoadBannerAd.
using UnityEngine;

public class AdmobAdAgent : MonoBehaviour {
    public bool autoLoadBannerAd;
    public string bannerAdUnitIdAndroid;
    public string interstitialAdUnitIdAndroid;
    internal bool interstitialLoaded;

    public static event System.Action OnReceiveAd;
    public static event System.Action<string> OnFailedToReceiveAd;
    public static event System.Action OnReceiveAdInterstitial;
    public static event System.Action<string> OnFailedToReceiveAdInterstitial;
    public static event System.Action OnPresentScreenInterstitial;
    public static event System.Action OnDismissScreenInterstitial;
#pragma warning disable CS0067 // nobody leaves the application here
    public static event System.Action OnLeaveApplicationInterstitial;
#pragma warning restore CS0067

    void OnEnable () {
        if (!autoLoadBannerAd) return;
        if (string.IsNullOrEmpty(bannerAdUnitIdAndroid)) OnFailedToReceiveAd?.Invoke("no banner ad unit id");
        else OnReceiveAd?.Invoke();
    }

    void AnswerInterstitial () {
        interstitialLoaded = !string.IsNullOrEmpty(interstitialAdUnitIdAndroid);
        if (interstitialLoaded) OnReceiveAdInterstitial?.Invoke();
        else OnFailedToReceiveAdInterstitial?.Invoke("no interstitial ad unit id");
    }

    internal void ShowInterstitial () {
        if (!interstitialLoaded) return;
        interstitialLoaded = false;
        print("Admob interstitial shown: " + interstitialAdUnitIdAndroid);
        OnPresentScreenInterstitial?.Invoke();
        OnDismissScreenInterstitial?.Invoke();
    }
}

public class AdmobAd {
    static readonly AdmobAd instance = new AdmobAd();

    public static AdmobAd Instance () {
        return instance;
    }

    // The answer comes on a later frame, never inside the call. The flag is not used here.
    public void LoadInterstitialAd (bool flag) {
        Object.FindObjectOfType<AdmobAdAgent>()?.Invoke("AnswerInterstitial", 0);
    }

    public void ShowInterstitialAd () {
        Object.FindObjectOfType<AdmobAdAgent>()?.ShowInterstitial();
    }
}
