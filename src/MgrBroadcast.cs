using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The race announcer. InitData takes the race distance and the lines to play (BroadcastData: the
/// sound's file name and the seconds to wait before it); the lines play in order on the Simulation
/// layer and onFinish runs after the last.
/// </summary>
public class MgrBroadcast : MonoBehaviour
{
	private static MgrBroadcast s_Instance = null;

	public static MgrBroadcast instance
	{
		get
		{
			if( s_Instance == null )
			{
				s_Instance = FindObjectOfType( typeof( MgrBroadcast ) ) as MgrBroadcast;
			}

			if( s_Instance == null )
			{
				GameObject go = new GameObject( "MgrBroadcast" );
				s_Instance = go.AddComponent<MgrBroadcast>();
			}
			return s_Instance;
		}
	}

	public RacingDistance m_Distance;

	private List<BroadcastData> m_listBroadcast = new List<BroadcastData>();

	/// <summary>
	/// Starts the broadcast of a race, ending the one playing. No lines means nothing to say.
	/// </summary>
	public void InitData( RacingDistance distance, List<BroadcastData> listBroadcast, Action onFinish )
	{
		StopAllCoroutines();
		m_Distance = distance;
		m_listBroadcast = listBroadcast != null ? listBroadcast : new List<BroadcastData>();
		StartCoroutine( PlayBroadcast( onFinish ) );
	}

	private IEnumerator PlayBroadcast( Action onFinish )
	{
		if( GameDebug.LOG )
		{
			Debug.Log( "#MgrBroadcast " + (int)m_Distance + "m, lines: " + m_listBroadcast.Count );
		}

		foreach( BroadcastData data in m_listBroadcast )
		{
			yield return new WaitForSeconds( data.waitTime );
			BaseSingleton<MgrSound>.Instance.PlaySound( data.fileName, SoundLayer.Simulation );
		}

		if( onFinish != null )
		{
			onFinish();
		}
	}
}
