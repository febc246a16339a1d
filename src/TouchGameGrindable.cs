/*
 * A character piece in the claw mini-game. WinSequence doubles its scale, brings it to the front,
 * pops it with a sound, and makes it speak after 0.1 s.
 */
using System.Collections;
using UnityEngine;

public class TouchGameGrindable : MonoBehaviour
{
    public string myID;

    IEnumerator WinSequence()
    {
        transform.localScale = UnityEngine.Vector2.one * 2f;
        transform.SetAsLastSibling();
        gameObject.ScalePop(2f);
        AudioManager.instance.Play("pop01");
        yield return new UnityEngine.WaitForSeconds(0.1f);
        gameObject.GetComponent<GrindableUI>().Speak();
        yield return new UnityEngine.WaitForSeconds(1f);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Toucher")
        {
        }
    }
}
