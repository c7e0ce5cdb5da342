/// <summary>
/// A slot pay line (Tables/SlotPayTableData): reel0..reel2 are the symbols each reel must show
/// (-1 any symbol), pay the pay per bet; rows are best first and the first match pays. sign 1
/// marks a big win.
/// </summary>
public class SlotPayTableData
{
	public int index;
	public int reel0;
	public int reel1;
	public int reel2;
	public int pay;
	public int sign;
}
