/// <summary>
/// Receives ad results from the native ad service as a pair of numbers, an ad-type flag and a
/// result code, and forwards them to the game. The game registers one handler per ad type through
/// the static setters. Callback then picks the handler by flag, converts the result code with
/// getAdEvent, and invokes it. All handlers live in static fields shared by every caller, and
/// OnDestroy resets them to null.
/// </summary>
public class Yodo1U3dAdvertDelegate {
	public delegate void InterstitialAdDelegate(Yodo1U3dConstants.AdEvent adEvent);
	public delegate void BannerdDelegate(Yodo1U3dConstants.AdEvent adEvent);
	public delegate void RewardVideoDelegate(Yodo1U3dConstants.AdEvent adEvent);
	public delegate void IapInterstitialAdDelegate(Yodo1U3dConstants.AdEvent adEvent);
	public delegate void NativeAdDelegate(Yodo1U3dConstants.AdEvent adEvent);

	/// <summary>
	/// Values of the flag argument of Callback; each of 1001 to 1006 selects exactly one of the six
	/// handler fields.
	/// </summary>
	public  const int Yodo1U3dSDK_ResulType_Banner=1001;
	public  const int Yodo1U3dSDK_ResulType_Interstitial=1002;
	public  const int Yodo1U3dSDK_ResulType_Video=1003;
	public  const int Yodo1U3dSDK_ResulType_IapInterstitial=1004;
	public  const int Yodo1U3dSDK_ResulType_Native=1005;
	public  const int Yodo1U3dSDK_ResulType_Splash=1006;

	/// <summary>
	/// Each setter replaces the stored handler rather than adding to it, so only the handler
	/// registered last for a type is called.
	/// </summary>
	private static InterstitialAdDelegate _interstitialAdDelegate;
	private static BannerdDelegate _bannerdDelegate;
	private static RewardVideoDelegate _rewardVideoDelegate;
	private static SplashAdvertDelegate _splashAdvertDelegate;	
	private static IapInterstitialAdDelegate _iapInterstitialAdDelegate;
	private static NativeAdDelegate _nativeAdDelegate;

	public static void setInterstitialAdDelegate(InterstitialAdDelegate action) {
		_interstitialAdDelegate  =  action;
	}
	
	public static void setBannerdDelegate(BannerdDelegate action) {
		_bannerdDelegate  =  action;
	}
	
	public static void setRewardVideoDelegate(RewardVideoDelegate action) {
		_rewardVideoDelegate  =  action;
	}

	public static void setSplashAdvertDelegate(SplashAdvertDelegate action) {
		_splashAdvertDelegate  =  action;
	}

	public static void setIapInterstitialAdDelegate(IapInterstitialAdDelegate action) {
		_iapInterstitialAdDelegate  =  action;
	}

	public static void setNativeAdDelegate(NativeAdDelegate action) {
		_nativeAdDelegate  =  action;
	}

	public delegate void SplashAdvertDelegate(Yodo1U3dConstants.AdEvent adEvent);
	
	/// <summary>
	/// After this runs, every field is null, so Callback drops all events until handlers are set
	/// again.
	/// </summary>
	public static void OnDestroy() {
		_interstitialAdDelegate = null;
		_bannerdDelegate = null;
		_rewardVideoDelegate = null;
		_iapInterstitialAdDelegate = null;
		_nativeAdDelegate = null;
		_splashAdvertDelegate = null;
	}
	
		/// <summary>
		/// Example: Callback(1003, 1) calls the rewarded video handler with AdEventFinish. A flag
		/// outside 1001 to 1006 matches no case, and a type with no handler set is skipped, so in
		/// both cases nothing is called.
		/// </summary>
		public static void Callback(int flag, int resultCode)
		{
			switch (flag)
			{
				case Yodo1U3dSDK_ResulType_Interstitial:
					if (_interstitialAdDelegate != null)
					{
						_interstitialAdDelegate(getAdEvent(resultCode));
					}
				    break;
				
				case Yodo1U3dSDK_ResulType_Banner:
					if (_bannerdDelegate != null)
					{
						_bannerdDelegate(getAdEvent(resultCode));
					}
					break;
				
				case Yodo1U3dSDK_ResulType_Video:
					if (_rewardVideoDelegate != null)
					{
						_rewardVideoDelegate(getAdEvent(resultCode));
					}
					break;
				case Yodo1U3dSDK_ResulType_IapInterstitial:
					if (_iapInterstitialAdDelegate != null)
					{
						_iapInterstitialAdDelegate(getAdEvent(resultCode));
					}
					break;
				case Yodo1U3dSDK_ResulType_Native:
					if (_nativeAdDelegate != null)
					{
						_nativeAdDelegate(getAdEvent(resultCode));
					}
					break;
				case Yodo1U3dSDK_ResulType_Splash:
				  	if (_splashAdvertDelegate != null)
					  {
						 _splashAdvertDelegate(getAdEvent(resultCode));
					  }
				     break;
			}	
		}

	/// <summary>
	/// Returns a value for every int, so Callback never has to handle an unmapped code.
	/// </summary>
	public static Yodo1U3dConstants.AdEvent getAdEvent(int value) {
		switch (value)
		{
			case 0://广告关闭
				return Yodo1U3dConstants.AdEvent.AdEventClose;
			case 1://广告获得奖励
				return Yodo1U3dConstants.AdEvent.AdEventFinish;
			case 2://广告被点击
				return Yodo1U3dConstants.AdEvent.AdEventClick;
			case 3://广告加载成功
				return Yodo1U3dConstants.AdEvent.AdEventLoaded;
			case 4://广告成功
				return Yodo1U3dConstants.AdEvent.AdEventShowSuccess;
			case 5://广告显示失败
				return Yodo1U3dConstants.AdEvent.AdEventShowFail;
			case 6:
				return Yodo1U3dConstants.AdEvent.AdEventPurchase;
			case -1://广告加载失败
				return Yodo1U3dConstants.AdEvent.AdEventLoadFail;
			// Any code not listed, such as 7 or -5, is reported as AdEventLoadFail, the same as
			// -1.
			default:
				return Yodo1U3dConstants.AdEvent.AdEventLoadFail;
		}
	}
}
