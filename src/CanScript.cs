/*
 * Runs a breakable can that explodes after enough hard hits, at once on a qualifying smash, or
 * after a short wobble when an explosion lands close by. Explode does nothing unless the can's
 * sprite is visible and the active character, if any, is within 20 units. When it does go off, it
 * adds score, spawns explosion prefabs, plays sound and haptics, and destroys the can. The
 * exploding flag is shared between the delayed-explosion coroutine and FixedUpdate, which shakes
 * the inner sprite while it is set.
 */
using System.Collections;
using UnityEngine;

public class CanScript : MonoBehaviour
{
    //variables
    public Transform _inside;
    public bool explodeTest;

    /// <summary>
    /// Counts down on hard collisions and character contact; an explosion from hits happens only
    /// when a hard collision takes it to zero or below.
    /// </summary>
    int hits = 3;

    //system
    Transform _transform;
    SpriteRenderer canSprite;

    bool exploding;

    // Start is called before the first frame update
    void Start()
    {
        _transform = transform;

        if (explodeTest)
        {
            StartCoroutine(Test());
        }
        canSprite = _inside.GetComponent<SpriteRenderer>();
    }

    IEnumerator Test()
    {
        yield return new WaitForSeconds(5);
        Explode();
    }

    IEnumerator TriggerExplosion()
    {
        exploding = true;
        // The random 0.1–0.6 s delay staggers nearby cans so chains go off one by one.
        float time = Random.Range(0.1f, 0.6f);
        LD.ValueTo(ChangeScale, iTween.Hash(
            "time", time,
            "from", 1f,
            "to", 1.15f,
            "onupdate", "ChangeScale",
            "easetype", iTween.EaseType.easeOutQuad
            ));
        yield return new WaitForSeconds(time);

        Explode();
        exploding = false;
    }

    void ChangeScale(float _scale)
    {
        _inside.localScale = Vector3.one * _scale;
    }

    void Explode()
    {
        if (_transform == null)
        {
            return;
        }

        // An off-screen can is left intact, with its hits unchanged, so it can still explode
        // later.
        if (!canSprite.isVisible)
        {
            return;
        }

        float distFromCharacter = 0; 
        if(GameVars.activeCharacterObject != null)
        {
            distFromCharacter = Vector2.Distance(GameVars.activeCharacterObject.transform.position, _transform.position);
        }
        // With no active character the distance stays 0, so the can always passes this check.
        if(distFromCharacter < 20)
        { 
            DestructionScript.instance.AddToScore(10, _transform);
            GameObject explosionObj = Instantiate(Resources.Load<GameObject>("Level Objects/Smashed/ExplosionObject"));
            explosionObj.transform.SetParent(_transform.parent);
            explosionObj.transform.localPosition = _transform.localPosition;
            GameObject explosionLine = Instantiate(Resources.Load<GameObject>("Particles/CanExplosion"));
            explosionLine.transform.SetParent(_transform.parent);
            explosionLine.transform.localPosition = _transform.localPosition;
            Destroy(explosionLine, 4f);
            // The integer range 1–3 excludes 3, so the clip is "explosion01" or "explosion02".
            string explo = "explosion0" + Random.Range(1, 3);
            Vibe.instance.Haptic();
            AudioManager.instance.RandomisePitch(explo);
            AudioManager.instance.Play(explo);
            Destroy(gameObject);
        }
    }

    private void FixedUpdate()
    {
        if (exploding)
        {
            // Jitters only the inner sprite by up to ±0.1 each physics step, leaving the body's
            // position alone.
            Vector2 newPos = new Vector2(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f));
            _inside.localPosition = newPos;
        }
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        // Only impacts faster than 10 units per second count as hard hits.
        if (other.relativeVelocity.magnitude > 10)
        {
            hits--;
            if(hits <= 0)
            {
                Explode();
            }
            
        }

        // Character contact wears the can down but never triggers Explode by itself; the next hard
        // hit can.
        if (other.gameObject.GetComponent<CharacterScript>() != null)
        {
            hits--;

        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {        
        if (other.tag == "Smasher")
        {
            // A smash explodes the can at once, whatever hits are left, if any of these perfect or
            // power conditions holds.
            bool perfectSmash = GameVars.activeShot == ShotType.Perfect || GameVars.perfectSmashing || GameVars.stillGoingUp || GameVars.spinSmashPower > 2.5f;

            if (perfectSmash)
            {
                hits--;
                Explode();
            }
        }

        if (other.tag == "Explosion")
        {
            // Adds 180 to LD.AngleOf of the two positions and passes it to LD.GetPower with a
            // random 20–35 value to set the velocity.
            float angle = 180+ LD.AngleOf(transform.position, other.transform.position);
            float power = Random.Range(20f, 35f);
            GetComponent<Rigidbody2D>().velocity = LD.GetPower(angle, power);
            // Only blasts within 5 units start the delayed explosion, and the flag stops one can
            // from starting it twice.
            if (!exploding && Vector2.Distance(_transform.position, other.transform.position) < 5)
            {
                StartCoroutine(TriggerExplosion());
            }
        }
    }
}
