/*
 * Reveals a hidden "Find Me!" secret (a SecretGameFindMe object, kept inactive) on the earnings
 * panel once the panel has stayed open for revealTime seconds. Init hides it again each time the
 * panel opens; closing the panel stops the timer. Once its secret (game 2, myNum) is unlocked it
 * is not revealed again: the panel outlives scene loads, so the secret's own Start runs only once.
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

        if (findMeObject != null && !GrindablePages.IsSecretGrindableUnlocked(2, findMeObject.GetComponent<SecretGameFindMe>().myNum))
        {
            findMeObject.SetActive(true);
            LD.ScalePop(findMeObject);
        }
        revealRoutine = null;
    }
}
