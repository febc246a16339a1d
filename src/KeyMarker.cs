/*
 * Places a marker at the given x position within its canvas and destroys the marker's
 * RectTransform object when "KeyReached" fires.
 */
using UnityEngine;

public class KeyMarker : MonoBehaviour
{
    public RectTransform canvasRect;
    Vector3 worldPos;

    public void Init(int _keyPos)
    {    
        EventManager.StartListening("KeyReached", KeyReached);

        worldPos = new Vector3(_keyPos, 0, 0);
        canvasRect.anchoredPosition = worldPos;
    }

    private void KeyReached()
    {
        Destroy(canvasRect.gameObject);
    }

    private void OnDestroy()
    {
        EventManager.StopListening("KeyReached", KeyReached);
    }
}
