/// <summary>
/// Play counters sent to the server by SyncGameLog. A field's name is its log key
/// (GameLogManager.log).
/// </summary>
public class LogData
{
	// Class rooms entered
	public long into_bronze_class, into_silver_class, into_gold_class, into_platinum_class, into_diamond_class;

	// Derby
	public long horse_play_count, horse_use_gold, horse_get_gold, horse_win, horse_fail;
	/// <summary>
	/// Each field must stay a public long: GameLogManager.log finds it with GetField by exact name
	/// and unboxes it as long, so another type fails the cast and a renamed field leaves its old
	/// key logging only a warning.
	/// </summary>
	public long horse_single, horse_double, horse_trio, horse_get_gold_single, horse_get_gold_double;
	public long horse_single_win, horse_double_win, horse_trio_win;
	public long horse_bet_index_0, horse_bet_index_1, horse_bet_index_2, horse_bet_index_3, horse_bet_index_4;
	public long horse_betting_play_slot, horse_betting_play_baccarat, horse_betting_play_bingo, horse_betting_play_other_games_count;

	// Slot
	public long slot_play_count, slot_use_gold, slot_get_gold, slot_win, slot_fail;
	/// <summary>
	/// FrameSubSlot counts the double-up here: slot_double when a high-low round opens,
	/// slot_double_win or slot_double_fail on its result, and slot_double_check_out when Collect
	/// pays from HIGHLOW_WIN.
	/// </summary>
	public long slot_double, slot_double_win, slot_double_fail, slot_double_check_out;

	// Baccarat
	public long baccarat_play_count, baccarat_use_gold, baccarat_get_gold, baccarat_win, baccarat_fail;

	// Bingo
	public long bingo_play_count, bingo_use_gold, bingo_get_gold, bingo_win, bingo_fail;
	public long bingo_one_card, bingo_two_card, bingo_three_card, bingo_add_ball, bingo_add_ball_cancel;

	// Video poker
	public long video_poker_win, video_poker_fail, video_poker_double_win, video_poker_double_fail;
	public long video_poker_double_four_win, video_poker_double_four_fail;

	// Roulette
	public long ticket_gacha, ticket_gacha_get_gold, cash_gacha, cash_gacha_get_gold;

	// Ads
	public long view_ad_unity, view_ad_google, view_ad_none, view_ad_fyber;

	// Daily missions
	public long day_mission_0, day_mission_1, day_mission_2, day_mission_3, day_mission_4, day_mission_5, day_mission_6, day_mission_7;
	/// <summary>
	/// These names are also the keys of the JSON that GameLogManager saves under
	/// UserData.LOCAL_GAME_LOG, so counts reload by name after a restart.
	/// </summary>
	public long day_mission_8, day_mission_9, day_mission_10, day_mission_11, day_mission_12, day_mission_13, day_mission_14, day_mission_15;

	// Tutorial
	public long toutorial_start;
}
