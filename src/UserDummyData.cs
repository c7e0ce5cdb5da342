/// <summary>
/// The user part of the dummy user file (Tables/UserDummyData, key "data").
/// </summary>
public class UserDummyData
{
	public string gt_id;
	public int cash;
	public long point;
	public double exp;
}
