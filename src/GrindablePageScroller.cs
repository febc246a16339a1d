/*
 * A swipe pager that moves a container across four pages spaced gap apart, at offsets 0, -gap,
 * -2·gap and -3·gap. A press stores the finger x and the current target, and each drag sets the
 * target to that start plus twice the finger's movement. Update eases myX toward the target and
 * moves the container to the eased value. On release, the target snaps to the nearest page,
 * wrapping past either end, and GrindableScreen opens the matching tab. Init must run first,
 * because fullWidth stays 0 until it does and wrapping would then not move anything.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GrindablePageScroller : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public RectTransform container;
    public float gap;
    public Ease myX;
    float startTouchX;
    float difference;
    float posAtStartTouch;
    float fullWidth;

    private void Start()
    {
        myX = new Ease(0);
    }

    public void Init()
    {
        // Four pages of width gap make up one full cycle.
        fullWidth = gap * 4;
    }

    void RoundToNearest()
    {
        // Example: with gap = 500 and Actual = -1300, -2.6 rounds to page -3.
        int round = (int)Mathf.Round(myX.Actual / gap);

        // Dragging past the first page wraps around. With gap 500 and Actual 400, round is 1; both
        // values shift by -2000 to -1600, which snaps to the last page. Shifting Eased as well
        // avoids a visible slide across the container.
        if (round > 0)
        {
            myX.Actual -= fullWidth;
            myX.Eased -= fullWidth;
            container.anchoredPosition = new Vector2(myX.Eased, 0);
        }
        else if (round < -3)
        {
            myX.Actual += fullWidth;
            myX.Eased += fullWidth;
            container.anchoredPosition = new Vector2(myX.Eased, 0);
        }

        // Clamping keeps the index between -3 and 0 even when the target lands between a wrapped
        // edge and a page.
        int clamped_round = Mathf.Clamp((int)Mathf.Round(myX.Actual / gap), -3, 0);
        myX.Actual = gap * clamped_round;
        // The negative offset index becomes a tab number from 0 to 3.
        int final_round = Mathf.Abs(clamped_round);
        
        GrindableScreen.instance.OpenTabByNumber(final_round);
    }

    public void ScrollToPage(int _num)
    {
        myX.Actual = gap * -_num;
    }

    public void OnPointerDown(PointerEventData data)
    {
        startTouchX = data.position.x;
        posAtStartTouch = myX.Actual;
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
        // The finger's movement is doubled, so a 100-pixel swipe moves the target 200.
        difference = (eventData.position.x - startTouchX) * 2f;
        myX.Actual = posAtStartTouch + difference;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
    }

    private void Update()
    {
        myX.GetEased(0.4f);
        container.anchoredPosition = new Vector2(myX.Eased, 0);
    }
}
