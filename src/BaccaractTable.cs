using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The baccarat table of FrameSubBaccaract (child "Table"): whether a seat may be taken, the cards
/// on the table (prefab data) and whether a bet is placed in the round.
/// </summary>
public class BaccaractTable : MonoBehaviour
{
	#region Public Property
	public bool m_isSitAvaible = false;

	public List<Card> m_listCard = new List<Card>();

	public bool m_IsNBetted = false;
	#endregion
}
