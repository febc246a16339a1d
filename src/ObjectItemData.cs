/*
 * Serializable placement record of position, rotation and scale, with scale defaulting to 1.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public class ObjectItemData {
    public Vector2 pos;
    public float rotation;
    public float scale = 1;
}
