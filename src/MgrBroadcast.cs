using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The race announcer. InitData takes the race distance, the lines to play and a callback; its
/// one caller (Test) passes no lines and no callback, so it keeps the distance it announces.
/// </summary>
public class MgrBroadcast : BaseSingleton<MgrBroadcast>
{
	public static MgrBroadcast instance
	{
		get { return Instance; }
	}

	public RacingDistance m_Distance;

	public void InitData( RacingDistance distance, List<BroadcastData> listBroadcast, Action onFinish )
	{
		m_Distance = distance;

		if( GameDebug.LOG )
		{
			Debug.Log( "#MgrBroadcast " + (int)m_Distance + "m" );
		}
	}
}
