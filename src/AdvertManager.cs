/*
 * A persistent singleton that shows interstitial and rewarded video ads through Yodo1SdkManager
 * and starts the removeAds purchase. Shared GameVars flags decide whether an interstitial request
 * shows anything. A rewarded video sets videoAdJustShowed, and the next interstitial request then
 * clears the flags and shows nothing. Calls without a callback route the SDK result through
 * Yodo1SDKAdCallBack to EndOfAdvert, which resets flags, hides the canvas and stops the logo
 * coroutine. Calls given a callback pass it straight to the SDK instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AdvertManager : MonoBehaviour {

    public static AdvertManager instance;

    public Button adClicker;

    private Action<Yodo1AdvertState> afterAdMethod;

    public static string appKey;
    public static string INTERSTITIAL_INSTANCE_ID = "0";

    public Text continueText;
    public Text messageText;

    public GameObject removeAdsButton;

    public Transform razorTransform;

    public SVGImage logoText;
    public List<Sprite> logoFrames;

    public Text removeText;
    public SVGImage removeImage;

    public GameObject safeArea;

    Canvas canvas;
    bool showVideoOnLoad;

    bool inEditor;
    bool isStandalone;

    bool canClickToExit;

    Coroutine logoWobble;
    int spriteNum;

    bool hasShowBanner;
    private void Awake () {
        Debug.LogWarning ("MoMo AdvertManager Awake");
        // Only one manager survives scene loads: a later copy destroys its own GameObject, while
        // the first copy registers itself as the instance.
        if (instance != null) {
            Destroy (gameObject);
        } else {
            instance = this;
            DontDestroyOnLoad (this);
        }
    }
    void Start () {
        if (instance == this) {
            Debug.LogWarning ("MoMo AdvertManager Start 0001");
            instance = this;
            DontDestroyOnLoad (gameObject);

            canvas = GetComponent<Canvas> ();

            // Android and iOS each get an app key. Desktop players set both inEditor and
            // isStandalone, and every other platform sets only inEditor.
            if (Application.platform == RuntimePlatform.Android) {
                appKey = "YOUR_ANDROID_APP_KEY";
            } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
                appKey = "YOUR_IOS_APP_KEY";
            } else if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.WindowsPlayer) {
                inEditor = true;
                isStandalone = true;
            } else {
                inEditor = true;
            }
        } else {
            Debug.LogWarning ("MoMo AdvertManager Start 0002");

            // When the Gameplay scene is active and the instance's object has no BannerAdSafeArea,
            // one is added to the instance's safeArea object.
            if (SceneManager.GetActiveScene ().name == "Gameplay" && instance.GetComponent<BannerAdSafeArea> () == null) {
                instance.safeArea.AddComponent<BannerAdSafeArea> ();
            }

            DontDestroyOnLoad (gameObject);
        }
    }

    public void RemoveAds () {
        MyIAPManager.instance.Purchase ("removeAds");
    }

    public void ShowBanner () {
        // Right after a rewarded video, this only clears the flags. While an interstitial is
        // flagged as showing, it returns. Otherwise it requests an interstitial and sets
        // hasShowBanner so that HideBanner has something to undo.
        if (GameVars.videoAdJustShowed) {
            GameVars.videoAdJustShowed = false;
            GameVars.interstialShowing = false;
        } else if (GameVars.interstialShowing) {
            GameVars.videoAdShowing = false;
            return;
        } else {

            Debug.LogWarning ("MoMo AdvertManager 10086 ShowBanner++++++++");

            Yodo1SdkManager.Instance.ShowAdInterstitial (Yodo1SDKAdCallBack);

            hasShowBanner = true;

            GameVars.videoAdShowing = false;
        }
    }

    public void HideBanner () {
        // Does nothing unless ShowBanner has shown something since the last hide, so repeated
        // calls reach GameSettings only once.
        if (!hasShowBanner) { return; }

        Debug.LogWarning ("MoMo AdvertManager 10086 HideBanner++++++++");
        GameSettings.instance.ShowBanner (false);

        hasShowBanner = false;
    }

    public void ShowAdvert () {
        // Uses the same skip-once rule as ShowBanner, but returns while a video is flagged as
        // showing and leaves hasShowBanner untouched.
        if (GameVars.videoAdJustShowed) {
            GameVars.videoAdJustShowed = false;
            GameVars.interstialShowing = false;
        } else if (GameVars.videoAdShowing) {
            GameVars.interstialShowing = false;
            return;
        } else {

            Debug.LogWarning ("MoMo AdvertManager 10086 ShowAdvert++++++++");

            Yodo1SdkManager.Instance.ShowAdInterstitial (Yodo1SDKAdCallBack);

            GameVars.interstialShowing = true;
        }
    }

    public void ShowAdvert (System.Action<Yodo1AdvertState> _afterAdMethod) {
        // Skips one request right after a rewarded video. Otherwise it hands the caller's callback
        // to the SDK in place of Yodo1SDKAdCallBack, so EndOfAdvert is not the handler for this
        // request.
        if (GameVars.videoAdJustShowed) {
            GameVars.videoAdJustShowed = false;
            GameVars.interstialShowing = false;
        } else {

            Yodo1SdkManager.Instance.ShowAdInterstitial (_afterAdMethod);

            GameVars.interstialShowing = false;
        }
    }

    public void ShowRewardedVideo () {
        Debug.LogWarning ("momo ShowRewardedVideo");

        Yodo1SdkManager.Instance.ShowAdVideo (Yodo1SDKAdCallBack);

        // The flag is set after the video is requested, so the next interstitial request clears it
        // and shows nothing.
        GameVars.videoAdJustShowed = true;
        GameVars.interstialShowing = false;
    }

    public void ShowRewardedVideo (Action<Yodo1AdvertState> _afterAdMethod) {
        Debug.LogWarning ("momo ShowRewardedVideo 10086");

        // The caller's callback goes straight to the SDK, so the result does not pass through
        // EndOfAdvert here.
        Yodo1SdkManager.Instance.ShowAdVideo (_afterAdMethod);

        GameVars.videoAdJustShowed = true;

        GameVars.interstialShowing = false;
    }

    /// <summary>
    /// Every SDK result for requests made without a caller callback ends up in EndOfAdvert.
    /// </summary>
    private void Yodo1SDKAdCallBack (Yodo1AdvertState state) {
        this.EndOfAdvert(state);
    }

    public void EndOfAdvert (Yodo1AdvertState state) {
        Debug.LogWarning ("momo ShowRewardedVideo EndOfAdvert: " + state);
        // the adverts have finished (so lets fire an event)

        GameVars.interstialShowing = false;

        // Both the canvas and the coroutine are checked for null before use, since either may
        // never have been set.
        if (canvas != null) {
            canvas.enabled = false;
        }

        if (logoWobble != null) {
            StopCoroutine (logoWobble);
        }

        // The stored callback is passed SUCCESSFUL rather than the received state, and it is
        // cleared afterwards so it runs at most once.
        if (afterAdMethod != null) {
            afterAdMethod(Yodo1AdvertState.SUCCESSFUL);
            afterAdMethod = null;
        }

        GameVars.videoAdShowing = false;
    }

}
