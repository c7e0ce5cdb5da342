/// <summary>
/// The 52-card deck. generateCards numbers the cards once: suit 0..3 by rank 1 (ace) to 13 (king),
/// so a card's index is suit * RANK_COUNT + rank - 1.
/// </summary>
public class CARD_SETTING
{
	public const int SUIT_COUNT = 4;
	public const int RANK_COUNT = 13;

	private static int[,] s_CardIndex;

	public static void generateCards()
	{
		s_CardIndex = new int[SUIT_COUNT, RANK_COUNT];
		for( int suit = 0; suit < SUIT_COUNT; ++suit )
		{
			for( int rank = 0; rank < RANK_COUNT; ++rank )
			{
				s_CardIndex[suit, rank] = suit * RANK_COUNT + rank;
			}
		}
	}

	/// <summary>
	/// The index of the card of suit (0..3) and rank (1..13).
	/// </summary>
	public static int getIndex( int suit, int rank )
	{
		return s_CardIndex[suit, rank - 1];
	}
}
