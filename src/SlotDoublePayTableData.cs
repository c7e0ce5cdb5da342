/// <summary>
/// The high-low odds after uid straight wins (Tables/SlotDoublePayTableData): chances of win, lose
/// and tie, 0 to 1.
/// </summary>
public class SlotDoublePayTableData
{
	public int uid;
	public float win;
	public float lose;
	public float tie;
}
