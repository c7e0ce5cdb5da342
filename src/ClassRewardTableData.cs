/// <summary>
/// The coupons an ad view gives, per class uid (Tables/ClassRewardData).
/// </summary>
public class ClassRewardTableData
{
	public int uid;
	public int count;
}
