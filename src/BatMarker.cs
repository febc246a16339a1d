/*
 * Places a canvas marker at a given x with the icon for the selected bat, and destroys the
 * marker's object when the BatReached event fires.
 */
using UnityEngine;

public class BatMarker : MonoBehaviour
{

    public RectTransform canvasRect;
    public SVGImage batImage;

    Vector3 worldPos;
    // Use this for initialization
    public void Init(int _batPos)
    {
        // batNumber is zero-based, so 0 gives "batIcon01Sprite".
        string spriteName = "batIcon" + (SaveData.instance.myData.batNumber + 1).ToString("00") + "Sprite";
        batImage.sprite = SpriteManager.instance.GetSprite(spriteName);
        EventManager.StartListening("BatReached", BatReached);

        worldPos = new Vector3(_batPos, 0, 0);
        canvasRect.anchoredPosition = new Vector3(worldPos.x, 0, 0);
    }

    void BatReached()
    {
        Destroy(canvasRect.gameObject);
    }

    private void OnDestroy()
    {
        EventManager.StopListening("BatReached", BatReached);
    }

}
