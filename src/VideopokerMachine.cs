using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The video poker engine of FrameSubVideopoker: deals five cards from a shuffled deck, replaces
/// the cards not held, ranks the hand on VideopokerPayTableData and runs the double-up guess.
/// Each state change calls back FrameSubVideopoker.setState, which animates it and moves the money.
/// Pay rows by uid, best first: 0 royal flush, 1 straight flush, 2 four of a kind, 3 full house,
/// 4 flush, 5 straight, 6 three of a kind, 7 two pair, 8 a pair of jacks or better.
/// </summary>
public class VideopokerMachine
{
	#region Public Property
	public static int PLAYER_CARD_COUNT = 5;
	public static int BET_MAX_COUNT = 5;
	public static int CARD_TYPE_COUNT = 4;
	public static int CARD_NUMBER_COUNT = 13;
	public static int DOUBLE_CARD_COUNT = 5;

	public VideopokerState state
	{
		get { return m_state; }
	}

	/// <summary>
	/// [suit, rank - 1]: the hand slot holding that card, or -1.
	/// </summary>
	public int[,] playerCardStateTable = new int[CARD_TYPE_COUNT, CARD_NUMBER_COUNT];
	public int[] playerCardIndexArray = new int[PLAYER_CARD_COUNT];
	public int[] playerHoldStateArray = new int[PLAYER_CARD_COUNT];
	public int[] cardWinStateArray = new int[PLAYER_CARD_COUNT];

	/// <summary>
	/// The suits of the last double cards, newest first (0 clover, 1 diamond, 2 heart, 3 spade).
	/// </summary>
	public int[] doubleCardIndexArray = new int[DOUBLE_CARD_COUNT];
	public int doubleCheckType;

	public VideopokerPayTableData payTableData;
	public long winPaid = 0;

	/// <summary>
	/// The stake is (currentBetIndex + 1) coins of currentBetAmount, the class's base bet.
	/// </summary>
	public int currentBetIndex = 0;
	public long currentBetAmount = 0;
	#endregion

	#region Private Property
	private FrameSubVideopoker m_frame;

	private VideopokerState m_state = VideopokerState.POKER_READY;

	// Cards left to deal, as suit * CARD_NUMBER_COUNT + rank - 1.
	private List<int> m_deck = new List<int>();
	#endregion

	#region Public Function
	public void setData(FrameSubVideopoker frame, int betAmount)
	{
		m_frame = frame;
		currentBetAmount = betAmount;

		clearTable();

		for (int i = 0; i < DOUBLE_CARD_COUNT; ++i)
		{
			doubleCardIndexArray[i] = Random.Range(0, CARD_TYPE_COUNT);
		}

		setState(VideopokerState.POKER_READY);
	}

	public void setState(VideopokerState _state)
	{
		m_state = _state;
		m_frame.setState(_state);
	}

	/// <summary>
	/// Starts a hand from READY, POKER_LOSE or DOUBLE_LOSE: READY first turns the last hand's
	/// cards, win names and board light back, then the new cards are dealt.
	/// </summary>
	public void deal()
	{
		setState(VideopokerState.POKER_READY);

		m_deck.Clear();
		for (int i = 0; i < CARD_TYPE_COUNT * CARD_NUMBER_COUNT; ++i)
		{
			m_deck.Add(i);
		}
		UtilArray.Shuffle(ref m_deck);

		clearTable();

		for (int i = 0; i < PLAYER_CARD_COUNT; ++i)
		{
			playerHoldStateArray[i] = 0;
			cardWinStateArray[i] = 0;
			dealCard(i);
		}

		winPaid = 0;
		payTableData = null;

		setState(VideopokerState.POKER_DEAL);
	}

	/// <summary>
	/// Replaces the cards not held, then scores the hand: POKER_WIN with its pay in winPaid, or
	/// POKER_LOSE.
	/// </summary>
	public void draw()
	{
		for (int i = 0; i < PLAYER_CARD_COUNT; ++i)
		{
			if (playerHoldStateArray[i] != 0)
			{
				continue;
			}

			for (int suit = 0; suit < CARD_TYPE_COUNT; ++suit)
			{
				for (int rank = 0; rank < CARD_NUMBER_COUNT; ++rank)
				{
					if (playerCardStateTable[suit, rank] == i)
					{
						playerCardStateTable[suit, rank] = -1;
					}
				}
			}

			dealCard(i);
		}

		setState(VideopokerState.POKER_DRAW);

		payTableData = checkPay();

		if (payTableData != null)
		{
			winPaid = (long)payTableData.pay * (currentBetIndex + 1) * currentBetAmount;
			setState(VideopokerState.POKER_WIN);
		}
		else
		{
			setState(VideopokerState.POKER_LOSE);
		}
	}

	/// <summary>
	/// The pay row of the hand in playerCardStateTable, or null when it pays nothing; marks the
	/// cards that make the hand in cardWinStateArray.
	/// </summary>
	public VideopokerPayTableData checkPay()
	{
		int[] rankCount = new int[CARD_NUMBER_COUNT];
		int[] suitCount = new int[CARD_TYPE_COUNT];
		int low = CARD_NUMBER_COUNT;
		int high = -1;
		int pairs = 0;
		int pairRank = -1;
		bool trips = false;
		bool quads = false;

		for (int suit = 0; suit < CARD_TYPE_COUNT; ++suit)
		{
			for (int rank = 0; rank < CARD_NUMBER_COUNT; ++rank)
			{
				if (playerCardStateTable[suit, rank] >= 0)
				{
					rankCount[rank]++;
					suitCount[suit]++;
					low = Mathf.Min(low, rank);
					high = Mathf.Max(high, rank);
				}
			}
		}

		for (int rank = 0; rank < CARD_NUMBER_COUNT; ++rank)
		{
			if (rankCount[rank] == 2)
			{
				pairs++;
				pairRank = rank;
			}
			trips |= rankCount[rank] == 3;
			quads |= rankCount[rank] == 4;
		}

		bool flush = false;
		for (int suit = 0; suit < CARD_TYPE_COUNT; ++suit)
		{
			flush |= suitCount[suit] == PLAYER_CARD_COUNT;
		}

		// Ace, 10, jack, queen and king: the ace also closes a straight at the top.
		bool royal = rankCount[0] == 1 && rankCount[9] == 1 && rankCount[10] == 1 && rankCount[11] == 1 && rankCount[12] == 1;
		bool straight = pairs == 0 && !trips && !quads && (high - low == PLAYER_CARD_COUNT - 1 || royal);

		int hand = -1;
		bool allCards = false;

		if (straight && flush)
		{
			hand = royal ? 0 : 1;
			allCards = true;
		}
		else if (quads)
			hand = 2;
		else if (trips && pairs == 1)
		{
			hand = 3;
			allCards = true;
		}
		else if (flush)
		{
			hand = 4;
			allCards = true;
		}
		else if (straight)
		{
			hand = 5;
			allCards = true;
		}
		else if (trips)
			hand = 6;
		else if (pairs == 2)
			hand = 7;
		else if (pairs == 1 && (pairRank == 0 || pairRank >= 10))
			hand = 8;

		for (int suit = 0; suit < CARD_TYPE_COUNT; ++suit)
		{
			for (int rank = 0; rank < CARD_NUMBER_COUNT; ++rank)
			{
				int slot = playerCardStateTable[suit, rank];
				if (slot >= 0)
				{
					cardWinStateArray[slot] = (hand >= 0 && (allCards || rankCount[rank] >= 2)) ? 1 : 0;
				}
			}
		}

		return MgrTable.GetList<VideopokerPayTableData>().Find(data => data.uid == hand);
	}

	public int getPlayerHoldStateCount()
	{
		int count = 0;
		for (int i = 0; i < PLAYER_CARD_COUNT; ++i)
		{
			count += playerHoldStateArray[i];
		}
		return count;
	}

	public string getInfoCardStateTable()
	{
		string info = string.Empty;
		for (int suit = 0; suit < CARD_TYPE_COUNT; ++suit)
		{
			for (int rank = 0; rank < CARD_NUMBER_COUNT; ++rank)
			{
				info += (playerCardStateTable[suit, rank] < 0) ? "." : playerCardStateTable[suit, rank].ToString();
			}
			info += "\n";
		}
		return info;
	}

	/// <summary>
	/// Pays the win: FrameSubVideopoker credits winPaid on POKER_READY.
	/// </summary>
	public void payout()
	{
		setState(VideopokerState.POKER_READY);
	}

	public void doubleGame()
	{
		setState(VideopokerState.DOUBLE_READY);
	}

	/// <summary>
	/// guess: 0 clover, 1 diamond, 2 heart, 3 spade (the suit pays 4 times), 4 red, 5 black (the
	/// colour pays 2 times). A wrong guess loses the win.
	/// </summary>
	public void checkDouble(int guess)
	{
		doubleCheckType = Random.Range(0, CARD_TYPE_COUNT);
		bool red = doubleCheckType == 1 || doubleCheckType == 2;

		if (guess == doubleCheckType)
			winPaid *= 4;
		else if ((guess == 4 && red) || (guess == 5 && !red))
			winPaid *= 2;
		else
			winPaid = 0;

		if (guess < CARD_TYPE_COUNT)
		{
			GameLogManager.instance.log(winPaid > 0 ? "video_poker_double_four_win" : "video_poker_double_four_fail");
		}

		for (int i = DOUBLE_CARD_COUNT - 1; i > 0; --i)
		{
			doubleCardIndexArray[i] = doubleCardIndexArray[i - 1];
		}
		doubleCardIndexArray[0] = doubleCheckType;

		setState(VideopokerState.DOUBLE_CHECK);
		setState(winPaid > 0 ? VideopokerState.DOUBLE_WIN : VideopokerState.DOUBLE_LOSE);
	}
	#endregion

	#region Private Function
	private void clearTable()
	{
		for (int suit = 0; suit < CARD_TYPE_COUNT; ++suit)
		{
			for (int rank = 0; rank < CARD_NUMBER_COUNT; ++rank)
			{
				playerCardStateTable[suit, rank] = -1;
			}
		}
	}

	private void dealCard(int slot)
	{
		int card = m_deck[m_deck.Count - 1];
		m_deck.RemoveAt(m_deck.Count - 1);

		int suit = card / CARD_NUMBER_COUNT;
		int rank = card % CARD_NUMBER_COUNT;

		playerCardStateTable[suit, rank] = slot;
		playerCardIndexArray[slot] = CARD_SETTING.getIndex(suit, rank + 1);
	}
	#endregion
}
