/*
 * A physics crate that holds the grindable named by GameManager for this run and gives it up when
 * the player character touches it. In Start it destroys itself if a grindable has already been won
 * in this run or if no ID is set. While it exists, one coroutine jolts it with random forces and
 * another blinks its eyes. FixedUpdate offsets both pupils by a value LD computes from the
 * crate-to-player angle plus 180 and eyeMoveAmount. A collision or trigger with a CharacterScript
 * object calls Smash, which records the win, spawns a smashed prefab, shows the unlock UI and
 * removes the crate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GrindableCrate : MonoBehaviour
{
    public SpriteRenderer leftEye;
    public SpriteRenderer rightEye;

    public SpriteRenderer leftPupil;
    public SpriteRenderer rightPupil;

    private BoxCollider2D bc;
    private Rigidbody2D rb;
    private Transform _transform;
    private Transform playerTransform;

    private Transform leftEyeTransform;
    private Transform rightEyeTransform;


    private string myID;

    float eyeMoveAmount = 0.18f;

    private void Start()
    {

        string _id = GameManager.instance.inGameGrindableID;
        myID = _id;

        // This is checked before the ID, so once Smash has recorded a win, any later crate in the
        // same run removes itself even if it has a valid ID.
        if (GameVars.wonGrindableInRun != "")
        {
            Destroy(gameObject);
            return;
        }

        // The literal string "null", the empty string and a null reference all count as no
        // grindable.
        if (myID == "null" || myID == "" || myID == null)
        {
            Destroy(gameObject);
            return;

        }

        bc = GetComponent<BoxCollider2D>();
        rb = GetComponent<Rigidbody2D>();
        _transform = transform;

        leftEyeTransform = leftPupil.transform;
        rightEyeTransform = rightPupil.transform;


        StartCoroutine(Shake());
        StartCoroutine(Blink());
    }

    IEnumerator Blink()
    {
        // The player transform is read only once, after 0.1 s; if there is no active character
        // then, playerTransform stays null and FixedUpdate never moves the pupils.
        yield return new WaitForSeconds(0.1f);

        if (GameVars.activeCharacterObject != null)
        {
            playerTransform = GameVars.activeCharacterObject.transform;
        }

        while (true)
        {
            leftEye.enabled = false;
            rightEye.enabled = false;
            leftPupil.enabled = false;
            rightPupil.enabled = false;
            // The eyes stay hidden for 0.05 s, then stay visible for a random 0.2 to 1.2 s.
            yield return new WaitForSeconds(0.05f);
            leftEye.enabled = true;
            rightEye.enabled = true;
            leftPupil.enabled = true;
            rightPupil.enabled = true;
            yield return new WaitForSeconds(Random.Range(0.2f, 1.2f));
        }
    }

    IEnumerator Shake()
    {
        yield return new WaitForSeconds(0.1f); 

        while (true)
        {
            // Forces are applied only while the box collider is enabled.
            if (bc.enabled)
            {
                // Random.Range with int arguments excludes its upper bound, so the first argument
                // runs from 45 to 134 and the second from 50 to 99.
                Vector2 pw = LD.GetPower(Random.Range(-45, 45) + 90, Random.Range(50, 100));
                Vector2 ofs = (Vector2)_transform.position + LD.GetPower(Random.Range(0f, 360f), 3);
                rb.AddForceAtPosition(pw, ofs);
            }

            // The next jolt comes after a random 0.2 to 0.7 s.
            yield return new WaitForSeconds(Random.Range(0.2f, 0.7f));
        }
    }

    private void FixedUpdate()
    {
        if (playerTransform != null)
        {
            Vector2 move = LD.GetPower(180 + LD.AngleOf(playerTransform.position, _transform.position), eyeMoveAmount);
            leftEyeTransform.localPosition = move;
            rightEyeTransform.localPosition = move;
        }
    }

    void Smash()
    {
        // The ID is recorded before the crate is destroyed; this is what the won check in Start
        // reads.
        GameVars.wonGrindableInRun = myID;

        // The int Random.Range(1, 6) gives 1 to 5, so the clip is one of "wood1" to "wood5".
        AudioManager.instance.Play("wood" + Random.Range(1, 6));

        GameObject SmashAnimObject = Instantiate(Resources.Load<GameObject>("Level Objects/Smashed/Wood01_smashed"));
        SmashAnimObject.transform.SetParent(_transform.parent);
        // The smashed object is placed under the same parent first, so copying localPosition puts
        // it where the crate stood.
        SmashAnimObject.transform.localPosition = _transform.localPosition;

        SmashObjects so = SmashAnimObject.GetComponent<SmashObjects>();

        UIManager.instance.ShowUnlockedInGameGrindable(_transform.position);
        Destroy(gameObject);
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        // Only objects that carry a CharacterScript set off a smash.
        if (other.gameObject.GetComponent<CharacterScript>() != null)
        {
            Smash();
            AudioManager.instance.Play("wood" + Random.Range(1, 6));
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.GetComponent<CharacterScript>() != null)
        {
            Smash();
            AudioManager.instance.Play("wood" + Random.Range(1, 6));
        }
    }
}
