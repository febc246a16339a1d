/*
 * Plays a startup splash. After 1.5 s the logo appears with a pop; 0.5 s later the sound plays and
 * the logo steps through its frames. After 2 s more, either the login object is shown or the SDK
 * login starts. The login object is shown only when it is assigned and GameVars.oldUser is false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuavaRioSplash : MonoBehaviour
{
    public List<Sprite> logoFrames;
    public SVGImage logoImage;
    public SVGImage batImage;
    public AudioSource woofSound;
    public GameObject privateLogin;

    private void Awake()
    {
        Debug.LogWarning($"kiwi Awake GameVars.oldUser: {GameVars.oldUser}");
        // Sets the login object's visibility in Awake so it is already correct before the splash
        // sequence runs.
        if (privateLogin != null&&!GameVars.oldUser)
        {
            privateLogin.SetActive(true);
        }
        else if (privateLogin != null)
        {
            privateLogin.SetActive(false);
        }
    }

    void Start()
    {
        logoImage.enabled = false;

        StartCoroutine(Sequence());
    }

    IEnumerator Sequence()
    {
        yield return new WaitForSeconds(1.5f);

        logoImage.enabled = true;
        LD.ScalePop(logoImage.gameObject);

        yield return new WaitForSeconds(0.5f);

        woofSound.Play();

        for (int i = 0; i < logoFrames.Count; i++)
        {
            // Two end-of-frame waits per sprite keep each frame up for about two rendered frames,
            // so 12 sprites take about 24 frames.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            logoImage.sprite = logoFrames[i];
        }

        yield return new WaitForSeconds(2);
        
        Debug.LogWarning($"kiwi Dog GameVars.oldUser: {GameVars.oldUser}");
        if (privateLogin != null&&!GameVars.oldUser)
        {
            privateLogin.SetActive(true);
        }
        else
        {
           // Reached when the login object is unassigned or GameVars.oldUser is true.
           Yodo1SdkManager.Instance.Login();
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
