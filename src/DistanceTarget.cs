/*
 * One bar marker: its rect, 0–1 bar position, and flash flags.
 */
using UnityEngine;

public class DistanceTarget
{
    public RectTransform rect;
    public float percent;
    public bool isAnimating;
    public bool removeOnGet = true;
}
