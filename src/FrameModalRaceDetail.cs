/*
 * Shows the runners of the current race. Awake builds a fixed pool of hidden rows from a prefab
 * under the grid. Each entry, Refresh writes a title, fills one row per entry from the first
 * raceInfo element's common data, hides the rest and asks the grid to lay out again.
 */
using UnityEngine;
using System.Collections.Generic;

public class FrameModalRaceDetail : FrameBase
{
	/// <summary>
	/// Pool size; entries past this count are never shown because Refresh loops only to it.
	/// </summary>
	const int ITEM_COUNT = 14;

	public GameObject PrefabItem;
	UIGrid m_grid;

	List<RaceDetailListItem> m_listItem = new List<RaceDetailListItem>();
	public FrameModalRaceDetail()
	{

	}

	void Awake()
	{
		m_grid = transform.FindChild("scrollView/grid").GetComponent<UIGrid>();

		for (int i = 0; i < ITEM_COUNT; i++)
		{
			GameObject row = NGUITools.AddChild(m_grid.gameObject, PrefabItem);
			row.SetActive(false);

			RaceDetailListItem item = row.GetComponent<RaceDetailListItem>();
			m_listItem.Add(item);
		}
	}

	public override void OnInit(RootBase root)
	{
		base.OnInit(root);
		m_Name = FRAME_NAME.ModalRaceDetail;
		m_Type = FRAME_TYPE.Modal;
	}

	public override void OnEnter()
	{
		base.OnEnter();
		gameObject.SetActive(true);
		Refresh();
	}

	public override void OnLeave()
	{
		base.OnLeave();

		// Leaving detaches this frame by its fixed name.
		m_Root.DetachFrame(FRAME_NAME.ModalRaceDetail);
	}

	public void Refresh()
	{
		if (RootData.instance.m_CurrentRaceData != null)
		{
			// idx is zero-based: idx 0 with distance 1200 gives "RACE 1 - 1200m".
			transform.FindChild("label_title").GetComponent<UILabel>().text = "RACE " + (RootData.instance.m_CurrentRaceData.idx + 1) + " - " + RootData.instance.m_CurrentRaceData.distance + "m";

			for (int i = 0; i < ITEM_COUNT; i++)
			{
				if (i < RootData.instance.m_CurrentRaceData.horseEntryCount)
				{
					// Assumes common holds at least horseEntryCount elements, capped at
					// ITEM_COUNT.
					RaceInfoCommonData data = RootData.instance.m_CurrentRaceData.raceInfo[0].common[i];
					m_listItem[i].SetData(data, i);
					m_listItem[i].gameObject.SetActive(true);
				}

				else
				{
					m_listItem[i].gameObject.SetActive(false);
				}
			}
		}

		// Set even when there is no race data, so the grid relayouts whichever rows are active.
		m_grid.repositionNow = true;
	}

	public void OnClickClose()
	{
		m_Root.DetachFrame(m_Name);
		MgrSound.Instance.PlaySound(CommonSound.COMMON_CLICK_1, SoundLayer.Popup);
	}
}
