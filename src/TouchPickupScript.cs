/*
 * Places a coin pickup beside the active character. Each FixedUpdate then moves it along x at a
 * speed sampled from the character's early movement, while it bobs a little above the character's
 * height. It removes itself after about five seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TouchPickupScript : MonoBehaviour
{
    Transform _transform;
    Transform character;
	int myAmount;

    Vector2 characterPos;

    Vector2 spawnPos;
    Vector2 myPos;

    int speedCount = 0;

    float mySpeed;

    float yOffset = 0;

    void Start()
    {
        _transform = transform;

        // Destroy is deferred, so the return keeps the rest of Start from reading a missing
        // character.
        if (GameVars.activeCharacterObject == null)
        {
            Destroy(gameObject);
            return;
        }

        character = GameVars.activeCharacterObject.transform;
        characterPos = character.localPosition;

        // Integer Range gives an offset of 30–49 units; when the character is below y 10, the
        // offset narrows to ±15.
        float xOffset = Random.Range(30, 50);

        if(characterPos.y < 10)
        {
            xOffset = Random.Range(-15f, 15f);
        }

        spawnPos = characterPos + new Vector2(xOffset, Random.Range(-20, 20));
        spawnPos.y = Mathf.Clamp(spawnPos.y, 20, 9999);

        transform.localPosition = spawnPos;
        myPos = spawnPos;

        LD.ScalePop(gameObject);
        StartCoroutine(Despawn());

        myAmount = Random.Range(3, 8);
        GetComponent<CurrencyObject>().myAmount = myAmount;

        yOffset = Random.Range(0, 100f);

        SetPos();
    }

    IEnumerator Despawn()
    {
        yield return new WaitForSeconds(5);
        LD.ScalePop(gameObject);
        yield return new WaitForSeconds(0.1f);
        Destroy(gameObject);
    }

    void SetPos()
    {
        if(character != null)
        {
            Vector2 charPos = character.localPosition;

            Vector2 changeInPos = charPos - characterPos;

            speedCount++;

            // Speed is sampled only during the first four calls and then held. The call from Start
            // sees a change of 0 and so gets the 0.2 minimum; a later step of 10 gives 9 per step.
            if (speedCount < 5)
            {
                mySpeed = Mathf.Clamp(changeInPos.x * 0.9f, 0.2f, 999f);
            }

            myPos.x += mySpeed;
            // Bobs between 0 and 10 units above the character, phased by the random yOffset.
            myPos.y = charPos.y + (5f + Mathf.Sin(yOffset + Time.time) * 5f);

            transform.localPosition = myPos;
            characterPos = charPos;
        }
    }

    void FixedUpdate()
    {
        SetPos();
    }
}
