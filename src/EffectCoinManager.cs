using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Coin effects. createCoinObject fills a pool of coin objects (Prefabs/EffectCoin) once; Play and
/// Play2 throw coins from a parent in waves: count coins per wave, repeat waves, interval seconds
/// apart. Play lets them fall, Play2 bursts them outward. Each coin flies COIN_TIME seconds and
/// goes back to the pool; when the pool is empty a wave has fewer coins.
/// </summary>
public class EffectCoinManager : BaseSingleton<EffectCoinManager>
{
	#region Private Property
	private const int POOL_SIZE = 120;
	private const int CREATE_PER_FRAME = 20;
	private const float COIN_TIME = 0.8f;
	private const float FALL_DISTANCE = 500f;
	private const float BURST_DISTANCE = 400f;

	private List<GameObject> m_listFree = new List<GameObject>();
	private List<GameObject> m_listUsed = new List<GameObject>();
	#endregion

	#region Public Property
	public static EffectCoinManager instance
	{
		get { return Instance; }
	}
	#endregion

	#region Public Function
	/// <summary>
	/// Fills the pool, a few coins per frame; returns at once when it is full.
	/// </summary>
	public IEnumerator createCoinObject()
	{
		GameObject prefab = Resources.Load( "Prefabs/EffectCoin" ) as GameObject;
		while( m_listFree.Count + m_listUsed.Count < POOL_SIZE )
		{
			for( int i = 0; i < CREATE_PER_FRAME && m_listFree.Count + m_listUsed.Count < POOL_SIZE; ++i )
			{
				GameObject coin = Instantiate( prefab ) as GameObject;
				coin.transform.parent = transform;
				coin.SetActive( false );
				m_listFree.Add( coin );
			}
			yield return null;
		}
	}

	public void Play( Transform parent, int type, int count, int repeat, float interval )
	{
		StartCoroutine( PlayWaves( parent, type, count, repeat, interval, false ) );
	}

	public void Play2( Transform parent, int type, int count, int repeat, float interval )
	{
		StartCoroutine( PlayWaves( parent, type, count, repeat, interval, true ) );
	}

	/// <summary>
	/// Ends every effect and takes the coins back.
	/// </summary>
	public void Stop()
	{
		StopAllCoroutines();
		while( m_listUsed.Count > 0 )
		{
			ReturnCoin( m_listUsed[0] );
		}
	}
	#endregion

	#region Private Function
	private IEnumerator PlayWaves( Transform parent, int type, int count, int repeat, float interval, bool burst )
	{
		for( int wave = 0; wave < repeat; ++wave )
		{
			for( int i = 0; i < count && m_listFree.Count > 0; ++i )
			{
				GameObject coin = m_listFree[m_listFree.Count - 1];
				m_listFree.RemoveAt( m_listFree.Count - 1 );
				m_listUsed.Add( coin );

				coin.transform.parent = parent;
				coin.transform.localPosition = Vector3.zero;
				coin.transform.localScale = Vector3.one;
				coin.GetComponent<UISprite>().spriteName = "effect_coin_" + type;
				coin.SetActive( true );

				Vector3 target;
				if( burst )
				{
					float angle = Random.Range( 0f, 360f );
					target = Quaternion.Euler( 0f, 0f, angle ) * Vector3.up * Random.Range( BURST_DISTANCE * 0.5f, BURST_DISTANCE );
				}
				else
				{
					target = new Vector3( Random.Range( -FALL_DISTANCE, FALL_DISTANCE ) * 0.5f, -FALL_DISTANCE, 0f );
				}
				TweenPosition.Begin( coin, COIN_TIME, target );
				StartCoroutine( DelayReturnCoin( coin ) );
			}
			yield return new WaitForSeconds( interval );
		}
	}

	private IEnumerator DelayReturnCoin( GameObject coin )
	{
		yield return new WaitForSeconds( COIN_TIME );
		ReturnCoin( coin );
	}

	private void ReturnCoin( GameObject coin )
	{
		m_listUsed.Remove( coin );
		// A coin left under a frame of an unloaded scene is gone.
		if( coin != null )
		{
			coin.SetActive( false );
			coin.transform.parent = transform;
			m_listFree.Add( coin );
		}
	}
	#endregion
}
