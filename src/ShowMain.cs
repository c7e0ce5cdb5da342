using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The horse show while betting is open (Root3D/ShowMain): the horses of the current race walk
/// around the show track, each on its own copy of the track spline, and the show camera looks at
/// one of them.
/// </summary>
public class ShowMain : MonoBehaviour
{
	#region Public Property
	/// <summary>
	/// The show track: an animation "Take 001" that moves its child "Dummy01" around the track.
	/// </summary>
	public GameObject PrefabTrack;
	#endregion

	#region Private Property
	private List<ShowHorse> m_listShowHorse = new List<ShowHorse>();
	#endregion

	#region Public Function
	public void Show()
	{
		gameObject.SetActive(true);
		RemoveHorses();

		RaceData raceData = RootData.instance.m_CurrentRaceData;
		if(raceData == null)
		{
			return;
		}

		for(int i = 0; i < raceData.horseEntryCount; ++i)
		{
			ShowHorse horse = transform.FindChild("Horse" + i).GetComponent<ShowHorse>();
			horse.gameObject.SetActive(true);

			GameObject goTrack = Instantiate(PrefabTrack) as GameObject;
			goTrack.transform.parent = transform;

			// Number cloth, uniform and coat follow the horse's place in the entry list.
			horse.InitHorse(i, goTrack, i + 1, i + 1);
			m_listShowHorse.Add(horse);
		}

		// The camera starts on the first horse and tells SubShow which one it looks at.
		transform.FindChild("ShowCamera").GetComponent<ShowCamera>().InitDat(m_listShowHorse);
	}

	public void End()
	{
		RemoveHorses();
		gameObject.SetActive(false);
	}
	#endregion

	#region Private Function
	private void RemoveHorses()
	{
		foreach(ShowHorse horse in m_listShowHorse)
		{
			horse.RemoveHorse();
			horse.gameObject.SetActive(false);
		}
		m_listShowHorse.Clear();
	}
	#endregion
}
