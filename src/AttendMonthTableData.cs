/// <summary>
/// A day of the 28-day attendance (Tables/AttendMonthTableData): its reward icon and amount.
/// </summary>
public class AttendMonthTableData
{
	public string spriteName;
	public int rewardValue;
}
