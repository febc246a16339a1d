// Stand-in for the Yodo1 SDK's Unity types that src lacks (an ad service, not rebuilt): ads show nothing; a shown video
// or interstitial reports to its registered handler, on the next frame as a played ad does, that it played to the end
// (AdEventFinish, then AdEventClose); web pages and "more games" are printed to stdout.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum Yodo1AdvertState { SUCCESSFUL, FAILED, CLOSED }

public class Yodo1U3dConstants
{
    public enum AdEvent { AdEventClose, AdEventFinish, AdEventClick, AdEventLoaded, AdEventShowSuccess, AdEventShowFail, AdEventPurchase, AdEventLoadFail }

    [Flags]
    public enum BannerAdAlign { BannerHorizontalCenter = 1, BannerBottom = 2 }
}

// The Set*Delegate calls take any handler of an AdEvent (a method group or lambda); each replaces the one before.
public class Yodo1U3dAdvert
{
    static Action<Yodo1U3dConstants.AdEvent> interstitialHandler, rewardVideoHandler;

    public static void SetInterstitialAdDelegate(Action<Yodo1U3dConstants.AdEvent> action) { interstitialHandler = action; }
    public static void SetRewardVideoDelegate(Action<Yodo1U3dConstants.AdEvent> action) { rewardVideoHandler = action; }
    public static void SetBannerdDelegate(Action<Yodo1U3dConstants.AdEvent> action) { }
    public static void SetNativeAdDelegate(Action<Yodo1U3dConstants.AdEvent> action) { }

    public static bool VideoIsReady() => true;
    public static bool NativeIsReady() => true;

    public static void ShowRewardVideo() { PlayedToEnd(rewardVideoHandler); }
    public static void ShowInterstitialAd() { PlayedToEnd(interstitialHandler); }
    public static void ShowBanner() { }
    public static void HideBanner() { }
    public static void SetBannerAlign(Yodo1U3dConstants.BannerAdAlign align) { }
    public static void ShowNativeAd(int x, int y, int width, int height) { }
    public static void RemoveNativeAd() { }

    static void PlayedToEnd(Action<Yodo1U3dConstants.AdEvent> handler)
    {
        Host.nextFrame.Add(() =>
        {
            handler?.Invoke(Yodo1U3dConstants.AdEvent.AdEventFinish);
            handler?.Invoke(Yodo1U3dConstants.AdEvent.AdEventClose);
        });
    }
}

public class Yodo1U3dUtils
{
    public static void openWebPage(string url, Dictionary<string, string> paramDic) { Application.OpenURL(url); }
    public static void ShowMoreGame() { Console.WriteLine("ShowMoreGame"); }
}

public class Yodo1Demo
{
    public static bool isiPhoneX() => false;
}

namespace Yodo1Unity
{
    public class Yodo1U3dSDK
    {
        public static Yodo1U3dSDK Instance = new Yodo1U3dSDK();
        public string SdkObjectName = "Yodo1U3dSDK";
        public string SdkMethodName = "OnSdkResult";
    }
}
