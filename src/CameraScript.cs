/*
 * Positions the gameplay camera each physics step, following a target character or using fixed
 * framings chosen by the current focus, and colours the skybox. Start only publishes the instance.
 * Init must then be called before FixedUpdate does anything, because it creates the eases, caches
 * the camera and sets hasInit. SetFocus and BigZoomOut start iTween-driven tweens through
 * LD.ValueTo that write focusEase and cameraOffset back through the public callbacks. FixedUpdate
 * calls ProcessCamera unless animation-based flight is on, then steps the eases. Shake adds a
 * short random jitter on top of the final position.
 */
using System.Collections;
using Pixelplacement;
using UnityEngine;

public class CameraScript : MonoBehaviour
{
    public static CameraScript instance;

    public Material skyboxMaterial;

    //focus
    public CameraFocus focus;
    float faceFocusZoom = -9.5f;
    float launcherZoom = -57f;
    float launcherZoomLandscape = -78f;
    float gameplayZoom = -95f;
    float deathZoom = -25.5f;
    /// <summary>
    /// Negative values are distances back along z for each focus; SetFocus tweens focusEase toward
    /// one of them.
    /// </summary>
    float customiseZoom = -28f;

    public Vector2 overidePos = Vector2.zero;

    //system 
    private Transform _transform;
    private PixelBoy pixelBoy;
    private Camera cam;
    float focusEase;
    Vector3 cameraPos;
    Vector2 cameraOffset;
    /// <summary>
    /// Set by ChangeOffsetEnd. From then on ChangeOffsetValue ignores updates, so only the end
    /// tween can move the offset, and nothing in this class clears the flag.
    /// </summary>
    bool exploded = false;

    Vector2 lastPos;
    Vector2Ease cameraSpeedOffset;

    Ease playerOffset; //THIS IS THE ZOOMOUT ON TALL LOADS. DOES NOT AFFECT GAMEPLAY. IS A SEPARATE ZOOMOUT
    Vector2 shakePos;

    public bool useOveridePos = false;
    public CharacterScript targetCharacter;

    Vector3 perfectPos;
    /// <summary>
    /// PerfectProgress sets this to perfectPos scaled by progress. For example, progress 0.5 gives
    /// (0.85, 0, 12.5); the launcher framing adds it.
    /// </summary>
    Vector3 perectPosGameplay;

    bool hasInit;

    private void Start()
    {
        instance = this;
    }
    // Start is called before the first frame update
    public void Init()
    {
        cameraSpeedOffset = new Vector2Ease();
        playerOffset = new Ease(0.75f);
        _transform = transform;
        cam = GetComponent<Camera>();
        focusEase = faceFocusZoom;
        cameraPos = Vector3.zero;
        cameraOffset = Vector2.zero;
        Color bottomColour = ColorSystem.Instance.Get("skyBottom");
        Color topColour = ColorSystem.Instance.Get("skyTop");
        skyboxMaterial.SetColor("_Color1" , bottomColour);
        skyboxMaterial.SetColor("_Color2" , topColour);

        perfectPos = new Vector3(1.7f, 0, 25f);
        perectPosGameplay = Vector3.zero;


        pixelBoy = GetComponent<PixelBoy>();

        EventManager.StartListening("CheckCheats", CheckCheats);
        // Run once now, since the settings may already be active before any "CheckCheats" event
        // fires.
        CheckCheats();

        if (testClouds)
        {
            StartCoroutine(TestClouds());
        }
        hasInit = true;
    }

    bool testClouds = false;
    IEnumerator TestClouds()
    {
        yield return new WaitForSeconds(2);
        useOveridePos = true;
        Tween.Value(Vector2.zero, new Vector2(0, 100), ChangeOveridePos, 1, 0);
        yield return new WaitForSeconds(2);
        Tween.Value(new Vector2(0, 100), new Vector2(1000, 100), ChangeOveridePos, 100, 0);
    }

    void ChangeOveridePos(Vector2 _pos)
    {
        overidePos = _pos;
    }

    /// <summary>
    /// Only enables PixelBoy and never disables it.
    /// </summary>
    void CheckCheats()
    {
        if (GameVars.pixel)
        {
            pixelBoy.enabled = true;
        }
    }

    public void ChangeFocusEase(float _focusEase)
    {
        focusEase = _focusEase;
    }

    public void PerfectProgress(float _progress)
    {
        // Example: progress 1 makes the launcher view (-2.5+1.7, 2.5, -50+25) = (-0.8, 2.5, -25).
        perectPosGameplay = perfectPos * _progress;
    }

    void ChangeFocus(float _time, float _to)
    {
        LD.ValueTo(ChangeFocusEase, iTween.Hash(
            "time", _time,
            "from", focusEase,
            "to", _to,
            "onupdate", "ChangeFocusEase",
            "easetype", iTween.EaseType.easeInOutQuad
            ));        
    }

    /// <summary>
    /// Used as the tween callback for ChangeOffset; writes are dropped once the end zoom-out has
    /// begun.
    /// </summary>
    public void ChangeOffsetValue(Vector2 _vector)
    {
        if (!exploded)
        {
            cameraOffset = _vector;
        }
    }

    public void ChangeOffsetValueEnd(Vector2 _vector)
    {
        cameraOffset = _vector;
    }

    void ChangeOffsetEnd(float _time, Vector2 _vector)
    {
        exploded = true;
        LD.ValueTo(ChangeOffsetValueEnd, iTween.Hash(
            "time", _time,
            "from", cameraOffset,
            "to", _vector,
            "onupdate", "ChangeOffsetValueEnd",
            "easetype", iTween.EaseType.easeInOutSine
            ));
    }

    void ChangeOffset(float _time, Vector2 _vector)
    {
        LD.ValueTo(ChangeOffsetValue, iTween.Hash(
            "time", _time,
            "from", cameraOffset,
            "to", _vector,
            "onupdate", "ChangeOffsetValue",
            "easetype", iTween.EaseType.easeInOutSine
            ));
    }

    public void SetFocus(CameraFocus _focus)
    {
        focus = _focus;
        switch (focus)
        {
            case CameraFocus.Face:
                ChangeFocus(1.5f, faceFocusZoom);
                ChangeOffset(1.5f, Vector2.zero);
                break;

            case CameraFocus.Launcher:
                ChangeFocus(1.5f, launcherZoom);
                ChangeOffset(1.5f, new Vector2(-2f, 1.5f));
                break;

            case CameraFocus.Gameplay:
                ChangeFocus(1.5f, gameplayZoom);
                ChangeOffset(1.5f, new Vector2(2.5f, 2.5f));
                break;

            case CameraFocus.Death:
                ChangeFocus(0.5f, deathZoom);
                ChangeOffset(0.5f, new Vector2(2.25f, 2f));
                break;

            case CameraFocus.Customise:
                ChangeFocus(0.5f, customiseZoom);
                ChangeOffset(0.5f, new Vector2(0.5f, 4.5f));
                break;
        }
    }

    /// <summary>
    /// Uses the exploded path, so later SetFocus offset tweens cannot override this pull-back.
    /// </summary>
    public void BigZoomOut()
    {
        ChangeOffsetEnd(0.5f, new Vector2(0f, 50f));
        ChangeFocus(0.5f, -300);
    }

    void ProcessCamera()
    {
        bool useChar = false;
        if (targetCharacter != null)
        {
            useChar = true;
            // The character's position is read before the override below moves it, so an override
            // shows up one step later.
            cameraPos = targetCharacter.transform.localPosition;
        }
        if (useOveridePos && targetCharacter != null)
        { 
            targetCharacter.transform.localPosition = overidePos; 
        }

        float x = cameraPos.x;
        float y = cameraPos.y;

        y = y * playerOffset.Eased;

        float fov2 = cam.fieldOfView * 0.5f;
        // Pulls back far enough for height y to fit the vertical field of view. For example, with
        // a 60° FOV and y = 100: 100 / tan 30° × 2 ≈ 346, giving z ≈ -346, inside the -350 to -60
        // clamp.
        float z = Mathf.Clamp(-(y / Mathf.Tan(Mathf.Deg2Rad * fov2) * 2), -350, -60);

        if (focus == CameraFocus.Launcher && (!useOveridePos))
        {
            x = -2.5f + perectPosGameplay.x;
            y = 2.5f + perectPosGameplay.y;
            z = -50f + perectPosGameplay.z;
        }
        else if (focus==CameraFocus.CompletedSet && !useOveridePos)
        {
            // The completed-set view keeps the following height and distance but shifts 100 units
            // left.
            x -= 100;
        }
        else
        {
            y = Mathf.Clamp(y, 10, 9999);
            // Keeps the camera at least 10 high and at least 100 back, whatever the character's
            // height.
            z = Mathf.Clamp(z, -999999, -100);

            if (useChar)
            {
                // The further back the camera is, the further right it sits; z = -200 adds 10 to
                // x.
                x += z * -0.05f;
            }

            float zoomOuterOffX = 0;
            Vector3 flyingCameraPos = cameraPos;
            flyingCameraPos.z = -20;
            
            Vector3 finalFlyingCameraPos = new Vector3(x + zoomOuterOffX, y, z);
            float zoomLevel = GameVars.cameraZoomPercent;
            Vector3 goalPos = (flyingCameraPos - finalFlyingCameraPos);
            // Lerps from the computed framing toward a point 20 in front of the character by
            // cameraZoomPercent: 0 keeps the framing and 1 lands on that point.
            finalFlyingCameraPos = finalFlyingCameraPos + (goalPos * zoomLevel);
            x = finalFlyingCameraPos.x;
            y = finalFlyingCameraPos.y;
            z = finalFlyingCameraPos.z;


            // Another distance-based sideways shift; z = -200 gives x += 7.5, and z = -100 gives
            // none.
            x -= (z + 100) * 0.075f;

            if (targetCharacter != null)
            {
                Vector3 tempCharacterPos = targetCharacter.transform.localPosition;
                tempCharacterPos.z = -20;
                Vector3 playerDiff = new Vector3(tempCharacterPos.x - x, tempCharacterPos.y - y, tempCharacterPos.z - z);

                // playerZoom moves the camera part of the way to the character's position at z
                // -20, and the gameplay roll below grows with it.
                x += playerDiff.x * GameVars.playerZoom;
                y += playerDiff.y * GameVars.playerZoom;
                z += playerDiff.z * GameVars.playerZoom;
            }
        }

        _transform.localPosition = new Vector3(x, y, z) + (Vector3)shakePos;
        if (focus == CameraFocus.Launcher)
        {
            cam.transform.localEulerAngles = new Vector3(-3.2f, 0, 0);
        }
        else if (focus == CameraFocus.Gameplay)
        {
            cam.transform.localEulerAngles = new Vector3(2, 0, GameVars.cameraZoomRotation * GameVars.playerZoom);
        }

        // The scenery test overrides everything above, shake included, with a view 45 below the
        // character at z -200.
        if (GameTests.instance.testScenery && targetCharacter!=null)
        {
            

            x = targetCharacter.transform.position.x;
            y = targetCharacter.transform.position.y - 45;



            _transform.localPosition = new Vector3(x, y, -200);
        }

      
    }

    private void FixedUpdate()
    {
        if (!hasInit)
            return;

        if (!GameSettings.instance.animationBasedFlight)
        {
            ProcessCamera();
        }
        

        cameraSpeedOffset.GetEased(0.1f);
        if (targetCharacter != null)
        {
            // Above 200 units high the zoom-out target is 1; lower down it is 0.85, which shrinks
            // y in ProcessCamera and so brings the camera closer.
            if (targetCharacter.transform.localPosition.y > 200)
            {
                playerOffset.Actual = 1;
            }
            else
            {
                playerOffset.Actual = 0.85f;
            }
            playerOffset.GetEased(0.01f);
        }

    }

    public void Shake()
    {
        StartCoroutine(DoShake());
    }
    
    /// <summary>
    /// Jitters for five frames with a fresh LD.GetPower offset from a random angle each time, then
    /// clears it so the camera settles back.
    /// </summary>
    IEnumerator DoShake()
    {
        for(int i =0; i<5; i++)
        {
            shakePos = LD.GetPower(Random.Range(0, 360), 1);
            yield return new WaitForEndOfFrame();
        }
        shakePos = Vector2.zero;
    }

    void OnDestroy()
    {
        EventManager.StopListening("CheckCheats", CheckCheats);
    }
}
