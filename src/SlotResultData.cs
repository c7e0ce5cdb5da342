using System.Collections.Generic;

/// <summary>
/// One spin's result, built by SlotMachine.Gernerate: the money won over the lines bet, the
/// winning strip positions of each paying line (line type to one position per reel, left to right)
/// and the pay rows that hit.
/// </summary>
public class SlotResultData
{
	#region Public Property
	public long reward = 0;

	public Dictionary<int, List<int>> correctTileList = new Dictionary<int, List<int>>();

	public List<SlotPayTableData> payTableDataList = new List<SlotPayTableData>();
	#endregion
}
