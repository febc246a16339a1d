/*
 * The tee object that gets knocked away on "Launch". It leaves character collisions and takes a
 * velocity from the aiming power and angle, plus a random ±10° and a random spin. It stays a
 * trigger for 1.5 s, then becomes solid again. Start registers it as GameVars.currentTee and
 * spawns a shadow that follows it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;

public class TeeScript : MonoBehaviour
{
    public Vector2 myObjectPos;
    private Rigidbody2D rb;
    private PolygonCollider2D poly;

    private void Start()
    {
        EventManager.StartListening("Launch", Launch);

        poly = GetComponent<PolygonCollider2D>();
        rb = GetComponent<Rigidbody2D>();

        GameObject shadowObj = Instantiate(Resources.Load<GameObject>("Prefabs/ObjectShadow"));
        ShadowScript shadowScript = shadowObj.GetComponent<ShadowScript>();
        shadowScript.myParent = transform;
        shadowScript.maxScale = 0.75f;

        GameVars.currentTee = this;
    }

    public void Launch()
    {
        gameObject.layer = LayerMask.NameToLayer("NoCharacterCollision");
        // For example, aimingPower 0.8 gives localPower 40 and a spin of up to ±4000 per second.
        float localPower = 50 * GameVars.aimingPower;
        Vector2 power = LD.GetPower(GameVars.aimingAngle + UnityEngine.Random.Range(-10f, 10f), localPower);

        poly.isTrigger = true;
        rb.bodyType = RigidbodyType2D.Dynamic;
        rb.velocity = power;
        rb.angularVelocity = UnityEngine.Random.Range(-localPower, localPower) * 100;

        StartCoroutine(AfterLaunchSequence());
    }

    IEnumerator AfterLaunchSequence()
    {
        yield return new WaitForSeconds(1.5f);
        poly.isTrigger = false;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(myObjectPos, 0.05f);
    }
}
