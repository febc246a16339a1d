/*
 * Reveals a hidden "Find Me!" secret (a SecretGameFindMe object, kept inactive) on the earnings
 * panel once the panel has stayed open for revealTime seconds. Init hides it again each time the
 * panel opens; closing the panel stops the timer. The secret removes itself on reveal when its
 * grindable is already unlocked.
 */
using System.Collections;
using UnityEngine;

public class FindMeTimedReveal : MonoBehaviour
{
    public GameObject findMeObject;
    public float revealTime = 5f;

    Coroutine revealRoutine;

    public void Init()
    {
        if (findMeObject != null)
        {
            findMeObject.SetActive(false);
        }

        if (revealRoutine != null)
        {
            StopCoroutine(revealRoutine);
        }
        revealRoutine = StartCoroutine(RevealSequence());
    }

    IEnumerator RevealSequence()
    {
        yield return new WaitForSeconds(revealTime);

        // Null once the secret has been found and has destroyed itself.
        if (findMeObject != null)
        {
            findMeObject.SetActive(true);
            LD.ScalePop(findMeObject);
        }
        revealRoutine = null;
    }
}
