/// <summary>
/// The user's progress on one daily mission (uid of the daily table): count done so far and
/// whether its reward was taken.
/// </summary>
public class DailyData
{
	public int uid;
	public int count;
	public bool completed;

	public DailyData(int uid, int count, bool completed)
	{
		this.uid = uid;
		this.count = count;
		this.completed = completed;
	}
}
