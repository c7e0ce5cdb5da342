using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plays the game's sounds. Clips are made by name (createClip, each with its own volume) from
/// Resources/Sounds. A sound plays on a layer and with a game tag:
/// - a layer that is on covers the layers after it in SoundLayer: while the Popup layer is on (a
///   modal is open) the Simulation, Game and Bgm sounds play at COVERED_VOLUME;
/// - SetVolumeGameTag names the game on screen: sounds tagged with another game play at
///   OTHER_GAME_VOLUME, untagged sounds at full volume.
/// </summary>
public class MgrSound : BaseSingleton<MgrSound>
{
	#region Private Property
	private const string SOUND_PATH = "Sounds/";
	private const float COVERED_VOLUME = 0.3f;
	private const float OTHER_GAME_VOLUME = 0f;

	private class ClipData
	{
		public AudioClip clip;
		public float volume;
	}

	private class PlayingSound
	{
		public AudioSource source;
		public string name;
		public SoundLayer layer;
		public SoundTag tag;
		public float volume;
	}

	private Dictionary<string, ClipData> m_dicClip = new Dictionary<string, ClipData>();
	private List<PlayingSound> m_listPlaying = new List<PlayingSound>();
	private List<AudioSource> m_listFreeSource = new List<AudioSource>();
	private bool[] m_layerState = new bool[System.Enum.GetValues( typeof( SoundLayer ) ).Length];
	private SoundTag m_gameTag = SoundTag.None;
	#endregion

	#region Inherit Function
	// Inherit Function : UnityEngine.MonoBehaviour
	void Update()
	{
		// Finished one-shot sounds and stopped loops give their source back.
		for( int i = m_listPlaying.Count - 1; i >= 0; --i )
		{
			if( !m_listPlaying[i].source.loop && !m_listPlaying[i].source.isPlaying )
			{
				m_listFreeSource.Add( m_listPlaying[i].source );
				m_listPlaying.RemoveAt( i );
			}
		}
	}
	#endregion

	#region Public Function
	public void createClip( string name, float volume )
	{
		ClipData data = new ClipData();
		data.clip = Resources.Load( SOUND_PATH + name ) as AudioClip;
		data.volume = volume;
		m_dicClip[name] = data;
	}

	/// <summary>
	/// A name without a clip yet gets one at volume 1.
	/// </summary>
	public void PlaySound( string name, SoundLayer layer = SoundLayer.None, SoundTag tag = SoundTag.None, bool bLoop = false, float volume = 1f )
	{
		if( !m_dicClip.ContainsKey( name ) )
		{
			createClip( name, 1f );
		}
		ClipData data = m_dicClip[name];

		AudioSource source;
		if( m_listFreeSource.Count > 0 )
		{
			source = m_listFreeSource[m_listFreeSource.Count - 1];
			m_listFreeSource.RemoveAt( m_listFreeSource.Count - 1 );
		}
		else
		{
			source = gameObject.AddComponent<AudioSource>();
		}

		PlayingSound sound = new PlayingSound();
		sound.source = source;
		sound.name = name;
		sound.layer = layer;
		sound.tag = tag;
		sound.volume = data.volume * volume;
		m_listPlaying.Add( sound );

		source.clip = data.clip;
		source.loop = bLoop;
		source.volume = GetVolume( sound );
		source.Play();
	}

	public void PlaySoundDelay( string name, SoundLayer layer, SoundTag tag, bool bLoop, float delay )
	{
		StartCoroutine( DelayPlaySound( name, layer, tag, bLoop, delay ) );
	}

	public void StopSound( string name, SoundLayer layer )
	{
		foreach( PlayingSound sound in m_listPlaying )
		{
			if( sound.name == name && sound.layer == layer )
			{
				sound.source.Stop();
				sound.source.loop = false;
			}
		}
	}

	/// <summary>
	/// Stops every sound, and the delayed ones not started yet.
	/// </summary>
	public void StopAllSound()
	{
		StopAllCoroutines();
		foreach( PlayingSound sound in m_listPlaying )
		{
			sound.source.Stop();
			sound.source.loop = false;
		}
	}

	public void SetLayerState( SoundLayer layer, bool state )
	{
		m_layerState[(int)layer] = state;
		UpdateVolumes();
	}

	public void SetVolumeGameTag( SoundTag tag )
	{
		m_gameTag = tag;
		UpdateVolumes();
	}
	#endregion

	#region Private Function
	private IEnumerator DelayPlaySound( string name, SoundLayer layer, SoundTag tag, bool bLoop, float delay )
	{
		yield return new WaitForSeconds( delay );
		PlaySound( name, layer, tag, bLoop );
	}

	private float GetVolume( PlayingSound sound )
	{
		float volume = sound.volume;
		for( int i = (int)SoundLayer.None + 1; i < (int)sound.layer; ++i )
		{
			if( m_layerState[i] )
			{
				volume *= COVERED_VOLUME;
				break;
			}
		}
		if( sound.tag != SoundTag.None && m_gameTag != SoundTag.None && sound.tag != m_gameTag )
		{
			volume *= OTHER_GAME_VOLUME;
		}
		return volume;
	}

	private void UpdateVolumes()
	{
		foreach( PlayingSound sound in m_listPlaying )
		{
			sound.source.volume = GetVolume( sound );
		}
	}
	#endregion
}
