/// <summary>
/// One pooled 3x3 grid of symbols, symbols[reel, row] with row 0 at the top; flag is true when any
/// of its five lines hits a pay row with sign 1.
/// </summary>
public class SlotTileData
{
	#region Public Property
	public bool flag = false;

	public int[,] symbols;
	#endregion
}
