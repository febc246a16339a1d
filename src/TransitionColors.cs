/*
 * Pairs a starting and an ending colour for a colour transition.
 */
using UnityEngine;

public class TransitionColors
{
    public Color oldColor;
    public Color newColor;
}
