/*
 * Spawns newKeyPrefab under this object at its centre with a fill sound, and on HideKeyEnd pops it
 * and destroys it after 0.1 s; hiding does nothing when no key has been shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DistanceScoreEnd : MonoBehaviour
{
    //Singleton
    public static DistanceScoreEnd instance;
    public GameObject newKeyPrefab;
    GameObject newKey;

    void Start()
    {
        instance = this;
    }

    public void ShowEndKey()
    {
        newKey = Instantiate(newKeyPrefab);
        newKey.transform.SetParent(transform);
        newKey.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        AudioManager.instance.Play("fillBar");
    }

    public void HideKeyEnd()
    {
        StartCoroutine(HideSequence());
    }

    /// <summary>
    /// Only the most recently shown key is held in newKey.
    /// </summary>
    IEnumerator HideSequence()
    {
        if (newKey != null)
        {
            LD.ScalePop(newKey);

            yield return new WaitForSeconds(.1f);

            Destroy(newKey);
        }
    }
}
