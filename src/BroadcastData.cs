/// <summary>
/// Holds a file name, a float wait time and an integer type, with no behaviour.
/// </summary>
public class BroadcastData
{
	public string fileName;

	public float waitTime;

	public int type;
}
