using UnityEngine;

/*
 * One background layer object: which numbered sprite it uses, its scale and its x position.
 */
public class FloorObject
{
    public int spriteNum;
    public Vector2 scale;
    public float x;

    public FloorObject(int _spriteNum, Vector2 _scale, float _x)
    {
        spriteNum = _spriteNum;
        scale = _scale;
        x = _x;
    }
}
