/// <summary>
/// Sound names. Each is the clip's file name under Resources/Sounds; DERBY_CHANGE_HORSE is the
/// prefix of DERBY_CHANGE_HORSE_1..4, so DERBY_CHANGE_HORSE + n names the n-th.
/// </summary>
public class CommonSound
{
	/// <summary>
	/// FrameMainGameRoom.PlayBgm stops this clip on SoundLayer.Bgm before playing it again, so
	/// turning music on while it already plays does not start a second copy.
	/// </summary>
	public const string BGM = "BGM";

	// Slot
	public const string SLOT_BET_CHANGE = "SLOT_BET_CHANGE";
	/// <summary>
	/// Each value here repeats its constant's name letter for letter, so a clip renamed under
	/// Resources/Sounds needs only the string changed, not the name callers use.
	/// </summary>
	public const string SLOT_DOUBLE_CARD_FLIP = "SLOT_DOUBLE_CARD_FLIP";
	public const string SLOT_DOUBLE_LOSE = "SLOT_DOUBLE_LOSE";
	public const string SLOT_DOUBLE_START = "SLOT_DOUBLE_START";
	public const string SLOT_DOUBLE_WIN = "SLOT_DOUBLE_WIN";
	public const string SLOT_LINE_CHANGE = "SLOT_LINE_CHANGE";
	public const string SLOT_LINE_CORRECT = "SLOT_LINE_CORRECT";
	public const string SLOT_REEL_PLAY = "SLOT_REEL_PLAY";
	public const string SLOT_REEL_START = "SLOT_REEL_START";
	public const string SLOT_REEL_STOP = "SLOT_REEL_STOP";

	// Baccarat
	public const string BACCARAT_BET_SELECT = "BACCARAT_BET_SELECT";
	public const string BACCARAT_BET_TABLE = "BACCARAT_BET_TABLE";
	public const string BACCARAT_BOARD_DOWN = "BACCARAT_BOARD_DOWN";
	public const string BACCARAT_BOARD_UP = "BACCARAT_BOARD_UP";
	public const string BACCARAT_WATCH_BUTTON = "BACCARAT_WATCH_BUTTON";
	public const string BACCARAT_CARD_DROP = "BACCARAT_CARD_DROP";
	public const string BACCARAT_CARD_OPEN_FAST = "BACCARAT_CARD_OPEN_FAST";
	public const string BACCARAT_CARD_OPEN_SLOW = "BACCARAT_CARD_OPEN_SLOW";
	public const string BACCARAT_CARD_SHUFFLE = "BACCARAT_CARD_SHUFFLE";
	public const string BACCARAT_STOPWATCH = "BACCARAT_STOPWATCH";
	public const string BACCARAT_VOICE_BANKER_WIN = "BACCARAT_VOICE_BANKER_WIN";
	/// <summary>
	/// The BACCARAT_VOICE clips share a prefix but, unlike DERBY_CHANGE_HORSE, have no prefix
	/// constant, so each is named in full.
	/// </summary>
	public const string BACCARAT_VOICE_BETTING_START = "BACCARAT_VOICE_BETTING_START";
	public const string BACCARAT_VOICE_GAME_START = "BACCARAT_VOICE_GAME_START";
	public const string BACCARAT_VOICE_PLAYER_WIN = "BACCARAT_VOICE_PLAYER_WIN";
	public const string BACCARAT_VOICE_TIE = "BACCARAT_VOICE_TIE";
	public const string BACCARAT_VOICE_TIME_OVER = "BACCARAT_VOICE_TIME_OVER";
	public const string BACCARAT_CANCEL_BET = "BACCARAT_CANCEL_BET";

	// Bingo
	public const string BINGO_SUCCESS = "BINGO_SUCCESS";
	public const string BINGO_DROP_BALL = "BINGO_DROP_BALL";
	public const string BINGO_FAIL = "BINGO_FAIL";
	public const string BINGO_OTHER_COUNT = "BINGO_OTHER_COUNT";
	public const string BINGO_STAMP_SEAL = "BINGO_STAMP_SEAL";
	public const string BINGO_READY = "BINGO_READY";
	public const string BINGO_GO = "BINGO_GO";
	/// <summary>
	/// The ticket select clips count from 1 to 3, not from 0.
	/// </summary>
	public const string BINGO_TICKET_SELECT_1 = "BINGO_TICKET_SELECT_1";
	public const string BINGO_TICKET_SELECT_2 = "BINGO_TICKET_SELECT_2";
	public const string BINGO_TICKET_SELECT_3 = "BINGO_TICKET_SELECT_3";

	// Derby
	public const string DERBY_START = "DERBY_START";
	public const string DERBY_BETTING_CHECK = "DERBY_BETTING_CHECK";
	public const string DERBY_BETTING_COMPLETE = "DERBY_BETTING_COMPLETE";
	public const string DERBY_BETTING_SHOW = "DERBY_BETTING_SHOW";
	/// <summary>
	/// The trailing underscore belongs to the prefix: DERBY_CHANGE_HORSE + 2 gives
	/// "DERBY_CHANGE_HORSE_2", the same string as DERBY_CHANGE_HORSE_2.
	/// </summary>
	public const string DERBY_CHANGE_HORSE = "DERBY_CHANGE_HORSE_";
	/// <summary>
	/// These four are built from the prefix at compile time, so they keep in step if the prefix
	/// string changes.
	/// </summary>
	public const string DERBY_CHANGE_HORSE_1 = DERBY_CHANGE_HORSE + "1";
	public const string DERBY_CHANGE_HORSE_2 = DERBY_CHANGE_HORSE + "2";
	public const string DERBY_CHANGE_HORSE_3 = DERBY_CHANGE_HORSE + "3";
	public const string DERBY_CHANGE_HORSE_4 = DERBY_CHANGE_HORSE + "4";
	/// <summary>
	/// The footstep clips count from 1, like the horse changes, while DERBY_RACE below counts from
	/// 0; neither has a prefix constant, so an index past 4 or 3 names no constant here.
	/// </summary>
	public const string DERBY_RACE_FOOTSTEP_1 = "DERBY_RACE_FOOTSTEP_1";
	public const string DERBY_RACE_FOOTSTEP_2 = "DERBY_RACE_FOOTSTEP_2";
	public const string DERBY_RACE_FOOTSTEP_3 = "DERBY_RACE_FOOTSTEP_3";
	public const string DERBY_RACE_FOOTSTEP_4 = "DERBY_RACE_FOOTSTEP_4";
	public const string DERBY_RACE_0 = "DERBY_RACE_0";
	public const string DERBY_RACE_1 = "DERBY_RACE_1";
	public const string DERBY_RACE_2 = "DERBY_RACE_2";
	public const string DERBY_RACE_3 = "DERBY_RACE_3";
	public const string DERBY_RACE_RESUT = "DERBY_RACE_RESUT";
	public const string DERBY_REFRESH = "DERBY_REFRESH";

	// Common
	public const string COMMON_CLASS_UP = "COMMON_CLASS_UP";
	/// <summary>
	/// The click clips run from 0 to 3, as do the game win clips below, so a number outside 0..3
	/// has no constant in this class.
	/// </summary>
	public const string COMMON_CLICK_0 = "COMMON_CLICK_0";
	public const string COMMON_CLICK_1 = "COMMON_CLICK_1";
	public const string COMMON_CLICK_2 = "COMMON_CLICK_2";
	public const string COMMON_CLICK_3 = "COMMON_CLICK_3";
	public const string COMMON_POPUP_SHOW = "COMMON_POPUP_SHOW";
	public const string COMMON_GET_REWARD = "COMMON_GET_REWARD";
	public const string COMMON_GOLD_UPCOUNT = "COMMON_GOLD_UPCOUNT";
	public const string COMMON_LEVEL_UP = "COMMON_LEVEL_UP";
	public const string COMMON_MENU_SHOW = "COMMON_MENU_SHOW";
	public const string COMMON_HIDE = "COMMON_HIDE";
	public const string COMMON_GAME_WIN_0 = "COMMON_GAME_WIN_0";
	public const string COMMON_GAME_WIN_1 = "COMMON_GAME_WIN_1";
	public const string COMMON_GAME_WIN_2 = "COMMON_GAME_WIN_2";
	public const string COMMON_GAME_WIN_3 = "COMMON_GAME_WIN_3";

	// Roulette
	public const string ROULETTE_PIN = "ROULETTE_PIN";
	public const string ROULETTE_ROLLING = "ROULETTE_ROLLING";
	public const string ROULETTE_START = "ROULETTE_START";
}
