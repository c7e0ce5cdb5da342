/// <summary>
/// A time bonus (Tables/TimeRewardData; uid 0 coin, 1 mega): recharge seconds and the gold reward
/// per class.
/// </summary>
public class TimeRewardTableData
{
	public int uid;
	public int rechargeTime;
	public int[] reward;
}
