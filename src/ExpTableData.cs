/// <summary>
/// The exp one play gives (Tables/ExpTableData), per game (GameType) and class.
/// </summary>
public class ExpTableData
{
	public int gameIndex;
	public int classIndex;
	public int exp;
}
