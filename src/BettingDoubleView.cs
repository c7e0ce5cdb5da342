using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Quinella (double) bets of the current race: one BettingDoubleListItem row per pair of horses
/// (the lower number first), made from PrefabItem under "grid". RefreshData fills the rows from
/// the race and RefreshBetRate moves their odds with the time passed in the betting window.
/// </summary>
public class BettingDoubleView : MonoBehaviour
{
	#region Public Property
	public GameObject PrefabItem;
	#endregion

	#region Private Property
	UIGrid m_grid;
	List<BettingDoubleListItem> m_listItem = new List<BettingDoubleListItem>();
	List<float> m_listBetRate = new List<float>();	// the rates last shown, to mark the ones that moved
	int m_itemCount;
	#endregion

	#region Public Function
	public void CreateUI()
	{
		m_grid = transform.FindChild("grid").GetComponent<UIGrid>();
	}

	/// <summary>
	/// One row per pair, in horse number order, with the pair's opening quinella odds.
	/// </summary>
	public void RefreshData()
	{
		RaceData raceData = RootData.instance.m_CurrentRaceData;

		m_itemCount = 0;
		for(int number1 = 1; number1 <= raceData.horseEntryCount; ++number1)
		{
			for(int number2 = number1 + 1; number2 <= raceData.horseEntryCount; ++number2)
			{
				if(m_itemCount == m_listItem.Count)
				{
					GameObject obj = NGUITools.AddChild(m_grid.gameObject, PrefabItem);
					BettingDoubleListItem newItem = obj.GetComponent<BettingDoubleListItem>();
					newItem.CreateUI();
					m_listItem.Add(newItem);
				}

				int totalPr = int.Parse(raceData.raceInfo[0].common[number1 - 1].p_r) + int.Parse(raceData.raceInfo[0].common[number2 - 1].p_r);
				BettingDoubleListItem item = m_listItem[m_itemCount];
				item.gameObject.name = "item_" + number1 + "_" + number2;
				item.gameObject.SetActive(true);
				item.SetData(number1, number2, (float)raceData.dividend.double_[number1.ToString()][number2.ToString()], totalPr);
				item.isItemBetted = UserData.instance.GetBettingData(raceData.endDate, number1, number2) != null;
				++m_itemCount;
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
	/// A row with a bet reports the bet's current rate (number = {horse1, horse2, 0}); the betting
	/// board of SubShow shows it.
	/// </summary>
	public void AddDoubleBettedItemIndex(int[] number, string betRate)
	{
		FrameSubShow.ShowBettedRate(number, betRate);
	}
	#endregion
}
