using UnityEngine;

/// <summary>
/// Game rules and constants.
/// </summary>
public class GameDefine
{
	#region Derby
	/// <summary>
	/// Betting on a race is open this many seconds before its endDate.
	/// </summary>
	public const int BETTING_WAIT_TIME = 180;
	/// <summary>
	/// The odds shown are refreshed every this many seconds of the betting time.
	/// </summary>
	public const int BETTING_RATE_REFRESH_TIME = 10;
	/// <summary>
	/// A tutorial race's betting closes this many seconds after it is picked.
	/// </summary>
	public const int TUTORIAL_BETTING_WAIT_SECOND = 30;
	/// <summary>
	/// Most horses in a race (FrameModalRaceDetail shows 14 rows).
	/// </summary>
	public const int MAX_HORSE_COUNT = 14;

	public static readonly Color BETTING_RATE_NORMAL_COLOR = new Color( 0.04f, 0.93f, 0f );
	public static readonly Color BETTING_RATE_LOW_COLOR = new Color( 1f, 0.54f, 0.5f );
	public static readonly Color BETTING_RATE_HIGH_COLOR = new Color( 0.61f, 0.69f, 1f );
	#endregion

	#region Bingo
	/// <summary>
	/// Balls drawn for a round: every number 1..75, in random order.
	/// </summary>
	public const int MAX_BINGO_NUM = 75;
	/// <summary>
	/// Tickets a player can play at once (Ticket0..2).
	/// </summary>
	public const int MAX_BINGO_TICKET = 3;
	/// <summary>
	/// Share of the rival tickets whose bingos end a round.
	/// </summary>
	public const float BINGO_DEADLINE_RATE = 0.1f;
	#endregion

	#region Reward
	public const int FACEBOOK_LINK_REWARD_TICKET = 10;
	public const int FACEBOOK_INVITE_REWARD_TICKET = 1;

	/// <summary>
	/// Refill of a player out of money: at most REFILL_MONEY_COUNT times, REFILL_MONEY_AMOUNT each.
	/// The balance data (allInReward) overwrites both.
	/// </summary>
	public static int REFILL_MONEY_COUNT = 3;
	public static int REFILL_MONEY_AMOUNT = 10000;
	#endregion
}
