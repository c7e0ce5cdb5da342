using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A bingo card of FrameSubBingo (1_GamePlay/Ticket{i}): 5 x 5 numbers, column c drawn from
/// 15 * c + 1 to 15 * c + 15, with the free centre marked. A new card is made each time the ticket
/// is shown. Marking a drawn number that completes a row, a column, a diagonal or the four corners
/// makes it a bingo, which wins the reward for the count of balls drawn so far.
/// Cells are Cell{row * 5 + col}, each with a "Label" for its number and a "Mark".
/// </summary>
public class BingoTicket : MonoBehaviour
{
	#region Public Property
	public int m_iRewardMoney = 0;
	#endregion

	#region Private Property
	private const int SIZE = 5;
	private const int CENTER = 12;

	private int[] m_arNumber = new int[SIZE * SIZE];
	private bool[] m_arMark = new bool[SIZE * SIZE];
	private bool m_isBingo = false;

	// Rows, columns, the two diagonals and the four corners.
	private static int[][] m_arLine = new int[][] {
		new int[] { 0, 1, 2, 3, 4 }, new int[] { 5, 6, 7, 8, 9 }, new int[] { 10, 11, 12, 13, 14 },
		new int[] { 15, 16, 17, 18, 19 }, new int[] { 20, 21, 22, 23, 24 },
		new int[] { 0, 5, 10, 15, 20 }, new int[] { 1, 6, 11, 16, 21 }, new int[] { 2, 7, 12, 17, 22 },
		new int[] { 3, 8, 13, 18, 23 }, new int[] { 4, 9, 14, 19, 24 },
		new int[] { 0, 6, 12, 18, 24 }, new int[] { 4, 8, 12, 16, 20 },
		new int[] { 0, 4, 20, 24 },
	};
	#endregion

	#region Inherit Function
	void OnEnable()
	{
		for (int col = 0; col < SIZE; ++col)
		{
			List<int> numbers = new List<int>();
			for (int n = 1; n <= 15; ++n)
			{
				numbers.Add(col * 15 + n);
			}
			UtilArray.Shuffle(ref numbers);

			for (int row = 0; row < SIZE; ++row)
			{
				m_arNumber[row * SIZE + col] = numbers[row];
			}
		}

		// The free centre holds no ball number.
		m_arNumber[CENTER] = 0;

		for (int i = 0; i < SIZE * SIZE; ++i)
		{
			SetMark(i, i == CENTER);
			transform.FindChild("Cell" + i + "/Label").GetComponent<UILabel>().text = (i == CENTER) ? "FREE" : m_arNumber[i].ToString();
		}

		m_isBingo = false;
		m_iRewardMoney = 0;
	}
	#endregion

	#region Public Function
	public bool IsBingo()
	{
		return m_isBingo;
	}

	/// <summary>
	/// Marks ballNum when the card holds it; iBallIndex is the draw order of the ball (0 for the
	/// first) and sets the reward of a bingo.
	/// </summary>
	public void CheckMark(int ballNum, int iBallIndex)
	{
		int cell = System.Array.IndexOf(m_arNumber, ballNum);
		if (cell < 0)
		{
			return;
		}

		SetMark(cell, true);

		foreach (int[] line in m_arLine)
		{
			bool done = true;
			foreach (int i in line)
			{
				done &= m_arMark[i];
			}

			if (done)
			{
				m_isBingo = true;
				m_iRewardMoney = transform.parent.parent.GetComponent<FrameSubBingo>().GetWinPaidByBallCount(iBallIndex);
				return;
			}
		}
	}
	#endregion

	#region Private Function
	private void SetMark(int cell, bool mark)
	{
		m_arMark[cell] = mark;
		transform.FindChild("Cell" + cell + "/Mark").gameObject.SetActive(mark);
	}
	#endregion
}
