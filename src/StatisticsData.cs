using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Play counts per game kind kept on this device (PlayerPrefs under the LOG_KEY keys, which
/// UsageCounter writes).
/// </summary>
public class StatisticsData : BaseSingleton<StatisticsData>
{
	public Dictionary<string, int> m_dicPlayCount = new Dictionary<string, int>();

	public void LoadClientData()
	{
		string[] keys = new string[] { LOG_KEY.racing, LOG_KEY.slot, LOG_KEY.baccaract, LOG_KEY.bingo };
		foreach( string key in keys )
		{
			m_dicPlayCount[key] = PlayerPrefs.GetInt( key, 0 );
			if( GameDebug.LOG )
			{
				Debug.Log( "#StatisticsData " + key + ": " + m_dicPlayCount[key] );
			}
		}
	}
}
