/// <summary>
/// One row of the rank list (rank.php 0): point is the money and exp the experience the row
/// shows.
/// </summary>
public class RankData
{
	public string fb_id;
	public string fb_name;
	public string nickName;
	public string locale;
	public int point;
	public double exp;
}
