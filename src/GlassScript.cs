/*
 * A glass pane that breaks on a hard hit, on contact with the character, or on entering a
 * "Smasher" or "Explosion" trigger. The one-argument Smash does the breaking: it adds a point of
 * score and plays one of five glass sounds. It then swaps itself for a smashed prefab chosen by
 * myNum, plus particles that last 4 seconds, and destroys itself. An explosion trigger marks the
 * smashed pieces as exploded.
 */
using System;
using UnityEngine;

public class GlassScript : MonoBehaviour
{
    public SpriteRenderer glassSprite;
    public int myNum = 1;
    Transform _transform;
    bool smashed;

    void Start()
    {
        _transform = transform;
    }

    void Smash()
    {
        Smash(false);
    }
    void Smash(bool isExplosion)
    {
        // Skips the pane if it is already smashed, if Start has not cached the transform yet, or
        // if no camera can currently see the sprite.
        if (smashed) return;
        if (_transform == null) return;
        if (!glassSprite.isVisible) return;

        DestructionScript.instance.AddToScore(1, _transform);

        // Random.Range over ints leaves out the upper bound, so this picks glass1 to glass5.
        AudioManager.instance.Play("glass" + UnityEngine.Random.Range(1, 6));
        smashed = true;
        //spawn smashed things
        GameObject smashedThings = Instantiate(Resources.Load<GameObject>("Level Objects/Smashed/Glass0" + myNum + "_smashed"));
        smashedThings.transform.SetParent(_transform.parent);        //Spawn at same position as platform, otherwise changes from 0 make it break
        smashedThings.transform.localPosition = _transform.localPosition;
        smashedThings.GetComponent<SmashObjects>().exploded = isExplosion;

        GameObject particleThings = Instantiate(Resources.Load<GameObject>("Particles/GlassSmash"));
        particleThings.transform.SetParent(_transform.parent);
        particleThings.transform.localPosition = _transform.localPosition;
        Destroy(particleThings, 4);
        Destroy(this.gameObject);
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        // Any collision with a relative speed above 10 smashes the pane.
        if (other.relativeVelocity.magnitude > 10f)
        {
            Smash();
        }

        //if u steamroll it, smash it
        if (other.gameObject.GetComponent<CharacterScript>() != null)
        {
            Smash();
            // Stops the character from colliding with this pane any further, so it drives straight
            // through.
            Physics2D.IgnoreCollision(other.collider, GetComponent<Collider2D>());
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Smasher")
        {
            Smash();
        }

        if(other.tag == "Explosion")
        {
            Smash(true);
        }
    }


}
