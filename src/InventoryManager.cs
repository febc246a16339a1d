/*
 * Reads and writes the player's progress in SaveData.instance.myData: unlocked characters and
 * rows, the selected character, four currencies and six upgrade stats. GameTests flags override
 * many answers. For example, everythingUnlocked makes every character and row count as unlocked,
 * and non-zero test levels replace saved stats. Init applies test setup such as quick start, the
 * FTUE step and starting balances, and DoTests runs the set-completion setups 0.1 s later. Changes
 * notify listeners through EventManager events. Of the methods here, only IncrementGrindStat calls
 * SaveData.instance.Save().
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InventoryManager : MonoBehaviour
{
    public static InventoryManager instance;

    public void Init()
    {
        instance = this;

        // Quick start advances FTUE one step, reseeds Unity's random generator from the clock and
        // picks a random character, or testGrindable when it is set. It then unlocks and selects
        // that character.
        if (GameTests.instance.quickStart)
        {
            FTUE.IncrementStep();

            UnityEngine.Random.InitState (System.DateTime.Now.GetHashCode());
            string charID = Series.GetRandomCharacterID();

            if (GameTests.instance.testGrindable != "")
            {
                charID = GameTests.instance.testGrindable;
            }

            UnlockGrindable(charID);
            SelectGrindable(charID);
        }

        if (GameTests.instance.noFTUE)
        {
            FTUE.SetStep(FTUE_STEP.EndOfFTUE);
        }

        // This runs after the noFTUE check, so a positive ftueStep wins when both flags are set.
        if (GameTests.instance.ftueStep > 0)
        {
            FTUE.SetStep(GameTests.instance.ftueStep);
        }

        // Starting balances apply only while the saved balance is 0, so a balance the player has
        // already earned is not reset on later launches.
        if (GameTests.instance.startHC > 0 && GetCurrency(GameCurrency.HC) == 0)
        {
            SetCurrency(GameCurrency.HC, GameTests.instance.startHC);
        }

        if (GameTests.instance.startSC > 0 && GetCurrency(GameCurrency.SC) == 0)
        {
            SetCurrency(GameCurrency.SC, GameTests.instance.startSC);
        }

        if (GameTests.instance.unlockedGrindablesOnStart > 0)
        {
            // Random picks can repeat, and UnlockGrindable ignores repeats, so fewer distinct
            // characters than the count may end up unlocked.
            for (int i = 0; i < GameTests.instance.unlockedGrindablesOnStart; i++)
            {
                string charID = GrindablePages.GetRandomCharacterByChance();
                UnlockGrindable(charID);
            }
        }

        if (GameTests.instance.unlockAllButOneGrindable != "")
        {
            List<string> characterIds = Series.characterIds;

            for (int i = 0; i < characterIds.Count; i++)
            {
                // Every character id except the named one is unlocked.
                if (characterIds[i] != GameTests.instance.unlockAllButOneGrindable)
                {
                    UnlockGrindable(characterIds[i]);
                }
            }
        }

        StartCoroutine(DoTests());
    }

    IEnumerator DoTests()
    {
        // The set-completion setups run 0.1 s after Init and read GameVars.activeCharacterData at
        // that moment.
        yield return new WaitForSeconds(0.1f);

        if (GameTests.instance.setAlmostComplete)
        {
            CharacterCategory activeCategory = Series.GetCategory(GameVars.activeCharacterData.categoryID);

            // Unlocks the first three characters of the active category, so that category needs at
            // least three characters.
            for (int i = 0; i < 3; i++)
            {
                UnlockGrindable(activeCategory.characters[i].id);
            }
        }

        if (GameTests.instance.twoSetsAlmostComplete)
        {
            // Applies the same three-character setup to the categories with ids "0_0" and "0_1".
            CharacterCategory activeCategory = Series.GetCategory("0_0");

            for (int i = 0; i < 3; i++)
            {
                UnlockGrindable(activeCategory.characters[i].id);
            }

            activeCategory = Series.GetCategory("0_1");

            for (int i = 0; i < 3; i++)
            {
                UnlockGrindable(activeCategory.characters[i].id);
            }
        }

        if (GameTests.instance.setComplete)
        {
            CharacterCategory activeCategory = Series.GetCategory(GameVars.activeCharacterData.categoryID);

            for (int i = 0; i < activeCategory.characters.Length; i++)
            {
                UnlockGrindable(activeCategory.characters[i].id);
            }
        }
    }

    public string GetUnlockedCharactersString()
    {
        List<string> unlockedChars = GetUnlockedCharacters();
        string str = "";

        for (int i = 0; i < unlockedChars.Count; i++)
        {
            // Each id is followed by a comma, so ["a","b"] gives "a,b," and an empty list gives
            // "".
            str += unlockedChars[i] + ",";
        }

        return str;
    }

    public List<string> GetUnlockedCharacters()
    {
        if (GameTests.instance.everythingUnlocked)
        {
            return Series.characterIds;
        }

        List<string> unlockedChars = new List<string>();

        // Only the keys count; their order is the dictionary's enumeration order.
        foreach (KeyValuePair<string, bool> unlockItem in SaveData.instance.myData.unlockedGrindables)
        {
            unlockedChars.Add(unlockItem.Key);
        }

        return unlockedChars;
    }

    public List<string> GetLockedCharacters()
    {
        List<string> lockedChars = new List<string>();

        // Keeps Series order and uses IsGrindableUnlocked, so the result is empty when
        // everythingUnlocked is set.
        for (int i = 0; i < Series.characterIds.Count; i++)
        {
            if (! IsGrindableUnlocked(Series.characterIds[i]))
            {
                lockedChars.Add(Series.characterIds[i]);
            }
        }

        return lockedChars;
    }

    public string GetRandomUnlockedCharacter()
    {
        List<string> unlockedChars = GetUnlockedCharacters();

        if (unlockedChars.Count == 1)
        {
            return unlockedChars[0];
        }

        // The int overload of Random.Range excludes its upper bound, so the index stays within
        // 0..Count-1.
        return unlockedChars[Random.Range(0, unlockedChars.Count)];
    }

    public string GetRandomLockedCharacter()
    {
        List<string> lockedChars = GetLockedCharacters();

        if (lockedChars.Count == 0)
        {
            // Returns the string "None" instead of an id when every character is unlocked.
            return "None";
        }

        return lockedChars[Random.Range(0, lockedChars.Count)];
    }

    public string GetRandomLockedCharacterInLockedRow()
    {
        string charId = "None";
        bool found = false;
        int tries = 0;
        
        // Draws a random locked character up to 200 times and keeps the first one whose row is
        // still locked. It returns "None" if no draw matches.
        while (! found && tries < 200)
        {
            tries++;
            
            string thisCharId = GetRandomLockedCharacter();

            CharacterData thisChar = Series.GetCharacterById(thisCharId);

            if (! IsRowUnlocked(thisChar.categoryID))
            {
                charId = thisCharId;
                found = true;
                break;
            }
        }

        return charId;
    }
    public string GetRandomLockedCharacterInUnlockedRow()
    {
        string charId = "None";
        bool found = false;
        int tries = 0;
        
        // Same draw loop, but it accepts the first locked character whose row is already unlocked.
        while (! found && tries < 200)
        {
            tries++;

            string thisCharId = GetRandomLockedCharacter();

            CharacterData thisChar = Series.GetCharacterById(thisCharId);

            if (IsRowUnlocked(thisChar.categoryID))
            {
                charId = thisCharId;
                found = true;
                break;
            }
        }

        return charId;
    }

    public bool IsGrindableUnlocked(string _key)
    {
        if (GameTests.instance.everythingUnlocked)
        {
            return true;
        }

        // Unlocking depends only on whether the key is present; the stored bool is never read.
        return SaveData.instance.myData.unlockedGrindables.ContainsKey(_key);
    }

    public void SelectGrindable(string _key)
    {
        string oldSelection = SaveData.instance.myData.selectedGrindable;
        SaveData.instance.myData.selectedGrindable = _key;

        // The event fires only when the selection actually changes. SelectCharacter and
        // SelectRandomCharacter write the same field without firing it.
        if (_key != oldSelection)
        {
            EventManager.TriggerEvent("NewGrindableSelection");
        }
    }

    public List<string> GetAvailableToPurchaseGrindables()
    {
        List<string> characterDatas = new List<string>();

        List<string> lockedChars = GetLockedCharacters();

        for (int i = 0; i < lockedChars.Count; i++)
        {
            // A locked character can be bought only when its row is unlocked.
            string rowKey = Series.GetCharacterById(lockedChars[i]).categoryID;

            if (IsRowUnlocked(rowKey))
            {
                characterDatas.Add(lockedChars[i]);
            }
        }

        return characterDatas;
    }

    public void SelectCharacter(string _id)
    {
        SaveData.instance.myData.selectedGrindable = _id;
    }

    public void SelectRandomCharacter()
    {
        SaveData.instance.myData.selectedGrindable = GetRandomUnlockedCharacter();
    }

    public string GetSelectedGrindable()
    {
        return SaveData.instance.myData.selectedGrindable;
    }

    public void UnlockGrindable(string _key)
    {
        if (! SaveData.instance.myData.unlockedGrindables.ContainsKey(_key))
        {
            SaveData.instance.myData.unlockedGrindables.Add(_key, true);
        }

        // The counter resets even when the character was already unlocked.
        GameVars.goesSinceUnlockGrindable = 0;
    }

    public bool IsRowUnlocked(string _key)
    {
        if (GameTests.instance.everythingUnlocked)
        {
            return true;
        }

        return SaveData.instance.myData.unlockedRows.ContainsKey(_key);
    }

    public void UnlockRow(string _key)
    {
        if (! SaveData.instance.myData.unlockedRows.ContainsKey(_key))
        {
            SaveData.instance.myData.unlockedRows.Add(_key, true);
        }
    }

    public bool CanAfford(GameCurrency _currency, int _price)
    {
        // A balance equal to the price counts as affordable; for example, 100 SC covers a price of
        // 100.
        return GetCurrency(_currency) >= _price;
    }

    public int GetCurrency(GameCurrency _currency)
    {
        switch(_currency)
        {
            case GameCurrency.SC:
                return SaveData.instance.myData.sc;
            case GameCurrency.HC:
                return SaveData.instance.myData.hc;
            case GameCurrency.XP:
                return SaveData.instance.myData.xp;
            case GameCurrency.Rank:
                return SaveData.instance.myData.rank;

            default:
                // An enum value not handled here returns -1.
                return -1;
        }
    }

    public void SetCurrencyHC50()
    {
        SetCurrency(GameCurrency.HC, 50);
    }

    public void SetCurrency(GameCurrency _currency, int _amount)
    {
        switch(_currency)
        {
            case GameCurrency.SC:
                SaveData.instance.myData.sc = _amount;
                break;
            case GameCurrency.HC:
                SaveData.instance.myData.hc = _amount;
                break;
            case GameCurrency.XP:
                SaveData.instance.myData.xp = _amount;
                break;
            case GameCurrency.Rank:
                SaveData.instance.myData.rank = _amount;
                break;
        }

        // UpdateCurrency fires even for an unhandled currency, and the value is not saved here.
        EventManager.TriggerEvent("UpdateCurrency");
    }

    public void IncrementCurrency(GameCurrency _currency, int _increment)
    {
        // Negative increments subtract. The balance is not checked here; CanAfford is the check
        // before spending.
        switch(_currency)
        {
            case GameCurrency.SC:
                SaveData.instance.myData.sc += _increment;
                break;
            case GameCurrency.HC:
                SaveData.instance.myData.hc += _increment;
                break;
            case GameCurrency.XP:
                SaveData.instance.myData.xp += _increment;
                break;
            case GameCurrency.Rank:
                SaveData.instance.myData.rank += _increment;
                break;
        }

        EventManager.TriggerEvent("UpdateCurrency");
    }

    public int GetGrindStat(GrindStat _stat)
    {
        switch(_stat)
        {
            case GrindStat.Power:

                // A non-zero GameTests level replaces the saved stat for display and logic; the
                // saved stat itself is left unchanged.
                if (GameTests.instance.powerLevel == 0)
                {
                     return SaveData.instance.myData.powerStat;
                }
                else
                {
                    return GameTests.instance.powerLevel;
                }

            case GrindStat.Multiplier:
                
                if (GameTests.instance.earningsLevel == 0)
                {
                    return SaveData.instance.myData.multiplierStat;
                }
                else
                {
                    return GameTests.instance.earningsLevel;
                }

            case GrindStat.Bounce:

                if (GameTests.instance.bounceLevel == 0)
                {
                    return SaveData.instance.myData.bounceStat;
                }
                else
                {
                    return GameTests.instance.bounceLevel;
                }

            case GrindStat.Offline:

                if (GameTests.instance.offlineLevel == 0)
                {
                    return SaveData.instance.myData.offlineStat;
                }
                else
                {
                    return GameTests.instance.offlineLevel;
                }

            // The Key stat is backed by playerLevel.
            case GrindStat.Key:
                if (GameTests.instance.keyLevel == 0)
                {
                    return SaveData.instance.myData.playerLevel;
                }
                else
                {
                    return GameTests.instance.keyLevel;
                }

            case GrindStat.Jump:

                if (GameTests.instance.jumpLevel == 0)
                {
                    return SaveData.instance.myData.jumpStat;
                }
                else
                {
                    return GameTests.instance.jumpLevel;
                }


            default:
                return -1;
        }
    }

    public void SetGrindStat(GrindStat _stat, int _val)
    {
        switch(_stat)
        {
            case GrindStat.Power:
                SaveData.instance.myData.powerStat = _val;
                // LevelChanged fires only for Power in this setter, and nothing here is saved.
                EventManager.TriggerEvent("LevelChanged");
                break;
            case GrindStat.Multiplier:
                SaveData.instance.myData.multiplierStat = _val;
                break;
            case GrindStat.Bounce:
                SaveData.instance.myData.bounceStat = _val;
                break;
            case GrindStat.Offline:
                SaveData.instance.myData.offlineStat = _val;
                break;
            case GrindStat.Key:
                SaveData.instance.myData.playerLevel = _val;
                break;
            case GrindStat.Jump:
                SaveData.instance.myData.jumpStat = _val;
                break;
        }
    }


    public void IncrementGrindStat(GrindStat _stat, int _increment)
    {
        switch(_stat)
        {
            case GrindStat.Power:
                SaveData.instance.myData.powerStat += _increment;

                if (FTUE.IsStep(FTUE_STEP.Upgrade))
                {
                    FTUE.IncrementStep();
                }

                // Logs only when the new value is exactly 10, so going from 9 to 10 logs, but
                // going from 8 to 11 does not.
                if (SaveData.instance.myData.powerStat == 10)
                {
                    AnalyticsManager.instance.LogReachLevelTen();
                }

                if (! SaveData.instance.myData.withPerfectBuff)
                {
                    SaveData.instance.myData.withPerfectBuff = true;
                }

                break;
            case GrindStat.Multiplier:
                SaveData.instance.myData.multiplierStat += _increment;
                break;
            case GrindStat.Bounce:
                SaveData.instance.myData.bounceStat += _increment;
                break;
            case GrindStat.Offline:
                SaveData.instance.myData.offlineStat += _increment;
                break;
            case GrindStat.Jump:
                SaveData.instance.myData.jumpStat += _increment;
                break;
            case GrindStat.Key:
                SaveData.instance.myData.playerLevel += _increment;
                break;
        }

        // Every stat change, whatever its type, fires LevelChanged and saves.
        EventManager.TriggerEvent("LevelChanged");
        SaveData.instance.Save();
    }
}
