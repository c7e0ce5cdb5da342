using System.Collections.Generic;

/// <summary>
/// One race as the server's race list and the race data files give it. endDate is the server
/// second when its betting closes and the race starts; the window before it is BETTING_WAIT_TIME
/// long. raceInfo[0].common and recoded hold one entry per horse (horseEntryCount).
/// </summary>
public class RaceData
{
	public int idx;
	public int distance;
	public int endDate;
	public int horseEntryCount;
	public bool isTutorial;
	public bool isHint;
	public List<RaceInfoData> raceInfo;
	public List<SimulatorRecodedData> recoded;
	public RaceDividendData dividend;
	public RaceResultData result;
}
