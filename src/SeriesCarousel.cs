/*
 * Shows the series names as a horizontal swipe strip and keeps GameVars.currentSeries in step with
 * it. Dragging moves the target offset xPos.Actual with the finger. Releasing snaps it to the
 * nearest title, updates currentSeries and fires "ChangeSeries" when the choice changes.
 * FixedUpdate moves the drawn position via Ease and rescales titles so the centred one is largest.
 * The "UpdateSeriesCarousel" event jumps the strip to a currentSeries set elsewhere.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SeriesCarousel : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler 
{
    public GameObject seriesText;
    public Transform contentContainer;
    public RectTransform contentContainerRect;
    private List<RectTransform> textTransforms;

    private Ease xPos;
    private float startX;
    private float moveAmount;
    private float startPos;
    /// <summary>
    /// Horizontal distance between titles. Title i sits at i * spacing, so an offset of -i *
    /// spacing centres it.
    /// </summary>
    private float spacing = 275;

    /// <summary>
    /// -1 never matches a series index, so the first snap always fires ChangeSeries.
    /// </summary>
    private int currentDisplayed = -1;

    private void Start()
    {
        textTransforms = new List<RectTransform>();
        contentContainerRect = contentContainer.GetComponent<RectTransform>();

        xPos = new Ease(0);

        for (int i = 0; i < Series.data.Count; i++)        
        {
            GameObject go = Instantiate(seriesText);
            Transform t = go.transform;
            go.GetComponent<Text>().text = Series.data[i].name;
            t.SetParent(contentContainer, false);

            RectTransform r = go.GetComponent<RectTransform>();
            r.anchoredPosition = new Vector2(i * spacing, 0);
            textTransforms.Add(r);
        }

        xPos.Actual = GameVars.currentSeries * - spacing;

        // The first snap waits until the end of the frame.
        StartCoroutine(RenderAfterFrame());
        SizeTitles();

        EventManager.StartListening("UpdateSeriesCarousel", UpdateSeriesCarousel);
    }

    IEnumerator RenderAfterFrame()
    {
        yield return new WaitForEndOfFrame();
        RoundToNearest();
    }

    void UpdateSeriesCarousel()
    {
        xPos.Actual = GameVars.currentSeries * - spacing;
        RoundToNearest();
    }

    void RoundToNearest()
    {
        // Example: -400 / 275 ≈ -1.45 rounds to -1, giving an offset of -275 and series 1. The
        // clamp keeps the offset between the last title, -(Count - 1) * 275, and the first, 0.
        xPos.Actual = Mathf.Clamp(Mathf.Round(xPos.Actual / spacing) * spacing, spacing * -(Series.data.Count - 1), 0);
        GameVars.currentSeries = Mathf.RoundToInt(-(xPos.Actual / spacing));

        if (currentDisplayed != GameVars.currentSeries)
        {
            currentDisplayed = GameVars.currentSeries;
            EventManager.TriggerEvent("ChangeSeries");
        }
    }

    public void OnPointerDown(PointerEventData data)
    {
        // Drag offsets are measured from this press point and this starting offset.
        startX = data.position.x;
        startPos = xPos.Actual;
    }

    public void OnPointerUp(PointerEventData data)
    {
        RoundToNearest();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {

    }

    public void OnDrag(PointerEventData eventData)
    {
        // Finger movement is scaled by 1.25, so the strip moves faster than the finger.
        moveAmount = (eventData.position.x - startX) * 1.25f;
        xPos.Actual = startPos + moveAmount;
    }

    public void OnEndDrag(PointerEventData eventData)
    {

    }

    private void SizeTitles()
    {
        for (int i = 0; i < textTransforms.Count; i++)        
        {
            float _startX = spacing * i;
            // Scale falls off with distance from the centred offset; a title one spacing away
            // would reach 0 but is clamped to 0.6. Example: with Eased at -275, title 1 gets scale
            // 1 and title 0 gets 0.6.
            float _thisScale = Mathf.Clamp(1f - (Mathf.Abs(_startX - -xPos.Eased) / spacing), 0.6f, 1);
            textTransforms[i].localScale = Vector2.one  * _thisScale;
        }
    }

    private void FixedUpdate()
    {
        xPos.GetEased(0.4f);
        contentContainerRect.anchoredPosition = new Vector2(xPos.Eased, 0);

        // Titles are rescaled only while the eased position still differs from the target.
        if (xPos.Actual != xPos.Eased)
        {
            SizeTitles();
        }
    }

    private void OnDestroy()
    {
        EventManager.StopListening("UpdateSeriesCarousel", UpdateSeriesCarousel);
    }
}
