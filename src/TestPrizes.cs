/*
 * When a prize is tapped, it passes its Rigidbody2D, cached in Start, to GrabberGame.TestPrize in
 * the claw mini-game.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TestPrizes : MonoBehaviour, IPointerDownHandler
{
    private Rigidbody2D rb;

    private void Start()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    public void OnPointerDown(PointerEventData data)
    {
        GrabberGame.instance.TestPrize(rb);
    }
}
