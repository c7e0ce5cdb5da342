using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Trio bets of the current race: one BettingTrioListItem row per three horses (in number order),
/// made from PrefabItem under "scrollView/grid". RefreshData fills the rows from the race and
/// RefreshBetRate moves their odds with the time passed in the betting window.
/// </summary>
public class BettingTrioView : MonoBehaviour
{
	#region Public Property
	public GameObject PrefabItem;
	#endregion

	#region Private Property
	UIGrid m_grid;
	List<BettingTrioListItem> m_listItem = new List<BettingTrioListItem>();
	List<float> m_listBetRate = new List<float>();	// the rates last shown, to mark the ones that moved
	int m_itemCount;
	#endregion

	#region Public Function
	public void CreateUI()
	{
		m_grid = transform.FindChild("scrollView/grid").GetComponent<UIGrid>();
	}

	/// <summary>
	/// One row per three horses, in horse number order, with their opening trio odds (worked out
	/// by RootData.SetTripleData).
	/// </summary>
	public void RefreshData()
	{
		RaceData raceData = RootData.instance.m_CurrentRaceData;
		List<RaceInfoCommonData> common = raceData.raceInfo[0].common;

		m_itemCount = 0;
		for(int number1 = 1; number1 <= raceData.horseEntryCount; ++number1)
		{
			for(int number2 = number1 + 1; number2 <= raceData.horseEntryCount; ++number2)
			{
				for(int number3 = number2 + 1; number3 <= raceData.horseEntryCount; ++number3)
				{
					if(m_itemCount == m_listItem.Count)
					{
						GameObject obj = NGUITools.AddChild(m_grid.gameObject, PrefabItem);
						BettingTrioListItem newItem = obj.GetComponent<BettingTrioListItem>();
						newItem.CreateUI();
						m_listItem.Add(newItem);
					}

					int totalPr = int.Parse(common[number1 - 1].p_r) + int.Parse(common[number2 - 1].p_r) + int.Parse(common[number3 - 1].p_r);
					float betRate = (float)raceData.dividend.triple_[number1.ToString()][number2.ToString()][number3.ToString()];
					BettingTrioListItem item = m_listItem[m_itemCount];
					item.gameObject.name = "item_" + number1 + "_" + number2 + "_" + number3;
					item.gameObject.SetActive(true);
					item.SetData(number1, number2, number3, betRate, totalPr);
					item.isItemBetted = UserData.instance.GetBettingData(raceData.endDate, number1, number2, number3) != null;
					++m_itemCount;
				}
			}
		}
		BetRateRows.HideFrom(m_listItem, m_itemCount, m_listBetRate);
		m_grid.repositionNow = true;
	}

	/// <summary>
	/// passTime: seconds passed in the betting window (BETTING_WAIT_TIME at its end).
	/// </summary>
	public void RefreshBetRate(double passTime)
	{
		BetRateRows.Refresh(m_listItem, m_itemCount, m_listBetRate, passTime);
	}

	/// <summary>
	/// A row with a bet reports the bet's current rate (number = the three horses); the betting
	/// board of SubShow shows it.
	/// </summary>
	public void AddTrioBettedItemIndex(int[] number, string betRate)
	{
		FrameSubShow.ShowBettedRate(number, betRate);
	}
	#endregion
}
