using UnityEngine;

/// <summary>
/// Main frame of the game room. It drives the derby over time: when the room opens, and after each
/// race when EndSimulPopup sends BettingState.Initializing, the race whose betting window is open
/// (RootData.GetNowRaceData) becomes the current race and its betting opens (SubShow with
/// ShowMain); when that race's endDate passes, betting closes and the race runs (SubRacing with
/// RacingMain). It also plays the room's background music.
/// </summary>
public class FrameMainGameRoom : FrameBase
{
	#region Private Property
	/// <summary>
	/// While no betting window is open, the next race is looked for every RACE_CHECK_TIME seconds.
	/// </summary>
	private const float RACE_CHECK_TIME = 1f;

	private float m_fNextCheckTime = 0f;
	private bool m_isLoadingRaceData = false;
	#endregion

	#region Inherit Function
	// Inherit Function : UnityEngine.MonoBehaviour
	void Update()
	{
		RootData rootData = RootData.instance;

		if(rootData.m_BettingState == BettingState.Betting)
		{
			// Betting closes and the race starts once the race's endDate has passed.
			if(rootData.ServerTime > rootData.m_CurrentRaceData.endDate)
			{
				SetBettingState(BettingState.Racing);
			}
		}
		else if(rootData.m_BettingState == BettingState.Initializing)
		{
			if(!m_isLoadingRaceData && Time.time >= m_fNextCheckTime)
			{
				SetBettingState(BettingState.Initializing);
			}
		}

		// The derby tab counts as playing while the player has bets on the race being bet on or run.
		FrameSubDerby derby = (FrameSubDerby)m_Root.GetFrame(FRAME_NAME.SubDerby);
		if(derby != null)
		{
			derby.isPlaying = rootData.m_CurrentRaceData != null
				&& UserData.instance.isHaveBettingData(rootData.m_CurrentRaceData.endDate)
				&& (rootData.m_BettingState == BettingState.Betting || rootData.IsPlayHorseRacing());
		}
	}

	// Inherit Function : FrameBase
	public override void OnInit(RootBase root)
	{
		base.OnInit(root);

		m_Name = FRAME_NAME.MainGameRoom;
		m_Type = FRAME_TYPE.Main;
	}

	public override void OnEnter()
	{
		base.OnEnter();

		// No stored choice means on, as FrameModalOption reads it (1 on, 2 off).
		PlayBgm(PlayerPrefs.GetInt(LOG_KEY.BgmOtion, (int)BgmOption.Play) == (int)BgmOption.Play);

		SetBettingState(BettingState.Initializing);
	}

	public override void OnLeave()
	{
		// Leaving for the lobby stops the cycle; ReadyLobbyRoom ends the race views.
		RootData.instance.m_BettingState = BettingState.None;
		PlayBgm(false);

		base.OnLeave();
	}
	#endregion

	#region Private Function
	/// <summary>
	/// Sent by RootView on NOTIFICATION_TYPE.BettingStateUpdate.
	/// Initializing: the open race becomes the current race and betting opens; while none is open,
	/// the state stays Initializing and Update looks again.
	/// Racing: betting closes and the current race runs.
	/// </summary>
	void SetBettingState(BettingState state)
	{
		RootData rootData = RootData.instance;

		if(state == BettingState.Initializing)
		{
			RaceData raceData = rootData.GetNowRaceData();
			if(raceData == null)
			{
				rootData.m_BettingState = BettingState.Initializing;
				m_fNextCheckTime = Time.time + RACE_CHECK_TIME;

				// The race list holds no later race: a new one is loaded from the server.
				if(!HasNextRace())
				{
					LoadRaceData();
				}
				return;
			}

			rootData.m_CurrentRaceData = raceData;
			state = BettingState.Betting;
		}

		rootData.m_BettingState = state;

		if(state == BettingState.Betting)
		{
			rootData.m_RootView.SetRaceMode(SimulationState.Betting);
			rootData.m_RootView.Notify(NOTIFICATION_TYPE.RaceDataUpdate);
		}
		else if(state == BettingState.Racing)
		{
			rootData.m_RootView.SetRaceMode(SimulationState.Racing);
		}
	}

	/// <summary>
	/// Sent by RootView on NOTIFICATION_TYPE.BgmPlaySetting from the option popup: 1 on, 2 off.
	/// </summary>
	void SetBgmPlay(int option)
	{
		PlayerPrefs.SetInt(LOG_KEY.BgmOtion, option);
		PlayBgm(option == (int)BgmOption.Play);
	}

	void PlayBgm(bool play)
	{
		BaseSingleton<MgrSound>.Instance.StopSound(CommonSound.BGM, SoundLayer.Bgm);
		if(play)
		{
			BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.BGM, SoundLayer.Bgm, SoundTag.None, true, 1f);
		}
	}

	bool HasNextRace()
	{
		foreach(RaceData data in RootData.instance.m_listRaceData)
		{
			if(data.endDate > RootData.instance.ServerTime)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// RootData.LoadRaceDatas empties the list until the answer comes, so no race is looked for
	/// meanwhile.
	/// </summary>
	void LoadRaceData()
	{
		m_isLoadingRaceData = true;
		RootData.instance.LoadRaceDatas(delegate() {
			m_isLoadingRaceData = false;
		});
	}
	#endregion
}
