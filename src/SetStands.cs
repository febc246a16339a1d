/*
 * Fills the display stands with the other characters of the active character's category. Unlocked
 * characters are shown, and locked ones leave their stand blank.
 */
using System.Collections.Generic;
using UnityEngine;

public class SetStands : MonoBehaviour 
{
    public List<SetStandsGrindable> stands;


    public void Init()
    {
        transform.localPosition = new Vector3(-6.75f, 0, 50);
        CharacterCategory _category = Series.GetCategory(GameVars.activeCharacterData.categoryID);
        string _activeId = GameVars.activeCharacterData.id;

        // The active character is skipped, so later characters move down one stand. The stands
        // list needs one entry for each other character in the category.
        int _standIndex = 0;
        for (int i = 0; i < _category.characters.Length; i++)
        {
            string _thisId = _category.characters[i].id;

            if (_thisId == _activeId)
            {
                continue;
            }
            else
            {
                if (InventoryManager.instance.IsGrindableUnlocked(_thisId) == true)
                {
                    stands[_standIndex].grindableID = _thisId;
                }
                else
                {
                    // An empty id keeps the stand's question mark in place.
                    stands[_standIndex].grindableID = "";
                }

                stands[_standIndex].Init();
                _standIndex++;
            }
        }
    }
}
