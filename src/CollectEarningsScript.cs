/*
 * One of the two collect buttons on the earnings panel. The single button pays the earnings once.
 * The double button (isDouble) first shows a rewarded video and pays three times only when the
 * video was watched to the end. EndEarningsScript sets isOffline when the panel shows offline
 * earnings; those are paid without reloading the scene, and GameManager is told they were
 * collected so the launcher sequence can go on.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectEarningsScript : MonoBehaviour
{
    public bool isDouble;
    public bool isOffline;

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(Collect);
    }

    public void Collect()
    {
        if (!GameVars.canCollectEarnings)
        {
            return;
        }

        if (isDouble)
        {
            MusicManager.instance.Pause();
            AdvertManager.instance.ShowRewardedVideo(AfterAdvert);
        }
        else
        {
            GiveEarnings(false);
        }
    }

    void AfterAdvert(Yodo1AdvertState state)
    {
        MusicManager.instance.Play();
        if (state != Yodo1AdvertState.SUCCESSFUL)
        {
            return;
        }
        AnalyticsManager.instance.LogAdvertComplete("Triple earnings");
        GameVars.doubledEarningsLastGo = true;
        GiveEarnings(true);
    }

    void GiveEarnings(bool _isDouble)
    {
        // Set first, so a second tap before the panel hides pays nothing.
        GameVars.canCollectEarnings = false;
        AudioManager.instance.Play("cash");

        GameManager.instance.CollectEarnings(_isDouble, isOffline);

        if (isOffline)
        {
            GameManager.instance.CollectedOfflineEarnings();
        }
    }
}
