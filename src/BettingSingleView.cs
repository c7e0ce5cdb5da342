using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Win (single) bets of the current race: one BettingSingleListItem row per horse, made from
/// PrefabItem as direct children of this view. RefreshData fills the rows from the race and
/// RefreshBetRate moves their odds with the time passed in the betting window.
/// </summary>
public class BettingSingleView : MonoBehaviour
{
	#region Public Property
	public GameObject PrefabItem;
	#endregion

	#region Private Property
	UIGrid m_grid;
	List<BettingSingleListItem> m_listItem = new List<BettingSingleListItem>();
	List<float> m_listBetRate = new List<float>();	// the rates last shown, to mark the ones that moved
	int m_itemCount;
	#endregion

	#region Public Function
	public void CreateUI()
	{
		m_grid = GetComponent<UIGrid>();
	}

	/// <summary>
	/// One row per horse of the current race, in horse number order, with its opening win odds.
	/// </summary>
	public void RefreshData()
	{
		RaceData raceData = RootData.instance.m_CurrentRaceData;

		m_itemCount = raceData.horseEntryCount;
		for(int i = 0; i < m_itemCount; ++i)
		{
			if(i == m_listItem.Count)
			{
				GameObject obj = NGUITools.AddChild(gameObject, PrefabItem);
				BettingSingleListItem newItem = obj.GetComponent<BettingSingleListItem>();
				newItem.CreateUI();
				m_listItem.Add(newItem);
			}

			int number = i + 1;
			BettingSingleListItem item = m_listItem[i];
			item.gameObject.name = "item_" + number;
			item.gameObject.SetActive(true);
			item.SetData(i, raceData.raceInfo[0].common[i], (float)raceData.dividend.single_[number.ToString()]);
			item.isItemBetted = UserData.instance.GetBettingData(raceData.endDate, number) != null;
		}
		BetRateRows.HideFrom(m_listItem, m_itemCount, m_listBetRate);
		m_grid.repositionNow = true;

		UpdateHint();
	}

	/// <summary>
	/// passTime: seconds passed in the betting window (BETTING_WAIT_TIME at its end).
	/// </summary>
	public void RefreshBetRate(double passTime)
	{
		BetRateRows.Refresh(m_listItem, m_itemCount, m_listBetRate, passTime);
	}

	/// <summary>
	/// In a hint race the row of the winner points itself out.
	/// </summary>
	public void UpdateHint()
	{
		RaceData raceData = RootData.instance.m_CurrentRaceData;
		if(!raceData.isHint)
		{
			return;
		}

		Transform row = m_listItem[raceData.result.ranks[0] - 1].transform;
		row.FindChild("sprite_hint_animation_0").gameObject.SetActive(true);
		row.FindChild("sprite_hint_animation_1").gameObject.SetActive(true);
		row.FindChild("sprite_hint_arrow").gameObject.SetActive(true);
		row.FindChild("sprite_hint_focus").gameObject.SetActive(true);
	}

	/// <summary>
	/// A row with a bet reports the bet's current rate (number = {horse, 0, 0}); the betting board
	/// of SubShow shows it.
	/// </summary>
	public void AddSingleBettedItemIndex(int[] number, string betRate)
	{
		FrameSubShow.ShowBettedRate(number, betRate);
	}
	#endregion
}
