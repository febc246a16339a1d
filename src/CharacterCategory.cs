/*
 * Serializable data for one group of characters, with a name, id, type, secret flag and a default
 * of four character slots that Contains searches by id.
 */
using UnityEngine;

[System.Serializable]
public class CharacterCategory
{
    public string name;
    public string id;
    public bool hasSecret = false;
    public GrindableType myType;
    public CharacterData[] characters;
    public CharacterCategory()
    {
        // Four empty slots by default; serialized data can replace the array with one of another
        // length.
        characters = new CharacterData[4];
    }

    /// <summary>
    /// Scans the slots in order and stops at the first id match; it returns false when no slot
    /// matches.
    /// </summary>
    public bool Contains(string _id)
    {
        bool does = false;
        for(int i=0; i<characters.Length; i++)
        {
            if (characters[i].id == _id)
            { 
                does = true;break; 
            }
        }
        return does;
    }
}
