/// <summary>
/// The user's own entry ("me") of a rank list.
/// </summary>
public class MyRankData
{
	public int rank;
	public string fb_name;
}
