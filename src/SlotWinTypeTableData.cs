/// <summary>
/// A row of Tables/SlotWinTypeTableData.
/// </summary>
public class SlotWinTypeTableData
{
	public int uid;
}
