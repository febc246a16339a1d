/*
 * Drives the settings screen: sound rows, purchases, a support e-mail and developer tools. Start
 * exposes the screen through the static instance and adds a spacer and the cheats panel to the
 * scroll content; buttons call the public methods. CloseSettingsScreen runs CloseSequence, which
 * either reloads the scene or plays a transition before destroying the screen. OnDestroy then
 * clears instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BayatGames.SaveGameFree;
using UnityEngine.Networking;

public class SettingsScreen : MonoBehaviour
{
    public static SettingsScreen instance;

    /// <summary>
    /// Set from outside. When true, closing reloads the scene instead of only playing a transition.
    /// </summary>
    public bool languageChanged;

    public GameObject togglePrefab, historyPrefab, cheatsPrefab, spacerPrefab;
    public Transform contentContainer;

    public Text versionNumberText;
    public Mask mask;

    private void Start()
    {
        mask.enabled = true;
        versionNumberText.text = "v " + Application.version;

        // instance is set here in Start, so it is null until the screen has started.
        instance = this;

        GameObject _go;

        _go = Instantiate(spacerPrefab);
        _go.transform.SetParent(contentContainer);


        _go = Instantiate(cheatsPrefab);
        _go.transform.SetParent(contentContainer);
    }

    public void LoadsOfMoney()
    {
        InventoryManager.instance.IncrementCurrency(GameCurrency.SC, 1000000);
        InventoryManager.instance.IncrementCurrency(GameCurrency.HC, 1000000);
    }

    public void AllUnlocked()
    {
        GameTests.instance.everythingUnlocked = true;
    }

    public void RemoveAds()
    {
        MyIAPManager.instance.Purchase("removeAds");
    }

    public void MailSupport()
    {
        // The body holds the save data as JSON followed by the unlocked-character list in
        // brackets. Each part is URL-escaped so it can sit inside the mailto link; the escaper's
        // '+' for a space becomes %20, since a mail client keeps '+' as it is.
        string _data = JsonUtility.ToJson(SaveData.instance.myData);
        string _email = "support@helpdesk.example";
        string _subject = UnityWebRequest.EscapeURL("2G2F Support");
        string _body = UnityWebRequest.EscapeURL("data: \n\n\n" + _data);

        string _unlocked = InventoryManager.instance.GetUnlockedCharactersString();
        _body = _body + "[" + UnityWebRequest.EscapeURL(_unlocked) + "]";

        Application.OpenURL(("mailto:" + _email + "?subject=" + _subject + "&body=" + _body).Replace("+", "%20"));
    }

    public void VideoAd()
    {
        AdvertManager.instance.ShowRewardedVideo();
    }

    public void InterstitialAd()
    {
        AdvertManager.instance.ShowAdvert();
    }

    public void RestorePurchases()
    {
        MyIAPManager.instance.Restore();
    }

    public void SaveGameData()
    {
        SaveData.instance.Save();
    }

    public void UnlockGrindableHidden()
    {
        string _id = GrindablePages.GetRandomCharacterByChance();
        InventoryManager.instance.UnlockGrindable(_id);
        print("Unlocked " + _id);
    }



    public void FBLogin()
    {

    }

    public void FBLogout()
    {

    }

    /// <summary>
    /// The parameters are height then width, while Screen.SetResolution takes width first. Example:
    /// SetResolution1 gives a width of 1080 and a height of 1920, windowed, and the scene then
    /// reloads.
    /// </summary>
    private void SetResolution(int _h, int _w)
    {
        Screen.SetResolution(_w, _h, false);

        GameManager.instance.ReloadScene();
    }

    public void SetResolution1()
    {
        SetResolution(1920, 1080);
    }

    public void SetResolution2()
    {
        SetResolution(2208, 1242);
    }

    public void SetResolution3()
    {
        SetResolution(2688, 1242);
    }

    public void SetResolution4()
    {
        SetResolution(2732, 2048);
    }

    public void SendGrindable()
    {

    }

    public void GetRequests()
    {

    }

    /// <summary>
    /// Developer unlock for the active character's category. It picks the first still-locked
    /// character, or a random one by chance when the category is complete.
    /// </summary>
    public void UnlockGrindable()
    {
        string _id = "";

        CharacterCategory _category = Series.GetCategory(GameVars.activeCharacterData.categoryID);
        List<string> _lockedIDs = new List<string>();

        for (int i = 0; i < _category.characters.Length; i++)
        {
            if (InventoryManager.instance.IsGrindableUnlocked(_category.characters[i].id) == false)
            {
                _lockedIDs.Add(_category.characters[i].id);
            }
        }

        if (_lockedIDs.Count > 0)
        {
            _id = _lockedIDs[0];
        }
        else
        {
            _id = GrindablePages.GetRandomCharacterByChance();
        }        

        // Exactly one locked character means this unlock completes the set, so it is unlocked and
        // selected directly and the CompletedSet prefab is shown. Example: with three of four
        // owned this path runs; with two owned, or a full set, the id goes through
        // GameManager.UnlockCharacter.
        if (_lockedIDs.Count == 1)
        {
            InventoryManager.instance.UnlockGrindable(_id);
            InventoryManager.instance.SelectGrindable(_id);

            GameObject _go = Instantiate(Resources.Load("Prefabs/CompletedSet")) as GameObject;
        }
        else
        {
            GameManager.instance.UnlockCharacter(_id);
        }

        CloseSettingsScreen();
    }

    public void ClearData()
    {
        SaveGame.Clear();
        // Also signals listeners to clear cloud data, then quits after 4.5 seconds.
        EventManager.TriggerEvent("ClearICloudData");
        StartCoroutine(CloseAfterDelay());
    }

    public void ClearMoney()
    {
        InventoryManager.instance.SetCurrency(GameCurrency.SC, 0);
        InventoryManager.instance.SetCurrency(GameCurrency.HC, 0);
    }

    private IEnumerator CloseAfterDelay()
    {
        yield return new WaitForSeconds(4.5f);
        Application.Quit();
    }

    public void CloseSettingsScreen()
    {
        StartCoroutine(CloseSequence());
    }

    IEnumerator CloseSequence()
    {
        MusicManager.instance.StopLoop();

        // A language change needs a full scene reload; otherwise a transition in and out covers
        // the close.
        if (languageChanged == true)
        {
            yield return new WaitForSeconds(0.25f);
            GameManager.instance.ReloadScene();
            MusicManager.instance.Play();
        }
        else
        {
            TransitionManager.instance.DoTransitionIn();
            yield return new WaitForSeconds(0.25f);
            TransitionManager.instance.DoTransitionOut();
            MusicManager.instance.Play();
        }

        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        instance = null;
    }
}
