/*
 * The save slots GameTests can pick for SaveData; the name is the identifier of the save file.
 */
public enum SaveFile
{
    Main,
    Test1,
    Test2
}
