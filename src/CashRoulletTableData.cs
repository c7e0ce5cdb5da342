/// <summary>
/// A cell of the cash roulette (Tables/CashRoulletData): reward type, gold amount and chance
/// weight.
/// </summary>
public class CashRoulletTableData
{
	public int type;
	public long amount;
	public float rate;
}
