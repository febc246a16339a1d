/*
 * Runs an on-screen button that fires whatever event names are set in the Inspector on press and
 * release, and swaps its icon whenever the game state changes. It subscribes to "GameStateChanged"
 * in Start and unsubscribes in OnDestroy.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonAction : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public Sprite swingSprite;
    public Sprite fastFowardSprite;
    public Sprite destroySprite;
    public SVGImage buttonImage;

    // Start is called before the first frame update
    void Start()
    {
        EventManager.StartListening("GameStateChanged", GameStateChanged);
    }

    /// <summary>
    /// In-flight shows the fast-forward icon and the end screen shows the destroy icon. Any other
    /// state shows the swing icon and also resets game time to 1, which undoes a fast-forward left
    /// running from flight.
    /// </summary>
    public void GameStateChanged()
    {
        switch (GameManager.instance.gameState)
        {
            case GameState.InFlight:
                buttonImage.sprite = fastFowardSprite;
                break;
            case GameState.EndScreen:
                buttonImage.sprite = destroySprite;
                break;
            default:
                GameManager.instance.SetGameTime(1f);
                buttonImage.sprite = swingSprite;
                break;
        }
    }

    /// <summary>
    /// Sent through EventManager on pointer down; the up event is sent separately, so a listener
    /// can treat press and release as a hold.
    /// </summary>
    public string myDownEventName;

    public string myUpEventName;

    public void OnPointerDown(PointerEventData data)
    {
        EventManager.TriggerEvent(myDownEventName);
    }
    public void OnPointerUp(PointerEventData data)
    {
        EventManager.TriggerEvent(myUpEventName);
    }
    private void OnDestroy()
    {
        EventManager.StopListening("GameStateChanged", GameStateChanged);
    }
}
