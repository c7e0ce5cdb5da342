using System.Collections.Generic;

/// <summary>
/// List helpers.
/// </summary>
public class UtilArray
{
	/// <summary>
	/// Puts the list in random order, in place (Fisher-Yates).
	/// </summary>
	public static void Shuffle<T>( ref List<T> list )
	{
		for( int i = list.Count - 1; i > 0; --i )
		{
			int j = UtilRandom.Next( 0, i + 1 );
			T temp = list[i];
			list[i] = list[j];
			list[j] = temp;
		}
	}
}
