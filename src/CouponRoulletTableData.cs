/// <summary>
/// A cell of the coupon roulette (Tables/CouponRoulletData): reward type, gold amount per coupon
/// and chance weight.
/// </summary>
public class CouponRoulletTableData
{
	public int type;
	public long amount;
	public float rate;
}
