/// <summary>
/// Holds the pair of numbers, the game and the secret within it, that names one secret character.
/// </summary>
public class SecretGrindable 
{
	public int gameNum;
	public int secretNum;

	public SecretGrindable(int _gameNum, int _secretNum)
	{
		gameNum = _gameNum;
		secretNum = _secretNum;
	}
}
