/// <summary>
/// A rate curve of the derby odds (Tables/BettingRateTableData): the factors the shown odds follow
/// over the betting time.
/// </summary>
public class BettingRateTableData
{
	public string[] rateArray;
}
