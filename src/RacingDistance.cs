/// <summary>
/// Race distances, valued in metres.
/// </summary>
public enum RacingDistance
{
	DISTANCE1400 = 1400,
}
