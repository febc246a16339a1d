/*
 * Covers and uncovers the screen with a sliding wipe of two spinning grinders and a logo, plus a
 * saw sound panned along with the motion. TransitionInSequence slides the pieces in and runs a
 * callback once the screen is covered. Depending on its delay argument, it then either slides the
 * pieces out itself or leaves that to DoTransitionOut. TransitionOutSequence slides the pieces off
 * and hides the canvas. The shared coroutine handles let a new slide-in cancel a pending
 * slide-out.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TransitionManager : MonoBehaviour
{
    public static TransitionManager instance;

    public Transform bigGrinder;
    public Transform smallGrinder;
    public Transform logo;
    public Image noTouch;
    public Image bgImage;

    public LoadingGrindables loadingGrindables;
    public Canvas canvas;

    public AudioSource sawLoop;

    /// <summary>
    /// The big grinder enters from +3000 and leaves to -3000, the small grinder travels from -1000
    /// to +1000, and the logo from +1000 to -1000.
    /// </summary>
    float offScreenXBig = 3000;
    float offScreenXSmall = 1000;
    float rotSpeed = 100f;

    public delegate void AfterTransitionIn();

    LogoJiggle logoJiggle;

    Coroutine transitionOutCoroutine;
    Coroutine transitionInCoroutine;

    GameObject transitionGameObject;

    bool animating = false;

    Vector3 rot;

    /// <summary>
    /// Scales every tween and wait in the sequences; at 1, the slide-in takes 0.3 s and the
    /// slide-out 0.1 s.
    /// </summary>
    float timeMultiplier = 1f;

    void Start()
    {
        instance = this;

        rot = Vector3.zero;

        logoJiggle = logo.GetComponent<LogoJiggle>();
        bgImage.enabled = true;

        // OpeningSequence reaches its first yield before transitionGameObject is set. Nothing
        // reads that field until the 0.1 s wait is over.
        StartCoroutine(OpeningSequence());

        transitionGameObject = canvas.gameObject;
    }

    void ChangeVolume(float _volume)
    {
        sawLoop.volume = _volume;
    }

    void ChangePan(float _pan)
    {
        sawLoop.panStereo = _pan;
    }

    void HideBGImage()
    {
        bgImage.enabled = false;
    }

    IEnumerator OpeningSequence()
    {
        ChangeBigPos(offScreenXBig);
        ChangeSmallPos(-offScreenXSmall);
        ChangeLogoPos(offScreenXSmall);
        canvas.enabled = true;

        yield return new WaitForSeconds(0.1f);

        loadingGrindables.UpdateGrindables();

        // Covers the screen, hides the background image once covered, holds for 1 s, then slides
        // out.
        DoTransition(HideBGImage, 1f);

        noTouch.enabled = false;
    }

    void ChangeLogoPos(float _x)
    {
        logo.localPosition = new Vector3(_x, 0, 0);
    }

    void ChangeSmallPos(float _x)
    {
        smallGrinder.localPosition = new Vector3(_x, 0, 0);
    }

    void ChangeBigPos(float _x)
    {
        bigGrinder.localPosition = new Vector3(_x, 0, 0);
    }

    void Nothing() { }
    public void DoTransition()
    {
        // A delay of 0 slides straight back out once covered. DoTransitionIn passes -1, so the
        // screen stays covered until DoTransitionOut is called.
        DoTransition(Nothing, 0f);
    }

    public void DoTransitionIn()
    {
        DoTransition(Nothing, -1f);
    }

    public void DoTransitionOut()
    {
        transitionOutCoroutine = StartCoroutine(TransitionOutSequence());
    }

    public void DoTransition(AfterTransitionIn _afterTransitionIn)
    {
        DoTransition(_afterTransitionIn, 0f);
    }

    public void DoTransition(AfterTransitionIn _afterTransitionIn, float delay)
    {
        StartCoroutine(TransitionInSequence(_afterTransitionIn, delay));
    }

    IEnumerator TransitionInSequence(AfterTransitionIn _afterTransitionIn, float delay)
    {
        // A pending slide-out is stopped so that it cannot hide the canvas in the middle of this
        // slide-in.
        if(transitionOutCoroutine != null)
        {
            StopCoroutine(transitionOutCoroutine);
        }

        transitionGameObject.SetActive(true);
        loadingGrindables.UpdateGrindables();

        AudioManager.instance.Play("pageOut");

        sawLoop.Play();
        sawLoop.volume = 0;
        // Volume rises to 0.3 and the pan moves from right (1) to centre (0) as the pieces arrive;
        // the slide-out carries it on to -1.
        LD.ValueTo(ChangeVolume, iTween.Hash("time", 0.1f * timeMultiplier, "from", 0f, "to", 0.3f, "onupdate", "ChangeVolume"));
        LD.ValueTo(ChangePan, iTween.Hash("time", 0.1f * timeMultiplier, "from", 1f, "to", 0f, "onupdate", "ChangePan"));
        rot = Vector3.zero;

        noTouch.enabled = true;
        logoJiggle.StartJiggle();
        animating = true;
        canvas.enabled = true;
        ChangeBigPos(offScreenXBig);
        ChangeSmallPos(-offScreenXSmall);
        ChangeLogoPos(offScreenXSmall);

        LD.ValueTo(ChangeBigPos, iTween.Hash("time", 0.1f * timeMultiplier, "from", offScreenXBig, "to", 0f, "onupdate", "ChangeBigPos", "easetype", iTween.EaseType.easeOutQuad));
        LD.ValueTo(ChangeSmallPos, iTween.Hash("time", 0.2f * timeMultiplier, "from", -offScreenXSmall, "to", 0f, "onupdate", "ChangeSmallPos", "easetype", iTween.EaseType.easeOutQuad));
        LD.ValueTo(ChangeLogoPos, iTween.Hash("time", 0.3f * timeMultiplier, "from", offScreenXSmall, "to", 0f, "onupdate", "ChangeLogoPos", "easetype", iTween.EaseType.easeOutQuad));

        // Waits for the slowest piece, the logo, before calling the callback.
        yield return new WaitForSeconds(0.3f * timeMultiplier);
        _afterTransitionIn();

        if(delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }

		// Only exactly -1 suppresses the automatic slide-out. Any other value slides out, and
		// values of 0 or below also skip the hold.
		if (delay != -1f) {
			transitionOutCoroutine = StartCoroutine(TransitionOutSequence ());
		}
    }

    IEnumerator TransitionOutSequence()
    {
        LD.ValueTo(ChangeBigPos, iTween.Hash("time", 0.1f * timeMultiplier, "to", -offScreenXBig, "from", 0, "onupdate", "ChangeBigPos", "easetype", iTween.EaseType.easeInQuad));
        LD.ValueTo(ChangeSmallPos, iTween.Hash("time", 0.1f * timeMultiplier, "to", offScreenXSmall, "from", 0, "onupdate", "ChangeSmallPos", "easetype", iTween.EaseType.easeInQuad));
        LD.ValueTo(ChangeLogoPos, iTween.Hash("time", 0.1f * timeMultiplier, "to", -offScreenXSmall, "from", 0, "onupdate", "ChangeLogoPos", "easetype", iTween.EaseType.easeInQuad));

        LD.ValueTo(ChangeVolume, iTween.Hash("time", 0.1f * timeMultiplier, "from", 0.3f, "to", 0f, "onupdate", "ChangeVolume"));
        LD.ValueTo(ChangePan, iTween.Hash("time", 0.1f * timeMultiplier, "from", 0, "to", -1, "onupdate", "ChangePan"));

        AudioManager.instance.Play("pageIn");

        // When the 0.1 s tweens end, the canvas is hidden. The object is deactivated a second
        // later and the handle cleared, so the next slide-in has nothing to stop.
        yield return new WaitForSeconds(0.1f * timeMultiplier);

        logoJiggle.EndJiggle();

        animating = false;
        canvas.enabled = false;

        noTouch.enabled = false;

        logoJiggle.EndJiggle();

        sawLoop.Stop();

        yield return new WaitForSeconds(1f);

        transitionGameObject.SetActive(false);
        transitionOutCoroutine = null;
    }

    void Update()
    {
        if (animating)
        {
            // Grinders spin at 100 degrees per second, the small one at twice that, and rot resets
            // to zero at each slide-in.
            rot.z += rotSpeed * Time.deltaTime;
            bigGrinder.localEulerAngles = rot;
            smallGrinder.localEulerAngles = rot * 2;
        }
    }
}
