using System.Collections.Generic;

/// <summary>
/// One stored bet of a race (saved by UserData under "bet_dat"). type is 1 single, 2 quinella,
/// 3 trio (BettingType); number[0] holds the horse numbers, money the summed stake, betRate the
/// rate the bet was made at.
/// </summary>
public class BettingData
{
	public int raceIndex;
	public int endDate;
	public int type;
	public string betRate;
	public List<List<int>> number;
	public int money;
}
