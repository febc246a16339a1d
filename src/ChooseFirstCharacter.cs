/*
 * The first-grindable picker (Prefabs/Choose First Character), shown on a new save. It fills its
 * slots with the first set's grindables (secret ones left out) and runs a highlight round them in
 * turn. The button (SelectFirstGrindableButton) calls StopSequence: the highlighted grindable is
 * unlocked and selected, the FTUE moves on to its first run, and the scene reloads into the
 * launcher with the UI shown again. Under GameTests.autoPlay it stops by itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChooseFirstCharacter : MonoBehaviour
{
    public List<RectTransform> slots;
    public RectTransform highlight;
    public Text nameText;
    public float stepTime = 0.15f;

    List<string> ids;
    List<GameObject> grindables;
    int current;
    Coroutine sequenceRoutine;

    void Start()
    {
        ids = new List<string>();
        grindables = new List<GameObject>();

        CharacterCategory firstSet = GrindablePages.GetPageList(GrindableType.Common)[0];
        GameObject grindablePrefab = Resources.Load<GameObject>("Prefabs/Customise/Grindable UI");

        for (int i = 0; i < firstSet.characters.Length && ids.Count < slots.Count; i++)
        {
            CharacterData data = firstSet.characters[i];
            if (data.secretGameNumber != -1)
            {
                continue;
            }

            GameObject grindable = Instantiate(grindablePrefab);
            grindable.transform.SetParent(slots[ids.Count], false);
            grindable.GetComponent<GrindableUI>().Init(data, true);

            ids.Add(data.id);
            grindables.Add(grindable);
        }

        sequenceRoutine = StartCoroutine(Sequence());

        if (GameTests.instance.autoPlay)
        {
            StartCoroutine(AutoStop());
        }
    }

    IEnumerator Sequence()
    {
        while (true)
        {
            highlight.position = slots[current].position;
            nameText.text = LanguageManager.instance.Get(Series.GetCharacterById(ids[current]).name);
            LD.ScalePop(grindables[current]);
            AudioManager.instance.Play("pop0" + Random.Range(1, 4));

            yield return new WaitForSeconds(stepTime);

            current = (current + 1) % ids.Count;
        }
    }

    IEnumerator AutoStop()
    {
        yield return new WaitForSeconds(Random.Range(1f, 2f));
        StopSequence();
    }

    public void StopSequence()
    {
        if (sequenceRoutine == null)
        {
            return;
        }
        StopCoroutine(sequenceRoutine);
        sequenceRoutine = null;

        StartCoroutine(ChooseSequence(ids[current]));
    }

    IEnumerator ChooseSequence(string _id)
    {
        grindables[current].GetComponent<GrindableUI>().Speak();
        AudioManager.instance.Play("cheer");

        InventoryManager.instance.UnlockGrindable(_id);
        InventoryManager.instance.SelectGrindable(_id);
        FTUE.IncrementStep();

        yield return new WaitForSeconds(1.5f);

        UIManager.instance.ShowUI(true);
        MusicManager.instance.StopLoop();
        GameManager.instance.ReloadScene(true);
    }
}
