/*
 * Animates a character's face and reactions from a single fear value between 0 and 1. Update aims
 * both eyes at either the active character or the aiming dot and recomputes fear from distance.
 * Meanwhile a coroutine flips between those two targets and makes the eyes blink. FixedUpdate
 * turns fear into eye size, brow tilt, body shake and mouth shape. Floor and grinder contacts can
 * play sounds and spawn particles, and a grinder hit also pushes the body.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NPCScript : MonoBehaviour
{
    /// <summary>
    /// Range only bounds the Inspector slider; code can still assign other values.
    /// </summary>
    [Range(0.0F, 1.0F)]
    public float fear;

    public Transform eyesTransform;
    public Transform faceInsideTransform;

    public EyeScript leftEyeScript;
    public EyeScript rightEyeScript;
    public Transform leftEyeTransform;

    public Transform leftEyeBrowTransform;
    public Transform rightEyeBrowTransform;
    public MouthScript mouthScript;
    public Transform objectTransform;

    PolygonCollider2D poly;
    Rigidbody2D rb;

    public CharacterData myData;
    Transform _transform;
    float maxEyeScale = 0.8F;
    float fearEyeBrowAngle = 35;
    Ease eyesScale;

    bool lookingAtCharacter;


    void Start()
    {

        _transform = transform;
        rb = GetComponent<Rigidbody2D>();

        eyesScale = new Ease(1);
        leftEyeTransform = leftEyeScript.transform;

        lookingAtCharacter = LD.FlipACoin();

        StartCoroutine(ChangeLookingPoint());

    }

    IEnumerator ChangeLookingPoint()
    {

        // Runs for the object's lifetime, flipping the target every 0.4 to 1.5 seconds and
        // blinking both eyes at each switch.
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(0.4F, 1.5F));
            lookingAtCharacter = !lookingAtCharacter;
            leftEyeScript.Blink();
            rightEyeScript.Blink();
        }


    }

    public void ChangeFear(float _fear)
    {
        fear = _fear;
    }

    public void Swing()
    {
        // Tweens fear from its current value to 1 over 1.5 seconds, calling ChangeFear on every
        // step.
        LD.ValueTo(ChangeFear, iTween.Hash("time", 1.5F, "from", fear, "to", 1, "onupdate", "ChangeFear", "easetype", iTween.EaseType.easeOutQuad));
    }

    public void HitFloor()
    {
        float angle = LD.AngleOf(rb.velocity);

        // Speed is scaled by a random 0.8 to 1.2, so impacts near a speed of 5 react only
        // sometimes.
        if (rb.velocity.magnitude * Random.Range(0.8F, 1.2F) > 5)
        {
            VoiceManager.instance.Speak(VoiceType.Negative);
            AudioManager.instance.Play("ballHit0" + Random.Range(1, 5));
            GameObject particles = Instantiate(Resources.Load<GameObject>("Particles/GroundHitParticles"));
            particles.transform.position = _transform.position;
            Destroy(particles, 10);
        }

    }

    void HitGrinder()
    {
        VoiceManager.instance.Speak(VoiceType.Negative);
        AudioManager.instance.Play("saw" + Random.Range(1, 7), 0.5F);

        float angle = Random.Range(45F, 90F);
        float power = Random.Range(250, 500);
        Vector2 force = LD.GetPower(angle, power);

        rb.AddForce(force);

        GameObject particles = Instantiate(Resources.Load<GameObject>("Particles/GrinderHitParticles"));
        particles.transform.position = _transform.position;
        Destroy(particles, 10);
    }

    void FixedUpdate()
    {
        eyesScale.GetEased(0.2F);
        // The target eye scale grows with fear: fear 0.5 gives 1.4 and fear 1 gives 1.8.
        eyesScale.Actual = 1 + maxEyeScale * fear;
        eyesTransform.localScale = Vector3.one * eyesScale.Eased;

        // Brows tilt 10 degrees at rest plus up to 35 more, mirrored on the right side: fear 1
        // gives 45 and -45.
        leftEyeBrowTransform.localEulerAngles = new Vector3(0, 0, 10 + fearEyeBrowAngle * fear);
        rightEyeBrowTransform.localEulerAngles = new Vector3(0, 0, -(10 + (fearEyeBrowAngle * fear)));

        // Test Shake Body
        float scale = 0.02F * fear;

        Vector2 bodyShakeMove = LD.GetPower(Random.Range(0F, 360F), scale);

        // The offset replaces the sprite's position rather than adding to it, so the sprite
        // jitters around its rest point without drifting.
        objectTransform.localPosition = bodyShakeMove;


        //Mouth

        if (fear > 0.75F)
        {
            mouthScript.SetMouth("pain");
        }
        else if (fear > 0.5F)
        {
            mouthScript.SetMouth("shocked");
        }
        else if (fear > 0.25F)
        {
            mouthScript.SetMouth("sad");
        }
        else
        {
            mouthScript.SetMouth("closed");
        }


    }

    void Update()
    {
        if (GameVars.activeCharacterObject != null)
        {
            //  Set Focus point

            Vector3 focusPoint = GameVars.activeCharacterObject.transform.position;

            Vector3 myPosition = _transform.position;

            float myEyeAngle = 0;

            if (lookingAtCharacter)
            {
                // Subtracting the body's own z rotation turns the world angle into one relative to
                // the rotated body.
                myEyeAngle = LD.AngleOf(myPosition, focusPoint) - _transform.localEulerAngles.z;
            }
            else
            {
                myEyeAngle = LD.AngleOf(_transform.position, GameManager.instance.aimingDot.position) - _transform.localEulerAngles.z;
            }





            leftEyeScript.SetLookingDistance(1, false);
            rightEyeScript.SetLookingDistance(1, false);

            leftEyeScript.SetLookingAngle(myEyeAngle, false);
            rightEyeScript.SetLookingAngle(myEyeAngle, false);

            // Being nearer means more fear: 20 units or more gives 0.2, 10 units gives 0.7, and 4
            // units or less gives 1 or more.
            float distanceX = 0.2F + ((20 - Mathf.Clamp(Vector2.Distance(focusPoint, myPosition), 0, 20)) / 20);


            // The clamp keeps fear between 0.5 and 1 while a character is active, so the mouth is
            // then never closed.
            fear = Mathf.Clamp(distanceX, 0.5F, 1);
        }



    }



    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Grinder")
        {
            HitGrinder();
        }
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.name == "FloorPhysics")
        {
            HitFloor();
        }
        if (other.gameObject.tag == "Grinder")
        {
            HitGrinder();
        }
    }

    void OnDestroy()
    {
    }
}
