/*
 * Removes a settings button at start in any of these cases: it is debug-only and debug is off, it
 * is hidden for the current Android or iOS platform, or it is a remove-ads button while ads are
 * off. Destroy is deferred, so each rule returns once it matches.
 */
using UnityEngine;

public class SettingsButton : MonoBehaviour 
{
    public bool isDebug;
    public bool hideOnAndroid;
    public bool hideOniOS;
    public bool removeAdsButton;

    private void Start()
    {
        if (isDebug == true && GameTests.instance.allowDebug == false)
        {
            Destroy(gameObject);
            return;
        }

        if (hideOnAndroid == true && Application.platform == RuntimePlatform.Android)
        {
            Destroy(gameObject);
            return;
        }

        if (hideOniOS == true && Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Destroy(gameObject);
            return;
        }

        if(removeAdsButton == true && GameManager.instance.AdsAreEnabled() == false)
        {
            Destroy(gameObject);
        }
    }
}
