/*
 * Gives a level icon a repeating double pop: two LD.ScalePop calls 0.15 s apart, then a 2 s pause.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelIcon : MonoBehaviour
{
    private Coroutine animateRoutine;

    private void Start() {
        
    }

    public void Animate(bool _cond)
    {
        // Stops any running loop first, so repeated calls never stack animations.
        if(animateRoutine != null) {
            StopCoroutine(animateRoutine);
        }

        // Unity cannot start a coroutine on an inactive object, so the loop starts only when the
        // object is active in the hierarchy.
        if(_cond && gameObject.activeInHierarchy) {
            animateRoutine = StartCoroutine(AnimationSequence());
        }
    }

    IEnumerator AnimationSequence()
    {
        while(true)
        {
            LD.ScalePop(gameObject);

            yield return new WaitForSeconds(0.15f);

            LD.ScalePop(gameObject);

            yield return new WaitForSeconds(2);
        }
    }
}
