/// <summary>
/// A room class (Tables/ClassTableData; uid 0 bronze to 4 diamond): the money it needs and the bets
/// of each game.
/// </summary>
public class ClassTableData
{
	public int uid;
	public string name;
	public int limit;
	public int[] derbyBet;
	public int[] slotBet;
	public int[] baccaratBet;
	public int[] bingoBet;
	public int[] videopokerBet;
}
