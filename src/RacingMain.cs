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

/// <summary>
/// The race (Root3D/RacingMain). Show runs the current race from its recorded data: a start
/// countdown, then every horse runs its record (RacingHorse) while the racing camera and the
/// minimap follow the leader (cHorseCompare order). As the first three horses reach the finish
/// (cHorseRecordCompare order) FrameSubRacing shows their places, and after the last one it shows
/// the results and the next match.
/// </summary>
public class RacingMain : MonoBehaviour
{
	#region Public Property
	public static RacingMain Instance;

	/// <summary>
	/// A racing track: an animation "Take 001" that moves its child "Dummy01" from start to finish.
	/// </summary>
	public GameObject PrefabTrack;

	[HideInInspector] public RacingState m_RacingState = RacingState.Wait;
	/// <summary>
	/// The cap (number cloth) of each horse by index, shown on the minimap for the leader.
	/// </summary>
	[HideInInspector] public List<Texture> m_listCapTexture = new List<Texture>();
	#endregion

	#region Private Property
	private const float START_WAIT_TIME = 3f;	// countdown before the start
	private const float RESULT_WAIT_TIME = 2f;	// from the last horse's finish to the results
	private const int SHOW_RANK_COUNT = 3;

	private RacingCamera m_RacingCamera;
	private Minimap m_Minimap;
	private FrameSubRacing m_FrameSubRacing;

	private List<RacingHorse> m_listHorse = new List<RacingHorse>();
	private List<RacingHorse> m_listRecordHorse = new List<RacingHorse>();	// finishing order
	private List<RacingHorse> m_listRankHorse = new List<RacingHorse>();	// order on the track now
	private bool m_isRacing = false;
	private float m_fStateTime;
	private float m_fRaceTime;
	private int m_iGoalCount;
	#endregion

	#region Inherit Function
	// Inherit Function : UnityEngine.MonoBehaviour
	void Awake()
	{
		Instance = this;

		m_RacingCamera = transform.FindChild("RacingCamera").GetComponent<RacingCamera>();
		m_Minimap = transform.FindChild("Minimap").GetComponent<Minimap>();

		for(int i = 0; i < GameDefine.MAX_HORSE_COUNT; ++i)
		{
			m_listCapTexture.Add(Resources.Load("Game/Fbx/HorseMan/Texture/number_mark" + string.Format("{0:D2}", i + 1)) as Texture);
		}
	}

	void Update()
	{
		if(!m_isRacing)
		{
			return;
		}

		if(m_RacingState == RacingState.Wait)
		{
			m_fStateTime += Time.deltaTime;
			m_FrameSubRacing.m_CountDown.text = Mathf.CeilToInt(START_WAIT_TIME - m_fStateTime).ToString();
			if(m_fStateTime >= START_WAIT_TIME)
			{
				StartRace();
			}
		}
		else if(m_RacingState == RacingState.Run || m_RacingState == RacingState.Goal)
		{
			UpdateRace();
		}
		else if(m_RacingState == RacingState.Result)
		{
			m_fStateTime += Time.deltaTime;
			if(m_fStateTime >= RESULT_WAIT_TIME)
			{
				// The race is over: results, payout and the next match panel.
				m_isRacing = false;
				m_FrameSubRacing.SendMessage("ShowNextMatch");
			}
		}
	}
	#endregion

	#region Public Function
	/// <summary>
	/// Called after SubRacing is attached: lines the horses of the current race up and starts the
	/// countdown.
	/// </summary>
	public void Show()
	{
		gameObject.SetActive(true);
		RemoveHorses();

		RaceData raceData = RootData.instance.m_CurrentRaceData;
		m_FrameSubRacing = (FrameSubRacing)RootBase.GetRoot.GetFrame(FRAME_NAME.SubRacing);

		for(int i = 0; i < raceData.horseEntryCount; ++i)
		{
			RacingHorse horse = transform.FindChild("Horse" + i).GetComponent<RacingHorse>();
			horse.gameObject.SetActive(true);

			GameObject goTrack = Instantiate(PrefabTrack) as GameObject;
			goTrack.transform.parent = transform;

			horse.InitHorse(i, goTrack, RootData.instance.GetSimulatorRecodedDataByHorseNum(i + 1), raceData.distance);
			m_listHorse.Add(horse);
		}
		m_listRecordHorse.AddRange(m_listHorse);
		m_listRecordHorse.Sort(new cHorseRecordCompare());
		m_listRankHorse.AddRange(m_listHorse);

		m_RacingCamera.InitData(m_listHorse[0], this);
		m_Minimap.InitMinimap(raceData.distance);

		m_FrameSubRacing.isPlaying = true;
		m_FrameSubRacing.m_startRaceNumber.text = (raceData.idx + 1).ToString();
		m_FrameSubRacing.m_CountDown.gameObject.SetActive(true);

		m_RacingState = RacingState.Wait;
		m_fStateTime = 0f;
		m_fRaceTime = 0f;
		m_iGoalCount = 0;
		m_isRacing = true;
	}

	public void End()
	{
		m_isRacing = false;
		RemoveHorses();
		m_RacingState = RacingState.Wait;
		gameObject.SetActive(false);
	}
	#endregion

	#region Private Function
	private void StartRace()
	{
		m_FrameSubRacing.m_CountDown.gameObject.SetActive(false);
		m_FrameSubRacing.m_panelStart.gameObject.SetActive(false);

		BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.DERBY_START, SoundLayer.Simulation);

		m_RacingState = RacingState.Run;
	}

	private void UpdateRace()
	{
		m_fRaceTime += Time.deltaTime;
		foreach(RacingHorse horse in m_listHorse)
		{
			horse.Run(m_fRaceTime);
		}

		// The leader is followed by the camera and marked on the minimap.
		m_listRankHorse.Sort(new cHorseCompare());
		m_RacingCamera.SetTargetHorse(m_listRankHorse[0]);
		m_Minimap.UpdateFirstHorse(m_listRankHorse[0]);

		int tenth = (int)(m_fRaceTime * 10f);
		m_FrameSubRacing.m_RaceTime.text = string.Format("{0:D2}:{1:D2}:{2}", tenth / 600, tenth / 10 % 60, tenth % 10);

		// Places are decided in finishing order; the first three are shown as they come in.
		while(m_iGoalCount < m_listRecordHorse.Count && m_listRecordHorse[m_iGoalCount].m_State == RacingHorseState.Goal)
		{
			if(m_iGoalCount == 0)
			{
				m_RacingState = RacingState.Goal;
				m_FrameSubRacing.ReplayStart();
			}
			if(m_iGoalCount < SHOW_RANK_COUNT)
			{
				m_FrameSubRacing.SendMessage("ShowRank", m_iGoalCount);
			}
			++m_iGoalCount;
		}

		if(m_iGoalCount == m_listRecordHorse.Count)
		{
			m_RacingState = RacingState.Result;
			m_fStateTime = 0f;
		}
	}

	private void RemoveHorses()
	{
		foreach(RacingHorse horse in m_listHorse)
		{
			horse.RemoveHorse();
			horse.gameObject.SetActive(false);
		}
		m_listHorse.Clear();
		m_listRecordHorse.Clear();
		m_listRankHorse.Clear();
	}
	#endregion
}
