/// <summary>
/// A video poker hand (Tables/VideopokerPayTableData) and its pay per bet unit.
/// </summary>
public class VideopokerPayTableData
{
	public int uid;
	public string name;
	public int pay;
}
