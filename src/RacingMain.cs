using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Sorts horses by distance covered, furthest first, giving the live race order.
/// </summary>
internal class cHorseCompare : IComparer<RacingHorse>
{
	public int Compare(RacingHorse x, RacingHorse y)
	{
		if(x.m_fMoveDistance > y.m_fMoveDistance)
			return -1;
		if(x.m_fMoveDistance < y.m_fMoveDistance)
			return 1;
		
		return 0;
	}
}

/// <summary>
/// Sorts by record SPT ascending, smallest first; ties compare equal.
/// </summary>
internal class cHorseRecordCompare : IComparer<RacingHorse>
{
	public int Compare(RacingHorse x, RacingHorse y)
	{
		if(x.m_SimulRecordData.SPT < y.m_SimulRecordData.SPT)
			return -1;
		if(x.m_SimulRecordData.SPT > y.m_SimulRecordData.SPT)
			return 1;
		
		return 0;
	}
}
