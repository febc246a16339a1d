/*
 * Spawns two explosion objects under this object's parent when it starts: one 5 units below it at
 * once, then after 0.1 s a second at its own position scaled to 2.55.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EndExplosion : MonoBehaviour
{
    Transform _transform;
    void Start()
    {
        _transform = transform;
        StartCoroutine(ExplodeSequence());
    }

    IEnumerator ExplodeSequence()
    {
        float scale = 0.5f;

        GameObject big = Instantiate(Resources.Load<GameObject>("Level Objects/Smashed/ExplosionObject"));

        big.transform.SetParent(_transform.parent);
        big.transform.localPosition = _transform.localPosition + new Vector3(0, -5, 0);
        yield return new WaitForSeconds(0.1f);
        // 0.5 * 5.1 = 2.55; only the second explosion gets this scale.
        scale *= 5.1f;

        GameObject main = Instantiate(Resources.Load<GameObject>("Level Objects/Smashed/ExplosionObject"));

        main.transform.SetParent(_transform.parent);
        main.transform.localPosition = _transform.localPosition;
        main.transform.localScale = Vector3.one * scale;


    }

}
