/// <summary>
/// A slot symbol (Tables/SlotSymbolTableData): index is the symbol number, reel0..reel2 how many
/// times it stands on each reel strip.
/// </summary>
public class SlotSymbolTableData
{
	public int index;
	public string symbol;
	public int reel0;
	public int reel1;
	public int reel2;
}
