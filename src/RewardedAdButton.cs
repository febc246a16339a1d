/*
 * Keeps a rewarded-ad button's enabled state in step with ad availability. Only on iPhone and
 * Android does it apply GameVars.rewardedVideoAvailable and subscribe to the availability events.
 * Every other platform counts as the editor and leaves the button untouched, and OnDestroy
 * unsubscribes under the same check.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardedAdButton : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		myLDButton = this.GetComponent<LDButton>();
		myColor = myLDButton.myColor;
		myButton = GetComponent<Button>();
   		if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
        {
			inEditor = true;
           

        }
		if (!inEditor)
		{
			SetButtonEnabled(GameVars.rewardedVideoAvailable);
			EventManager.StartListening("RewardedVideoNotAvailable",RewardedVideoNotAvailable);
			EventManager.StartListening("RewardedVideoAvailable",RewardedVideoAvailable);
		}
	}
	private LDButton myLDButton;
	private Button myButton;
	private ButtonColor myColor;
	private bool inEditor;
	void RewardedVideoNotAvailable()
	{
		// A not-available event is checked against Yodo1 again, so the button stays enabled if a
		// video is in fact ready.
		bool adIsReadyToPlay = Yodo1SdkManager.Instance.VideoIsReady();
		SetButtonEnabled(adIsReadyToPlay);
	}
	void RewardedVideoAvailable()
	{
		SetButtonEnabled(true);
	}
	void SetButtonEnabled(bool _cond)
	{
		myButton.enabled = _cond;
		myLDButton.SetEnabled(_cond);
	}
	private void OnDestroy() 
	{
		if (!inEditor)
		{
			EventManager.StopListening("RewardedVideoNotAvailable",RewardedVideoNotAvailable);
			EventManager.StopListening("RewardedVideoAvailable",RewardedVideoAvailable);
		}
	}
}
