/*
 * Initialises each slot from the active character's category, in order. The slots list needs at
 * least as many entries as the category has characters. Unlocked characters get a Wobble whose
 * reverse is set on even indices.
 */
using System.Collections.Generic;
using UnityEngine;

public class MiniGameSetSlots : MonoBehaviour
{
    public List<MiniGameSetGrindable> slots;

    void Start()
    {
        CharacterCategory category = Series.GetCategory(GameVars.activeCharacterData.categoryID);

        for (int i = 0; i < category.characters.Length; i++) {
            string char_id = category.characters[i].id;
            bool unlocked = InventoryManager.instance.IsGrindableUnlocked(char_id);
            slots[i].Init(char_id, unlocked);

            if (unlocked) {
                slots[i].grindableUI.gameObject.AddComponent<Wobble>().reverse = (i % 2 == 0);
            }
        }
    }
}
