/// <summary>
/// A row of a bet view (single, double, trio) whose odds move with the betting window.
/// </summary>
public interface IBetRateRow
{
	float UpdateBetRate(double passRate);

	void SetBetRateStatus(int type, bool flicker);
}
