using System.Collections.Generic;

/// <summary>
/// The tutorial race file (Tables/TutorialRaceData): {"data":[RaceData, ...]}.
/// </summary>
public class TutorialRaceData
{
	public List<RaceData> data;
}
