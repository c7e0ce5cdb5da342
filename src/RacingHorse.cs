using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One horse of the race. It runs its recorded race: each section of the track (SimulatorRecodedData
/// sectionTime, one time per section) at the speed that takes that time, so it reaches the finish
/// at its record SPT. Its place on its track spline follows the distance covered.
/// </summary>
public class RacingHorse : MonoBehaviour
{
	#region Public Property
	[HideInInspector] public float m_fMoveDistance;
	[HideInInspector] public SimulatorRecodedData m_SimulRecordData;
	[HideInInspector] public RacingHorseState m_State = RacingHorseState.Waiting;
	[HideInInspector] public int m_iIndex;
	[HideInInspector] public Animation m_trackAni;
	[HideInInspector] public Transform m_Target;

	/// <summary>
	/// Where the racing camera stands when it follows this horse.
	/// </summary>
	public Transform m_CameraPos;
	#endregion

	#region Private Property
	private List<RacingSectionSpeed> m_listSectionSpeed = new List<RacingSectionSpeed>();
	private float m_fRaceDistance;
	#endregion

	#region Public Function
	public void InitHorse(int iIndex, GameObject goTrack, SimulatorRecodedData recordData, int iDistance)
	{
		m_iIndex = iIndex;
		m_SimulRecordData = recordData;
		m_fRaceDistance = iDistance;
		m_fMoveDistance = 0f;
		m_State = RacingHorseState.Waiting;

		// The race moves the horse along the track, not the clip.
		m_trackAni = goTrack.GetComponent<Animation>();
		m_trackAni.Play("Take 001");
		m_trackAni["Take 001"].speed = 0f;
		m_trackAni["Take 001"].time = 0f;
		m_Target = goTrack.transform.FindChild("Dummy01");

		// The race distance is split evenly over the recorded sections (200m each for the usual races).
		m_listSectionSpeed.Clear();
		foreach(double sectionTime in recordData.sectionTime)
		{
			RacingSectionSpeed section = new RacingSectionSpeed();
			section.m_fDistance = m_fRaceDistance / recordData.sectionTime.Count;
			section.m_fSectionTime = (float)sectionTime;
			section.m_fSpeed = section.m_fDistance / section.m_fSectionTime;
			m_listSectionSpeed.Add(section);
		}
	}

	/// <summary>
	/// Puts the horse where it is fRaceTime seconds after the start.
	/// </summary>
	public void Run(float fRaceTime)
	{
		if(fRaceTime >= m_SimulRecordData.SPT)
		{
			m_fMoveDistance = m_fRaceDistance;
			m_State = RacingHorseState.Goal;
		}
		else
		{
			float time = fRaceTime;
			float distance = 0f;
			foreach(RacingSectionSpeed section in m_listSectionSpeed)
			{
				if(time <= section.m_fSectionTime)
				{
					distance += section.m_fSpeed * time;
					break;
				}
				distance += section.m_fDistance;
				time -= section.m_fSectionTime;
			}
			m_fMoveDistance = Mathf.Min(distance, m_fRaceDistance);
			m_State = RacingHorseState.Run;
		}

		m_trackAni["Take 001"].time = m_trackAni["Take 001"].length * m_fMoveDistance / m_fRaceDistance;
	}

	public void RemoveHorse()
	{
		Destroy(m_trackAni.gameObject);
	}
	#endregion
}
