/*
 * The game's glue to the Yodo1 ad and sign-in service, made on first use. It carries the build's
 * channel flag, signs in (which continues into the game through Login.GameContinue), and shows
 * interstitials and rewarded videos. Each show hands its callback one result once the ad is over:
 * SUCCESSFUL when a video played to the end (an interstitial counts once it closes), CLOSED when a
 * video was closed early, FAILED when no ad could be shown.
 */
using System;
using UnityEngine;

public class Yodo1SdkManager
{
    public static string CHANNEL = Yodo1Channel.CHANNEL_NORMAL;
    public static bool IS_OPPO_CAOXIUXIAN = CHANNEL == Yodo1Channel.CHANNEL_OPPO_CAOXIUXIAN;

    static Yodo1SdkManager instance;

    public static Yodo1SdkManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new Yodo1SdkManager();
            }
            return instance;
        }
    }

    public string termsLink = "https://example.com/terms";
    public string policyLink = "https://example.com/privacy";

    Action<Yodo1AdvertState> videoCallback;
    Action<Yodo1AdvertState> interstitialCallback;
    bool videoFinished;

    Yodo1SdkManager()
    {
        Yodo1U3dAdvert.SetRewardVideoDelegate(RewardVideoEvent);
        Yodo1U3dAdvert.SetInterstitialAdDelegate(InterstitialEvent);
    }

    public void Login()
    {
        // Sign-in succeeds straight away.
        Debug.Log("Yodo1 login");
        global::Login.GameContinue();
    }

    public string GetTermsLink()
    {
        return termsLink;
    }

    public string GetPolicyLink()
    {
        return policyLink;
    }

    public bool VideoIsReady()
    {
        return Yodo1U3dAdvert.VideoIsReady();
    }

    public void ShowAdVideo(Action<Yodo1AdvertState> callback)
    {
        if (!VideoIsReady())
        {
            callback?.Invoke(Yodo1AdvertState.FAILED);
            return;
        }
        videoCallback = callback;
        videoFinished = false;
        Yodo1U3dAdvert.ShowRewardVideo();
    }

    public void ShowAdInterstitial(Action<Yodo1AdvertState> callback)
    {
        interstitialCallback = callback;
        Yodo1U3dAdvert.ShowInterstitialAd();
    }

    void RewardVideoEvent(Yodo1U3dConstants.AdEvent adEvent)
    {
        if (adEvent == Yodo1U3dConstants.AdEvent.AdEventFinish)
        {
            videoFinished = true;
        }
        else if (adEvent == Yodo1U3dConstants.AdEvent.AdEventClose)
        {
            Report(ref videoCallback, videoFinished ? Yodo1AdvertState.SUCCESSFUL : Yodo1AdvertState.CLOSED);
        }
        else if (adEvent == Yodo1U3dConstants.AdEvent.AdEventShowFail || adEvent == Yodo1U3dConstants.AdEvent.AdEventLoadFail)
        {
            Report(ref videoCallback, Yodo1AdvertState.FAILED);
        }
    }

    void InterstitialEvent(Yodo1U3dConstants.AdEvent adEvent)
    {
        if (adEvent == Yodo1U3dConstants.AdEvent.AdEventClose)
        {
            Report(ref interstitialCallback, Yodo1AdvertState.SUCCESSFUL);
        }
        else if (adEvent == Yodo1U3dConstants.AdEvent.AdEventShowFail || adEvent == Yodo1U3dConstants.AdEvent.AdEventLoadFail)
        {
            Report(ref interstitialCallback, Yodo1AdvertState.FAILED);
        }
    }

    // The callback is cleared before it runs, so each show reports once even if it shows again.
    static void Report(ref Action<Yodo1AdvertState> callback, Yodo1AdvertState state)
    {
        Action<Yodo1AdvertState> toCall = callback;
        callback = null;
        toCall?.Invoke(state);
    }
}
