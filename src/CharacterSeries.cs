/*
 * Holds a named group of character categories, starting with an empty list.
 */
using System.Collections.Generic;

public class CharacterSeries
{
    public string name;
    public List<CharacterCategory> categoryList;

    public CharacterSeries()
    {
        categoryList = new List<CharacterCategory>();
    }
}
