/*
 * The "set completed" screen (Prefabs/CompletedSet). It shows the set named by setToShow (a
 * category id), or, when that is empty, the set of the grindable just selected, with the set's
 * name and its four grindables. Its close button (or autoPlay/autoContinue after a few seconds)
 * closes it and clears GameManager.showingCompletedSets, which the launcher sequence waits on.
 * When nothing waits on it and the launcher sequence has not finished (the chest game stops that
 * sequence before showing it), closing reloads the scene so the launcher is prepared again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CompletedSets : MonoBehaviour
{
    public string setToShow;
    public Text setTitle;
    public List<Transform> grindableSlots;
    public Button closeButton;

    bool someoneWaiting;
    bool closed;

    void Start()
    {
        // GameManager sets this straight after instantiating the screen, before this Start runs.
        someoneWaiting = GameManager.instance.showingCompletedSets;

        if (string.IsNullOrEmpty(setToShow))
        {
            setToShow = Series.GetCharacterById(InventoryManager.instance.GetSelectedGrindable()).categoryID;
        }

        CharacterCategory category = Series.GetCategory(setToShow);
        setTitle.text = LanguageManager.instance.Get(category.name);

        GameObject grindablePrefab = Resources.Load<GameObject>("Prefabs/Customise/Grindable UI");
        for (int i = 0; i < grindableSlots.Count && i < category.characters.Length; i++)
        {
            GameObject grindable = Instantiate(grindablePrefab);
            grindable.transform.SetParent(grindableSlots[i], false);
            grindable.GetComponent<GrindableUI>().Init(category.characters[i], true);
            LD.ScalePop(grindable);
        }

        closeButton.onClick.AddListener(Close);

        CameraScript.instance.SetFocus(CameraFocus.CompletedSet);
        AudioManager.instance.Play("cheer");
        AudioManager.instance.Play("confetti");

        if (GameTests.instance.autoPlay || GameTests.instance.autoContinue)
        {
            StartCoroutine(AutoClose());
        }
    }

    IEnumerator AutoClose()
    {
        yield return new WaitForSeconds(3f);
        Close();
    }

    public void Close()
    {
        if (closed)
        {
            return;
        }
        closed = true;

        GameManager.instance.showingCompletedSets = false;
        CameraScript.instance.SetFocus(CameraFocus.Launcher);

        if (!someoneWaiting)
        {
            if (GameManager.instance.gameState == GameState.AwaitingPower)
            {
                MusicManager.instance.Play();
            }
            else
            {
                GameManager.instance.ReloadScene(true);
            }
        }

        Destroy(gameObject);
    }
}
