/*
 * Starts the game's shared systems once per app run, then prepares the current scene each time one
 * loads. Start launches a coroutine that waits a frame between stages. The static hasInit flag
 * gates a one-time block that attaches managers to this GameObject or spawns them as children or
 * prefabs, awaiting coroutines where later steps need them finished. Every run then initialises
 * the background, camera and the assigned sceneBuilder, in that order.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine.Audio;

public class GameInit : MonoBehaviour
{
    /// <summary>
    /// Static, so it survives scene reloads. It is set only at the end of the one-time block, so
    /// later GameInit instances skip straight to scene setup.
    /// </summary>
    public static bool hasInit;
    public SceneBuilder sceneBuilder;

    private void Start()
    {
        StartCoroutine(InitSequence());
    }

    private IEnumerator InitSequence()
    {
        yield return new WaitForEndOfFrame();
        Input.multiTouchEnabled = false;

        if (!hasInit)
        {
            Application.targetFrameRate = 60;

            GrindablePages.Init();
            yield return new WaitForEndOfFrame();
            UIColour.Init();
            yield return new WaitForEndOfFrame();
            gameObject.AddComponent<SaveData>().Init();
            yield return new WaitForEndOfFrame();

            Instantiate(Resources.Load<GameObject>("Prefabs/LanguageManager")).GetComponent<LanguageManager>().Init();
            
            yield return new WaitForEndOfFrame();
            gameObject.AddComponent<NotificationManager>();

            // Overrides the saved key count only when the test value is positive. This needs
            // SaveData to have been initialised above.
            if (GameTests.instance.startKeys > 0) SaveData.instance.myData.keyCount = GameTests.instance.startKeys;
            gameObject.AddComponent<Vibe>();
            gameObject.AddComponent<IAPManager>();
            gameObject.AddComponent<AnalyticsManager>();

            gameObject.AddComponent<ColorSystem>().Init();
            // Waits for the colour JSON to finish parsing before the "default" scheme is selected.
            yield return StartCoroutine(ColorSystem.Instance.ParseJson());
            ColorSystem.Instance.SetScheme("default");

            GameObject aM = new GameObject() { name = "Audio Manager" };
            aM.transform.SetParent(transform);
            AudioManager avm = aM.AddComponent<AudioManager>();
            // Audio initialisation completes before the music and voice managers are created.
            yield return StartCoroutine(avm.Init());
            GameObject mM = new GameObject() { name = "Music Manager" };
            mM.transform.SetParent(transform);
            mM.AddComponent<MusicManager>().Init();

            yield return new WaitForEndOfFrame();

            GameObject vM = new GameObject() { name = "Voice Manager" };
            vM.transform.SetParent(transform);
            vM.AddComponent<VoiceManager>().Init();

            yield return new WaitForEndOfFrame();
            gameObject.AddComponent<InputManager>().Init();

            yield return new WaitForEndOfFrame();
            ParseCharacterData pCD = Instantiate(Resources.Load<GameObject>("Prefabs/Character Data Parser")).GetComponent<ParseCharacterData>();
            yield return StartCoroutine(pCD.Init());

            gameObject.AddComponent<InventoryManager>().Init();

            // Called only after character data has parsed and the inventory is initialised.
            GrindablePages.SetSecrets();

            Instantiate(Resources.Load<GameObject>("Prefabs/UI"));
            yield return new WaitForEndOfFrame();
            gameObject.AddComponent<GameManager>().Init();
            gameObject.AddComponent<GiftManager>().Init();
            hasInit = true;
        }

        // Runs on every scene load, including the first, after any one-time setup.
        yield return new WaitForEndOfFrame();
        BackgroundGradient.instance.Init();
        CameraScript.instance.Init();
        yield return new WaitForEndOfFrame();
        sceneBuilder.Init();
    }
}
