/*
 * Raises the bottom edge of this RectTransform by bannerHeight while a banner ad is on, and
 * returns it to zero when the off event fires.
 */
using UnityEngine;
using UnityEngine.UI;

public class BannerAdSafeArea : MonoBehaviour
{
    private RectTransform _rectTransform;
    private float bannerHeight = 100;

    void Start()
    {
        _rectTransform = GetComponent<RectTransform>();
        EventManager.StartListening("BannerAddOn", BannerAddOn);
        EventManager.StartListening("BannerAddOff", BannerAddOff);

        if (GameSettings.instance.showAdvert)
        {
            BannerAddOn();
        }
    }

    void BannerAddOn()
    {
        _rectTransform.SetBottom(bannerHeight);
    }

    void BannerAddOff()
    {
        _rectTransform.SetBottom(0);
    }

    /// <summary>
    /// Unsubscribes so the event manager holds no handlers for a destroyed object.
    /// </summary>
    private void OnDestroy()
    {
        EventManager.StopListening("BannerAddOn", BannerAddOn);
        EventManager.StopListening("BannerAddOff", BannerAddOff);
    }
}
