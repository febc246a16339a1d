/*
 * Switches a physics object between live and frozen. Freezing zeros gravity, makes the body
 * kinematic, stops its velocity and disables whichever colliders are set. Reactivating restores
 * the saved body type rbT, sets gravity to 1 and re-enables the colliders. Nothing happens if rb
 * is unset.
 */
using UnityEngine;

public class LevelObject
{
    public Rigidbody2D rb;
    public RigidbodyType2D rbT;
    public CircleCollider2D cc;
    public PolygonCollider2D pc;
    public BoxCollider2D bc;

    public void SetObjectActive(bool _cond)
    {
        if (rb == null) { return; }

        if(_cond)
        {
            rb.gravityScale = 1;
            rb.bodyType = rbT;
            if (cc != null) { cc.enabled = true; }
            if (pc != null) { pc.enabled = true; }
            if (bc != null) { bc.enabled = true; }
        }
        else
        {
            rb.gravityScale = 0;
            rb.bodyType = RigidbodyType2D.Kinematic;
            rb.velocity = Vector2.zero;
            if (cc != null) { cc.enabled = false; }
            if (pc != null) { pc.enabled = false; }
            if (bc != null) { bc.enabled = false; }
        }
    }
}
