/// <summary>
/// PlayerPrefs keys of the play counts per game (UsageCounter) and of the music option.
/// </summary>
public class LOG_KEY
{
	public const string racing = "racing";
	public const string slot = "slot";
	public const string baccaract = "baccaract";
	public const string bingo = "bingo";

	/// <summary>
	/// 1 music on, 2 off; absent means on.
	/// </summary>
	public const string BgmOtion = "bgm_option";
}
