/*
 * Static lookup tables for all series, categories and characters, filled outside these methods.
 * Helpers here count unlocked characters through InventoryManager. A series holds a list of
 * categories, and a category holds an array of characters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Series 
{
    public static List<CharacterSeries> data;
    public static Dictionary<string, CharacterData> characterDictionary;
    public static Dictionary<string, CharacterCategory> characterCategories;
    public static List<string> characterIds;

    public static CharacterData GetCharacterById(string _id)
    {
        if (characterDictionary.ContainsKey(_id) == true)
        {
            return characterDictionary[_id];
        }
        // A missing id gives a fresh empty CharacterData instead of null.
        return new CharacterData();
    }

    public static string GetRandomCharacterID()
    {
        // The int Random.Range excludes its maximum, so any index from 0 to Count - 1 can be
        // picked.
        string _id = characterIds[UnityEngine.Random.Range(0, characterIds.Count)];
        return _id;
    }

    public static SeriesStat GetSeriesStat(int _id)
    {
        CharacterSeries _thisSeries = data[_id];

        SeriesStat _returnStat = new SeriesStat();
        // The total assumes four characters per category, while the unlocked count uses the
        // characters actually present. Example: 5 categories give a total of 20.
        _returnStat.total = _thisSeries.categoryList.Count * 4;

        int _complete = 0;
        for (int i = 0; i < _thisSeries.categoryList.Count; i++)        
        {
            for (int u = 0; u < _thisSeries.categoryList[i].characters.Length; u++)            
            {
                if (InventoryManager.instance.IsGrindableUnlocked(_thisSeries.categoryList[i].characters[u].id) == true)
                {
                    _complete++;
                }
            }
        }

        _returnStat.unlocked = _complete;

        return _returnStat;
    }

    public static CharacterCategory GetCategory(string _id)
    {
        if (characterCategories.ContainsKey(_id) == true)
            return characterCategories[_id];

        // Unknown ids return null. GetSetStat and GetLockedGrindablesInSet need an id that exists.
        return null;
    }

    public static SeriesStat GetSetStat(string _id)
    {
        CharacterCategory _thisCategory = GetCategory(_id);

        int _complete = 0;

        for (int u = 0; u < _thisCategory.characters.Length; u++)  
        {
            if (InventoryManager.instance.IsGrindableUnlocked(_thisCategory.characters[u].id) == true)
            {
                _complete++;
            }
        }

        // The set total is fixed at four.
        return new SeriesStat(_complete, 4);
    }

    public static string GetLockedGrindablesInSet(string _id)
    {
        List<string> _lockedIds = new List<string>();
        CharacterCategory _thisCategory = GetCategory(_id);

        for (int i = 0; i < _thisCategory.characters.Length; i++)
        {
            // Only characters whose secretGameNumber is -1 qualify, so secret-game characters are
            // never picked.
            if (InventoryManager.instance.IsGrindableUnlocked(_thisCategory.characters[i].id) == false && _thisCategory.characters[i].secretGameNumber == -1)
            {
                _lockedIds.Add(_thisCategory.characters[i].id);
            }
        }

        // When nothing qualifies, callers get the literal string "null", not a null reference.
        if (_lockedIds.Count == 0)
            return "null";

        if (_lockedIds.Count == 1)
            return _lockedIds[0];

        return _lockedIds[UnityEngine.Random.Range(0, _lockedIds.Count)];
    }
}
