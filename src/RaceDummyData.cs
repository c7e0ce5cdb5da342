using System.Collections.Generic;

/// <summary>
/// The race data file (Tables/RaceDummyData): {"serverTime":..., "data":[RaceData, ...]}.
/// </summary>
public class RaceDummyData
{
	public int serverTime;
	public List<RaceData> data;
}
