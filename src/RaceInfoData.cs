using System.Collections.Generic;

/// <summary>
/// An entry of RaceData.raceInfo: the entrants of the race, one per horse.
/// </summary>
public class RaceInfoData
{
	public List<RaceInfoCommonData> common;
}
