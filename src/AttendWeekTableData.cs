/// <summary>
/// A day of the 7-day attendance (Tables/AttendWeekTableData): its reward icon and amount.
/// </summary>
public class AttendWeekTableData
{
	public string spriteName;
	public int rewardValue;
}
