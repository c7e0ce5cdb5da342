/// <summary>
/// The bingo payout, as a multiple of the ticket price, by the ball index the bingo came at
/// (Tables/BingoRewardRateData).
/// </summary>
public class BingoRewardRateTableData
{
	public int uid;
	public float rate;
}
