/// <summary>
/// How often a card number (1 to 13) is the open card of a high-low round that ends in a win, a
/// loss or a tie (Tables/SlotDoubleCardTableData).
/// </summary>
public class SlotDoubleCardTableData
{
	public int number;
	public int win;
	public int lose;
	public int tie;
}
