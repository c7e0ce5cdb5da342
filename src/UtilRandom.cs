/// <summary>
/// Random numbers of the game logic.
/// </summary>
public class UtilRandom
{
	private static System.Random s_Random = new System.Random();

	/// <summary>
	/// A number from min up to, not including, max.
	/// </summary>
	public static int Next( int min, int max )
	{
		return s_Random.Next( min, max );
	}
}
