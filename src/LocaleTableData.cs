/// <summary>
/// A row of Tables/LocaleTableData.
/// </summary>
public class LocaleTableData
{
	public int uid;
}
