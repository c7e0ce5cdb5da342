/// <summary>
/// A daily mission (Tables/DailyTableData): count plays to do, the reward (rewardType 0 cash, 1
/// gold, 2 ticket), the view its move button opens (ENTER_VIEW_TYPE) and its StringTable text.
/// </summary>
public class DailyTableData
{
	public int uid;
	public int count;
	public int rewardType;
	public int rewardCount;
	public int active;
	public int enterViewType;
	public string stringTable;
}
