/*
 * Plays the thank-you sound 0.35 s after the modal appears and pauses the music. CloseModal stops
 * the sound, resumes the music and destroys the modal.
 */
using System.Collections;
using UnityEngine;

public class ThankYouModal : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(StartMusic());
    }

    IEnumerator StartMusic()
    {
        yield return new WaitForSeconds(0.35f);
        MusicManager.instance.Pause();
        AudioManager.instance.Play("thankyou");
    }

    public void CloseModal()
    {
        AudioManager.instance.Stop("thankyou");
        MusicManager.instance.Play();
        Destroy(gameObject);
    }
}
