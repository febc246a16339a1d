/*
 * Sorts character categories into four grindable types, one per collection page, and answers
 * unlock and random-pick queries over them. GrindablePages.Init fills index (category ID to type)
 * and lists (type to category IDs in the order added); SetSecrets fills secretList from Series
 * characters. These must run before the lookups that use the tables. The queries join these tables
 * with Series category data and InventoryManager unlock state to count unlocked characters or
 * complete sets, list locked non-secret characters, and choose characters for prizes.
 * GrindablePageImage uses these counts to caption a page.
 */
using System.Collections.Generic;
using UnityEngine;

public class GrindablePage
{
    public GrindableType grindableType;
    public List<CharacterCategory> categories;
}

public class GrindablePageImage : MonoBehaviour
{
    public GrindableUI displayedGrindable;
    public UnityEngine.UI.Text myText;
    public SVGImage bgImage;
    public List<Sprite> bgSprites;

    GrindableType myType;

    public void Init(int _pageNum, string characterID)
    {

        // Page numbers 0 to 3 map to the four types in page order; any other number leaves myType
        // unchanged, and bgSprites must still have an entry at that index.
        switch (_pageNum)
        {
            case 0: myType = GrindableType.Common; break;
            case 1: myType = GrindableType.Uncommon; break;
            case 2: myType = GrindableType.Heroes; break;
            case 3: myType = GrindableType.Legendary; break;
        }

        bgImage.sprite = bgSprites[_pageNum];

        SeriesStat sets = GrindablePages.GetSetsStat(myType);
        // The localized template receives the page name and the complete-set count text from the
        // SeriesStat.
        string str = string.Format(LanguageManager.instance.Get("{0} Sets ({1})"), GrindablePages.GetPageName(myType), sets.GetString());
        myText.text = str;



        CharacterData cd = Series.GetCharacterById(characterID);
        displayedGrindable.Init(cd, true);
        // The displayed character is shrunk to 65% of its size.
        displayedGrindable.transform.localScale = Vector2.one * 0.65f;
    }
}

public static class GrindablePages
{
    /// <summary>
    /// Category ID to type. AddCategory uses Dictionary.Add, so listing the same category ID twice
    /// in Init throws.
    /// </summary>
    public static Dictionary<string, GrindableType> index;
    /// <summary>
    /// Type to category IDs, in the order Init adds them; GetPageList keeps that order.
    /// </summary>
    public static Dictionary<GrindableType, List<string>> lists;
    /// <summary>
    /// Maps a key written as game number, underscore, secret number to a character ID; it stays
    /// null until SetSecrets runs.
    /// </summary>
    public static Dictionary<string, string> secretList;

    /// <summary>
    /// Both dictionaries are created anew, so calling this again resets the grouping instead of
    /// adding to it.
    /// </summary>
    public static void Init()
    {
        index = new Dictionary<string, GrindableType>();
        lists = new Dictionary<GrindableType, List<string>>();

        // Every type's list must exist before AddCategory, which indexes lists[_type] directly.
        lists.Add(GrindableType.Common, new List<string>());
        lists.Add(GrindableType.Uncommon, new List<string>());
        lists.Add(GrindableType.Heroes, new List<string>());
        lists.Add(GrindableType.Legendary, new List<string>());

        // Common Grindables

        AddCategory("0_0", GrindableType.Common);
        AddCategory("0_2", GrindableType.Common);
        AddCategory("0_3", GrindableType.Common);
        AddCategory("0_6", GrindableType.Common);
        AddCategory("0_8", GrindableType.Common);
        AddCategory("0_12", GrindableType.Common);
        AddCategory("0_13", GrindableType.Common);
        AddCategory("1_0", GrindableType.Common);
        AddCategory("1_2", GrindableType.Common);
        AddCategory("1_13", GrindableType.Common);
        AddCategory("2_0", GrindableType.Common);
        AddCategory("2_1", GrindableType.Common);
        AddCategory("2_5", GrindableType.Common);
        AddCategory("2_8", GrindableType.Common);
        AddCategory("2_9", GrindableType.Common);
        AddCategory("2_10", GrindableType.Common);
        AddCategory("2_13", GrindableType.Common);
        AddCategory("2_12", GrindableType.Common);
        AddCategory("1_4", GrindableType.Common);
        AddCategory("1_5", GrindableType.Common);
        AddCategory("1_12", GrindableType.Common);
        AddCategory("2_2", GrindableType.Common);
        AddCategory("4_0", GrindableType.Common);
        AddCategory("4_1", GrindableType.Common);
        AddCategory("4_5", GrindableType.Common);
        AddCategory("4_6", GrindableType.Common);
        AddCategory("4_7", GrindableType.Common);
        AddCategory("4_8", GrindableType.Common);
        AddCategory("4_10", GrindableType.Common);
        AddCategory("4_11", GrindableType.Common);
        AddCategory("1_11", GrindableType.Common);

        // Uncommon Grindables

        AddCategory("0_1", GrindableType.Uncommon);
        AddCategory("0_4", GrindableType.Uncommon);
        AddCategory("0_7", GrindableType.Uncommon);
        AddCategory("0_9", GrindableType.Uncommon);
        AddCategory("0_10", GrindableType.Uncommon);
        AddCategory("0_11", GrindableType.Uncommon);
        AddCategory("1_3", GrindableType.Uncommon);
        AddCategory("1_7", GrindableType.Uncommon);
        AddCategory("1_15", GrindableType.Uncommon);
        AddCategory("2_4", GrindableType.Uncommon);
        AddCategory("2_6", GrindableType.Uncommon);
        AddCategory("2_3", GrindableType.Uncommon);
        AddCategory("3_0", GrindableType.Uncommon);
        AddCategory("4_4", GrindableType.Uncommon);
        AddCategory("4_15", GrindableType.Uncommon);
        AddCategory("4_12", GrindableType.Uncommon);
        AddCategory("4_13", GrindableType.Uncommon);
        AddCategory("2_11", GrindableType.Uncommon);

        // Heroes Grindables

        AddCategory("0_5", GrindableType.Heroes);
        AddCategory("0_14", GrindableType.Heroes);
        AddCategory("0_15", GrindableType.Heroes);
        AddCategory("1_1", GrindableType.Heroes);
        AddCategory("4_2", GrindableType.Heroes);

        // Legendary Grindables

        AddCategory("1_9", GrindableType.Legendary);
        AddCategory("4_14", GrindableType.Legendary);
        AddCategory("1_10", GrindableType.Legendary);
        AddCategory("1_6", GrindableType.Legendary);
        AddCategory("1_8", GrindableType.Legendary);
        AddCategory("1_14", GrindableType.Legendary);
        AddCategory("2_7", GrindableType.Legendary);
        AddCategory("2_14", GrindableType.Legendary);
        AddCategory("2_15", GrindableType.Legendary);
        AddCategory("3_1", GrindableType.Legendary);
        AddCategory("3_2", GrindableType.Legendary);
        AddCategory("4_3", GrindableType.Legendary);
        AddCategory("4_9", GrindableType.Legendary);
    }

    /// <summary>
    /// Checks secret numbers 1 to 4 for the given game, so the result is between 0 and 4: if only
    /// secrets 1 and 3 are unlocked, it returns 2.
    /// </summary>
    public static int GetSecretUnlockCount(int _gameNum)
    {
        int return_num = 0;
        if (IsSecretGrindableUnlocked(_gameNum, 1))
        {
            return_num += 1;
        }

        if (IsSecretGrindableUnlocked(_gameNum, 2))
        {
            return_num += 1;
        } 
        
        if (IsSecretGrindableUnlocked(_gameNum, 3))
        {
            return_num += 1;
        }

        if (IsSecretGrindableUnlocked(_gameNum, 4))
        {
            return_num += 1;
        }
        return return_num;
    }

    public static bool IsSecretGrindableUnlocked(int _gameNum, int _secretNum)
    {
        string id = GetSecretGrindableID(_gameNum, _secretNum);
        return InventoryManager.instance.IsGrindableUnlocked(id);
    }

    public static string GetSecretGrindableID(int _gameNum, int _secretNum)
    {
        // The key uses the same format as SetSecrets: game 2, secret 3 gives "2_3".
        string key = _gameNum + "_" + _secretNum;

        if (secretList.ContainsKey(key))
        {
            return secretList[key];
        }
        else
        {
            // When no character holds that slot, an empty ID is returned rather than throwing.
            return "";
        }
    }

    public static void SetSecrets()
    {
        secretList = new Dictionary<string, string>();
        for (int i = 0; i < Series.characterIds.Count; i++)
        {
            CharacterData charData = Series.GetCharacterById(Series.characterIds[i]);
            // A secretGameNumber of -1 marks an ordinary character. Two characters with the same
            // game and secret pair would make Add throw.
            if (charData.secretGameNumber != -1)
            {
                secretList.Add(charData.secretGameNumber + "_" + charData.secretNumber, charData.id);
            }
        }
    }

    static void AddCategory(string _id, GrindableType _type)
    {
        index.Add(_id, _type);
        lists[_type].Add(_id);
    }

    public static SeriesStat GetUnlockedCount(GrindableType _type)
    {
        SeriesStat stat = new SeriesStat();
        // The total assumes four characters per category: the five Heroes categories give 20. The
        // unlocked count walks each category's actual character array.
        stat.total = lists[_type].Count * 4;
        stat.unlocked = 0;
        for (int i = 0; i < lists[_type].Count; i++)
        {
            CharacterCategory characterCategory = Series.GetCategory(lists[_type][i]);
            for (int j = 0; j < characterCategory.characters.Length; j++)
            {
                if (InventoryManager.instance.IsGrindableUnlocked(characterCategory.characters[j].id))
                {
                    stat.unlocked++;
                }
            }
        }
        return stat;
    }

    public static List<string> GetLockedCharacters(GrindableType _type)
    {
        List<string> locked = new List<string>();
        for (int i = 0; i < lists[_type].Count; i++)
        {
            CharacterCategory characterCategory = Series.GetCategory(lists[_type][i]);
            for (int j = 0; j < characterCategory.characters.Length; j++)
            {
                // Secret characters are left out even when locked.
                if (!InventoryManager.instance.IsGrindableUnlocked(characterCategory.characters[j].id) && characterCategory.characters[j].secretGameNumber == -1)
                {
                    locked.Add(characterCategory.characters[j].id);
                }
            }
        }
        return locked;
    }

    public static List<string> GetLockedGrindablesFromActiveSet()
    {
        List<string> ids = new List<string>();

        // Only the category of the active character is scanned.
        CharacterCategory characterCategory = Series.GetCategory(GameVars.activeCharacterData.categoryID);
        for (int j = 0; j < characterCategory.characters.Length; j++)
        {
            if (!InventoryManager.instance.IsGrindableUnlocked(characterCategory.characters[j].id) && characterCategory.characters[j].secretGameNumber == -1)
            {
                ids.Add(characterCategory.characters[j].id);
            }
        }

        return ids;
    }

    /// <summary>
    /// Fills the prize list in priority order. It takes first the first locked non-secret character
    /// of the active set, then characters from shuffled open sets, then random picks by chance.
    /// Each stage stops once _amountRequired is reached.
    /// </summary>
    public static List<string> GetGrindableIDsForPrizes(int _amountRequired)
    {
        List<string> ids = new List<string>();

        List<string> activeSetIds = GetLockedGrindablesFromActiveSet();
        if (activeSetIds.Count > 0)
        {
            ids.Add(activeSetIds[0]);
        }

        List<string> openSetIdsShuffled = GetGrindablesFromOpenSets();
        LD.ShuffleList(openSetIdsShuffled);
        for (int i = 0; i < openSetIdsShuffled.Count; i++)
        {
            string str = openSetIdsShuffled[i];
            if (!LD.DoesListContain(ids, str) && ids.Count < _amountRequired)
            {
                ids.Add(str);
            }

            // This stops the scan as soon as the list is full.
            if (ids.Count == _amountRequired)
            {
                break;
            }
        }

        if (ids.Count < _amountRequired)
        {
            int needed = _amountRequired - ids.Count;
            // At most 100 random draws are made, and "-1" marks a draw that found nothing, so the
            // result can still be shorter than _amountRequired.
            for (int i = 0; i < 100 && needed > 0; i++)
            {
                string str = GetRandomCharacterByChance();
                if (!LD.DoesListContain(ids, str) && str != "-1")
                {
                    InventoryManager.instance.IsGrindableUnlocked(str);
                    ids.Add(str);
                    needed--;
                }
            }
        }

        return ids;
    }

    public static List<string> GetGrindablesFromOpenSets()
    {
        List<CharacterCategory> categories = new List<CharacterCategory>();
        // A set counts as open when Series.GetSetStat reports at least one unlocked character in
        // it.
        foreach(KeyValuePair<string, CharacterCategory> keyPair in Series.characterCategories)
        {
            if (Series.GetSetStat(keyPair.Value.id).unlocked > 0)
            {
                categories.Add(keyPair.Value);
            }
        }

        List<string> locked = new List<string>();
        for (int i = 0; i < categories.Count; i++)
        {
            CharacterCategory characterCategory = categories[i];
            for (int j = 0; j < characterCategory.characters.Length; j++)
            {
                if (!InventoryManager.instance.IsGrindableUnlocked(characterCategory.characters[j].id) && characterCategory.characters[j].secretGameNumber == - 1)
                {
                    locked.Add(characterCategory.characters[j].id);
                }
            }
        }
        return locked;
    }

    /// <summary>
    /// Returns null when nothing in the type is locked; the int Random.Range upper bound is
    /// exclusive, so every index can be chosen.
    /// </summary>
    public static string GetRandomLockedCharacter(GrindableType _type)
    {
        string str = "";
        List<string> locked = GetLockedCharacters(_type);
        if (locked.Count > 1)
        {
            str = locked[Random.Range(0, locked.Count)];
        }
        else if (locked.Count == 1)
        {
            str = locked[0];
        }
        else
        {
            str = null;
        }
        return str;
    }

    /// <summary>
    /// Each later type is reached only when every earlier FlipACoin call returns false, so
    /// Legendary needs three false results in a row.
    /// </summary>
    public static GrindableType GetRandomType()
    {
        GrindableType type = GrindableType.Common;
        if (LD.FlipACoin())
        {
            type = GrindableType.Common;
        }
        else if (LD.FlipACoin())
        {
            type = GrindableType.Uncommon;
        }
        else if (LD.FlipACoin())
        {
            type = GrindableType.Heroes;
        }
        else
        {
            type = GrindableType.Legendary;
        }
        return type;
    }

    /// <summary>
    /// The whole character array is scanned with no early exit; the result is true if any ID
    /// matches.
    /// </summary>
    public static bool IsGrindableInActiveSet(string _id)
    {
        bool return_bool = false;

        CharacterCategory characterCategory = Series.GetCategory(GameVars.activeCharacterData.categoryID);
        for (int j = 0; j < characterCategory.characters.Length; j++)
        {
            if(characterCategory.characters[j].id == _id)
            {
                return_bool = true;
            }
        }

        return return_bool;
    }

    /// <summary>
    /// Tries up to 100 times to get a random type, take a random locked character of it, and keep
    /// it if it is not a secret. If no try succeeds, it returns "-1".
    /// </summary>
    public static string GetRandomCharacterByChance()
    {
        string str = "-1";
        for (int i = 0; str == "-1"; i++)
        {

            if (i >= 100)
            {
                break;
            }

            string id = GetRandomCharacter(GetRandomType());
            CharacterData cd = Series.GetCharacterById(id);

            if (cd.secretGameNumber == -1)
            {
                str = id;
                  
            }
        }
        return str;
    }

    /// <summary>
    /// Makes at most 100 attempts, keeping only IDs not already in the list, so the result can hold
    /// fewer than _amountRequired IDs.
    /// </summary>
    public static List<string> GetRandomCharactersByChance(int _amountRequired)
    {
        List<string> new_ids = new List<string>();
        for (int i = 0; new_ids.Count < _amountRequired; i++)
        {
            if(i >= 100)
            {
                break;
            }

            string id = GetRandomCharacterByChance();
            bool is_new_id = true;

            for (int j = 0; j < new_ids.Count; j++)
            {
                if (id == new_ids[j])
                {
                    is_new_id = false;
                }
            }

            if (is_new_id)
            {
                new_ids.Add(id);
            }
        }

        return new_ids;
    }

    /// <summary>
    /// Unlike GetLockedCharacters, this keeps secret characters; GetRandomCharacterByChance filters
    /// them after the pick. It returns "-1" when the type has nothing locked.
    /// </summary>
    public static string GetRandomCharacter(GrindableType _type)
    {
        List<string> locked = new List<string>();
        for (int i = 0; i < lists[_type].Count; i++)
        {
            CharacterCategory characterCategory = Series.GetCategory(lists[_type][i]);
            for (int j = 0; j < characterCategory.characters.Length; j++)
            {
                if (!InventoryManager.instance.IsGrindableUnlocked(characterCategory.characters[j].id))
                {
                    locked.Add(characterCategory.characters[j].id);
                }
            }
        }
        if (locked.Count > 1)
        {
            return locked[Random.Range(0, locked.Count)];
        }
        else if (locked.Count == 1)
        {
            return locked[0];
        }
        else
        {
            return "-1";
        }
    }

    /// <summary>
    /// Picks from every character of the type, locked or not, and returns "-1" only when the type
    /// has no characters.
    /// </summary>
    public static string GetRandomCharacterFromType(GrindableType _type)
    {
        List<string> all_in_type = new List<string>();
        for (int i = 0; i < lists[_type].Count; i++)
        {
            CharacterCategory characterCategory = Series.GetCategory(lists[_type][i]);
            for (int j = 0; j < characterCategory.characters.Length; j++)
            {
                all_in_type.Add(characterCategory.characters[j].id);
            }
        }
        if (all_in_type.Count > 1)
        {
            return all_in_type[Random.Range(0, all_in_type.Count)];
        }
        else if (all_in_type.Count == 1)
        {
            return all_in_type[0];
        }
        else
        {
            return "-1";
        }
    }

    /// <summary>
    /// Resolves each category ID of the type through Series, in the order Init added them.
    /// </summary>
    public static List<CharacterCategory> GetPageList(GrindableType _type)
    {
        List<CharacterCategory> newList = new List<CharacterCategory>();
        for (int i = 0; i < lists[_type].Count; i++)
        {
            CharacterCategory characterCategory = Series.GetCategory(lists[_type][i]);
            newList.Add(characterCategory);
        }

        return newList;
    }

    /// <summary>
    /// A set counts as complete only when exactly four of its characters are unlocked. The total is
    /// the number of categories, so Heroes with three full sets gives 3 of 5.
    /// </summary>
    public static SeriesStat GetSetsStat(GrindableType _type)
    {
        SeriesStat newStat = new SeriesStat();
        List<CharacterCategory> pageList = GetPageList(_type);
        int completeSets = 0;
        for (int i = 0; i < pageList.Count; i++)
        {
            int current = 0;
            for (int j = 0; j < pageList[i].characters.Length; j++)
            {
                if (InventoryManager.instance.IsGrindableUnlocked(pageList[i].characters[j].id))
                {
                    current++;
                }
            }

            if (current == 4)
            {
                completeSets += 1;
            }
        }
        newStat.total = pageList.Count;
        newStat.unlocked = completeSets;
        return newStat;
    }

    /// <summary>
    /// These English strings act as keys for LanguageManager, which returns the localized page
    /// title.
    /// </summary>
    public static string GetPageName(GrindableType _type)
    {
        string str = "";
        switch (_type)
        {
            case GrindableType.Common: str = "Classic Grindables"; break;
            case GrindableType.Uncommon: str = "Pretty but dumb"; break;
            case GrindableType.Heroes: str = "A bit rare"; break;
            case GrindableType.Legendary: str = "Lucky pup"; break;
        }

        return LanguageManager.instance.Get(str);
    }

    /// <summary>
    /// Sums the complete and total set counts of all four pages.
    /// </summary>
    public static SeriesStat GetAllSetsStat()
    {
        SeriesStat newStat = new SeriesStat();
        SeriesStat common = GetSetsStat(GrindableType.Common);
        SeriesStat uncommon = GetSetsStat(GrindableType.Uncommon);
        SeriesStat heroes = GetSetsStat(GrindableType.Heroes);
        SeriesStat legendary = GetSetsStat(GrindableType.Legendary);

        newStat.unlocked += common.unlocked;
        newStat.unlocked += uncommon.unlocked;
        newStat.unlocked += heroes.unlocked;
        newStat.unlocked += legendary.unlocked;

        newStat.total += common.total;
        newStat.total += uncommon.total;
        newStat.total += heroes.total;
        newStat.total += legendary.total;

        return newStat;
    }

    /// <summary>
    /// Reads the type stored on the character itself; unknown character IDs fall back to Common.
    /// </summary>
    public static GrindableType GetTypeByCharacterID(string _id)
    {
        if (Series.characterDictionary.ContainsKey(_id))
        {
            return Series.characterDictionary[_id].myType;
        }
        else
        {
            return GrindableType.Common;
        }
    }

    /// <summary>
    /// Looks up a category ID, not a character ID, in index; unknown IDs fall back to Common.
    /// </summary>
    public static GrindableType GetType(string _id)
    {
        if (index.ContainsKey(_id))
        {
            return index[_id];
        }
        else
        {
            return GrindableType.Common;
        }
    }
}
