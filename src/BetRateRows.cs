using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// What the bet views (single, double, trio) do alike with their rows.
/// </summary>
public static class BetRateRows
{
	/// <summary>
	/// Hides the rows from count on (rows a race with fewer horses left over) and forgets the
	/// rates last shown.
	/// </summary>
	public static void HideFrom(IReadOnlyList<Component> rows, int count, List<float> lastRates)
	{
		for(int i = count; i < rows.Count; ++i)
		{
			rows[i].gameObject.SetActive(false);
		}

		lastRates.Clear();
	}

	/// <summary>
	/// Moves the odds of the first count rows to passTime (seconds passed in the betting window,
	/// BETTING_WAIT_TIME at its end); lastRates keeps the rates last shown, to mark the ones that moved.
	/// </summary>
	public static void Refresh(IReadOnlyList<IBetRateRow> rows, int count, List<float> lastRates, double passTime)
	{
		double passRate = passTime / GameDefine.BETTING_WAIT_TIME;
		for(int i = 0; i < count; ++i)
		{
			float rate = rows[i].UpdateBetRate(passRate);
			if(i == lastRates.Count)
			{
				lastRates.Add(rate);
			}

			// A rate that moved since the last refresh blinks: 1 went down, 2 went up.
			float lastRate = lastRates[i];
			rows[i].SetBetRateStatus(rate < lastRate ? 1 : (rate > lastRate ? 2 : 0), rate != lastRate);
			lastRates[i] = rate;
		}
	}
}
