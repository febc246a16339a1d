/// <summary>
/// Holds an unlocked and total count pair and formats it with the localised "setCount" pattern,
/// with unlocked as {0} and total as {1}.
/// </summary>
public class SeriesStat 
{
	public int unlocked;
	public int total;

    public string GetString()
    {
        return string.Format(LanguageManager.instance.Get("setCount"), unlocked, total);
    }

	public SeriesStat(int _unlocked, int _total)
	{
		unlocked = _unlocked;
		total = _total;
	}

	public SeriesStat()
	{
		
	}
}
