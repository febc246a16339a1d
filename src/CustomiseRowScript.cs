/*
 * Builds one category row: Init instantiates a CustomiseGrindable for each character and keeps
 * idList and grindableList in the same order. It subscribes once to "ChangeSeries". Each broadcast
 * recounts the unlocked ids from the inventory, updates the count label and checkbox, and pushes
 * completed colouring to every slot. A completed row also starts a loop that makes its slots hop
 * at random intervals.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Handles the grindable boxes on the grindable screen
public class CustomiseRowScript : MonoBehaviour
{
    public string id;

    // And the UI backdrop and title fields
    public Text title;
    public Text setCount;

    public Text completedText;

    public Transform contentContainer;

    public SVGImage checkbox;
    public SVGImage checkboxChecked;

    public Image completedBG;

    // From unlockable data, create the grindable, and a mechanism to unlock it either by
    // A price, or watching an ad
    public void Init(CharacterCategory _data)
    {
        _transform = transform;
        title.text = LanguageManager.instance.Get(_data.name);
        // Both lists are recreated on every Init, and their indices match the order of
        // _data.characters.
        grindableList = new List<CustomiseGrindable>();
        idList = new List<string>();
        id = _data.id;

        unlockCount = 0;

        for (int i = 0; i < _data.characters.Length; i++)
        {
            GameObject tmpObj = Instantiate(Resources.Load<GameObject>("Prefabs/Customise/Customise Grindable"));
            // Passing false keeps the prefab's local layout instead of its world position.
            tmpObj.transform.SetParent(contentContainer, false);

            bool isUnlocked = InventoryManager.instance.IsGrindableUnlocked(_data.characters[i].id);

            var tmp = tmpObj.GetComponent<CustomiseGrindable>();

            idList.Add(_data.characters[i].id);
            grindableList.Add(tmp);

            tmp.Init(_data.characters[i], isUnlocked);

            // Assigned after the slot's own Init, so CustomiseGrindable.Init cannot use myRow.
            tmp.myRow = this;

            if (isUnlocked) unlockCount++;
        }

        // The guard keeps repeated Init calls from subscribing twice; OnDestroy unsubscribes only
        // if this ran.
        if (!isListening)
        {
            EventManager.StartListening("ChangeSeries", ChangeSeries);
            isListening = true;
        }

        ChangeSeries();
    }

    public void SetCompleted(bool _cond)
    {
        completedBG.enabled = _cond;
        completedText.enabled = _cond;
        Color c = _cond ? ColorSystem.Instance.Get("uiLight") : ColorSystem.Instance.Get("black");
        title.color = c;
        setCount.color = c;
        checkboxChecked.color = c;
        checkbox.color = c;

        for (int i = 0; i < grindableList.Count; i++)
        {
            grindableList[i].SetCompleted(_cond);
        }

        if (_cond)
        {
            // Stopping the previous routine first means only one bounce loop runs at a time.
            if (bounceRoutine != null) StopCoroutine(bounceRoutine);
            bounceRoutine = StartCoroutine(BounceSequence());
        }
    }

    IEnumerator BounceSequence()
    {
        while (true)
        {
            // The integer range gives a whole-second pause of 5 to 19 s, then each slot jumps 0.1
            // s after the previous one.
            yield return new WaitForSeconds(UnityEngine.Random.Range(5, 20));
            for (int i = 0; i < grindableList.Count; i++)
            {
                grindableList[i].Jump();
                yield return new WaitForSeconds(.1f);
            }
        }
    }

    public List<CustomiseGrindable> GetCharacters()
    {
        return grindableList;
    }

    void ChangeSeries()
    {
        unlockCount = 0;
        for (int i = 0; i < idList.Count; i++)
        {
            if (InventoryManager.instance.IsGrindableUnlocked(idList[i]))
            {
                unlockCount++;
            }
        }

        // The total shown and the completion threshold are both the constant 4: 3 unlocked passes
        // 3 and 4 to the localized format and leaves the set incomplete, while 4 or more completes
        // it.
        var t = LanguageManager.instance.Get("setCount2");
        setCount.text = string.Format(t, unlockCount, 4);
        bool setComplete = unlockCount >= 4;

        checkbox.enabled = !setComplete;
        checkboxChecked.enabled = setComplete;

        SetCompleted(setComplete);
    }

    private void OnDestroy()
    {
        if (isListening)
        {
            EventManager.StopListening("ChangeSeries", ChangeSeries);
        }
    }


    public void HideButtons()
    {
        for (int i = 0; i < grindableList.Count; i++)
        {
            grindableList[i].HideButton();
        }
    }

    IEnumerator AutoSelectFirst()
    {
        // The integer range picks index 0 to 3, so the row needs at least four slots; after a
        // second it mimics a press and release, then takes that character for free.
        int rand = UnityEngine.Random.Range(0, 4);
        yield return new WaitForSeconds(1f);
        grindableList[rand].myButton.ShowDown();
        yield return new WaitForSeconds(.2f);
        grindableList[rand].myButton.ShowUp();
        grindableList[rand].GetFirstCharacter();
    }

    // On the first time the customise screen is visited, have the unlocked grindables start to pop
    // Intended to draw your eyes to them so you know they're unlockable
    IEnumerator UnlockGrindables()
    {
        // Opens the slots one by one, 0.2 s apart.
        for (int i = 0; i < grindableList.Count; i++)
        {
            yield return new WaitForSeconds(.2f);
            grindableList[i].SetRowLocked(false);
        }
        // Until the player has a first character, this loop pops each slot's button in turn every
        // 0.2 s, wrapping back to the first, and ends only when the coroutine is stopped.
        if (!FTUE.HadFirstCharacter())
        {
            if (GameTests.instance.autoPlay) StartCoroutine(AutoSelectFirst());
            int i = 0;
            while (true)
            {
                grindableList[i].ScalePopButton();
                i++;
                if (i == grindableList.Count) i = 0;
                yield return new WaitForSeconds(.2f);
            }
        }
    }

    int unlockCount;
    Transform _transform;
    Transform _padlockTransform;
    List<CustomiseGrindable> grindableList;
    List<string> idList;
    bool isListening;

    Coroutine bounceRoutine;
}
