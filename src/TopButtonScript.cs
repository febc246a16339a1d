/*
 * A top-bar button that sinks to y -5 on press and returns to 0 on release, each with a random one
 * of two switch sounds. Its action runs only on release. It opens the upgrades screen and pauses
 * music, opens settings, buys removeAds, or starts the mini-game. Shop and Close do nothing. After
 * SetEnabled(false), both press and release are ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TopButtonScript : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public TopButton myButton;
    public bool customiseScreen;
    private RectTransform myRect;
    private bool isEnabled = true;

    void Start()
    {
        myRect = GetComponent<RectTransform>();
    }

    public void SetEnabled(bool _cond)
    {
        isEnabled = _cond;
    }

    public void OnPointerDown(PointerEventData data)
    {
        if (!isEnabled)
            return;

        AudioManager.instance.Play("switchDown0" + UnityEngine.Random.Range(1, 3));
        myRect.anchoredPosition = new Vector2(myRect.anchoredPosition.x, -5);
    }

    public void OnPointerUp(PointerEventData data)
    {
        if (!isEnabled)
            return;

        AudioManager.instance.Play("switchUp0" + UnityEngine.Random.Range(1, 3));
        myRect.anchoredPosition = new Vector2(myRect.anchoredPosition.x, 0);
        switch (myButton)
        {
            case TopButton.Customise:
                UIManager.instance.OpenGrindablesScreen();
                MusicManager.instance.Pause();
                break;
            case TopButton.Settings:
                UIManager.instance.OpenSettingsScreen();
                break;
            case TopButton.NoAds:
                MyIAPManager.instance.Purchase("removeAds");
                break;
            case TopButton.MiniGame:
                GameManager.instance.MiniGameButton();
                break;
            case TopButton.Shop:
                break;
            case TopButton.Close:
                break;
        }
    }
}
