/*
 * Registers four ad-event callbacks on start, then every frame draws a centred column of IMGUI
 * buttons that call the ad SDK to show, hide or query ads. The callbacks only log, and they change
 * no state. The only shared state is a flag that makes the banner alignment be set once, before
 * the first banner is shown. Escape or the last button loads the demo menu scene.
 */
using UnityEngine;

public class Yodo1Ads : MonoBehaviour
{
  	/// <summary>
  	/// Becomes true on the first banner button press, so the alignment call runs only once for each
  	/// instance of this screen.
  	/// </summary>
  	private bool isRunTimes = false;

  	// Use this for initialization
	void Start ()
	{
		// Registered in Start, so the callbacks are in place before any button drawn in OnGUI can
		// trigger an ad.
		Yodo1U3dAdvert.SetInterstitialAdDelegate (InterstitialAdDelegate);
		Yodo1U3dAdvert.SetRewardVideoDelegate(RewardVideoDelegate);
		Yodo1U3dAdvert.SetBannerdDelegate (BannerdDelegate);
		Yodo1U3dAdvert.SetNativeAdDelegate (NativeAdDelegate);
    	}

    	// Update is called once per frame
    	void Update ()
    	{
		// GetKeyUp is true only in the frame the key is released, so a held key loads the scene
		// one time.
		if (Input.GetKeyUp(KeyCode.Escape)) {  
			UnityEngine.SceneManagement.SceneManager.LoadScene("Yodo1Demo");
			
		}
    	}

    	void InterstitialAdDelegate(Yodo1U3dConstants.AdEvent adEvent)
    	{
		Debug.Log ("[yodo1-games-sdk] InterstitialAdDelegate--adEvent:-----" + adEvent);
		// Events without a case are still logged by the line above, then skipped by the switch.
		switch (adEvent) {
		case Yodo1U3dConstants.AdEvent.AdEventClose:
            		Debug.Log("[yodo1-games-sdk] Close Interstital Ads.");
			break;
		case Yodo1U3dConstants.AdEvent.AdEventClick:
            		Debug.Log("[yodo1-games-sdk] Click Interstital Ads.");
           		break;
		}
    	}

	void NativeAdDelegate(Yodo1U3dConstants.AdEvent adEvent)
    	{
		Debug.Log ("[yodo1-games-sdk] NativeAdDelegate--adEvent:-----" + adEvent);
		switch (adEvent) {
		case Yodo1U3dConstants.AdEvent.AdEventClose:
            		Debug.Log("[yodo1-games-sdk] Close Interstital Ads.");
			break;
		// The Finish and Loaded cases add nothing beyond the generic log line.
		case Yodo1U3dConstants.AdEvent.AdEventFinish:
            		break;
		case Yodo1U3dConstants.AdEvent.AdEventClick:
            		Debug.Log("[yodo1-games-sdk] Click Interstital Ads.");
           		break;
		case Yodo1U3dConstants.AdEvent.AdEventShowSuccess:
            		Debug.Log("[yodo1-games-sdk] AdEventShowSuccess Ads.");
           		break;
		case Yodo1U3dConstants.AdEvent.AdEventLoaded:
            		break;
		}
    	}

    	void RewardVideoDelegate(Yodo1U3dConstants.AdEvent adEvent)
    	{
		Debug.Log ("[yodo1-games-sdk] RewardVideoDelegate--adEvent:-----" + adEvent);
		switch (adEvent) {
		case Yodo1U3dConstants.AdEvent.AdEventClose:
            		Debug.Log("[yodo1-games-sdk] 视频广告播关闭");
			break;
        	case Yodo1U3dConstants.AdEvent.AdEventFinish:
            		Debug.Log("[yodo1-games-sdk] 视频广告播放完，给奖励！");
			break;
        	case Yodo1U3dConstants.AdEvent.AdEventClick:
            		Debug.Log("[yodo1-games-sdk] 点击视频广告");
           		break;
		case Yodo1U3dConstants.AdEvent.AdEventShowSuccess:
            		Debug.Log("[yodo1-games-sdk] 展示视频广告！");
            		break;
          	}
    	}

    	void BannerdDelegate(Yodo1U3dConstants.AdEvent adEvent)
    	{
		Debug.Log ("[yodo1-games-sdk] BannerdDelegate--adEvent:-----" + adEvent);
		switch (adEvent) {
		case Yodo1U3dConstants.AdEvent.AdEventClose:
            		Debug.Log("[yodo1-games-sdk] Close Banner Ads.");
			break;
        	case Yodo1U3dConstants.AdEvent.AdEventClick:
            		Debug.Log("[yodo1-games-sdk] Click Banner Ads.");
           		break;
		}
    	}
		
    	void OnGUI()
    	{
		// The button width is 60% of the screen and it is centred: on a 1000-pixel screen, width
		// is 600 and x is 500 - 300 = 200.
		float width = Screen.width * 0.6f;
		float height = 100;
		float x = Screen.width * 0.5f - width / 2f;
		float spanding = 15;
		GUI.skin.button.fontSize = 35;
		// The spacing is raised on this device, and it is used both as the top margin and as the
		// gap between every row.
		if (Yodo1Demo.isiPhoneX()) {
			spanding = 110;
		}

		if(GUI.Button(new Rect(x, spanding, width, height), "播放插屏广告")){
            		Yodo1U3dAdvert.ShowInterstitialAd();
		}

		// Row n starts at spanding*n + height*(n-1): with spanding 15 and height 100, this second
		// button starts at 130.
		if(GUI.Button(new Rect(x, spanding * 2 + height, width, height), "播放视频广告")){
            		Yodo1U3dAdvert.ShowRewardVideo();
		}

		if(GUI.Button(new Rect(x, spanding * 3 + height * 2, width, height), "播放原生广告")){
			Yodo1U3dAdvert.ShowNativeAd(0,100,500,150);
		}

		if(GUI.Button(new Rect(x, spanding * 4 + height * 3, width, height),"播放Banner")){
			if (!isRunTimes) {
				// The two alignment flags are combined with bitwise OR, so the banner is both at
				// the bottom and centred horizontally.
				Yodo1U3dAdvert.SetBannerAlign(Yodo1U3dConstants.BannerAdAlign.BannerBottom | Yodo1U3dConstants.BannerAdAlign.BannerHorizontalCenter);
				isRunTimes = true;
			}
            Yodo1U3dAdvert.ShowBanner();
		}

		if(GUI.Button(new Rect(x, spanding * 5 + height * 4, width, height),"隐藏Banner")){
            		Yodo1U3dAdvert.HideBanner();
		}

		if(GUI.Button(new Rect(x, spanding * 6 + height * 5, width, height),"是否有视频广告")){
            		bool ready = Yodo1U3dAdvert.VideoIsReady();
           		Debug.Log("[yodo1-games-sdk] ready=="+ready);
		}

		if(GUI.Button(new Rect(x, spanding * 7 + height * 6, width, height),"关闭原生广告")){
			Yodo1U3dAdvert.RemoveNativeAd();
		}

		if(GUI.Button(new Rect(x, spanding * 8 + height * 7, width, height),"是否有原生广告")){
			bool ready = Yodo1U3dAdvert.NativeIsReady();
           		Debug.Log("[yodo1-games-sdk] ready=="+ready);
		}

		if(GUI.Button(new Rect(x, spanding * 9 + height * 8, width, height), "返回")){
			UnityEngine.SceneManagement.SceneManager.LoadScene("Yodo1Demo");
		}
    	}
}
