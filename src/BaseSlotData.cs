using System.Collections.Generic;

/// <summary>
/// The slot tables of one machine: a reel strip per reel, where each symbol of SlotSymbolTableData
/// appears as many times as its weight for that reel (reel0, reel1, reel2), and the pay rows of
/// SlotPayTableData, whose reel0..reel2 name the symbol each reel must show (-1 takes any symbol).
/// </summary>
public class BaseSlotData
{
	#region Private Property
	private List<List<int>> m_reelTableDataList = new List<List<int>>();

	private List<SlotPayTableData> m_payTableDataList;

	private List<SlotSymbolTableData> m_symbolTableDataList;
	#endregion

	#region Public Function
	public static BaseSlotData Create(int lineCount, int classType)
	{
		// Every class plays the same tables; the class only changes the symbol sprites (SlotTile).
		BaseSlotData data = new BaseSlotData();

		data.m_payTableDataList = MgrTable.GetList<SlotPayTableData>();
		data.m_symbolTableDataList = MgrTable.GetList<SlotSymbolTableData>();

		for (int i = 0; i < lineCount; ++i)
		{
			List<int> reel = new List<int>();

			foreach (SlotSymbolTableData symbol in data.m_symbolTableDataList)
			{
				int weight = (i == 0) ? symbol.reel0 : (i == 1) ? symbol.reel1 : symbol.reel2;

				for (int j = 0; j < weight; ++j)
				{
					reel.Add(symbol.index);
				}
			}

			data.m_reelTableDataList.Add(reel);
		}

		return data;
	}

	public List<List<int>> getReelTableDataList()
	{
		return m_reelTableDataList;
	}

	public List<SlotPayTableData> getPayTableDataList()
	{
		return m_payTableDataList;
	}

	public List<SlotSymbolTableData> getSymbolTableDataList()
	{
		return m_symbolTableDataList;
	}

	/// <summary>
	/// The first pay row, in table order, that the three symbols match, or null. The table lists
	/// its rows from the best pay down, so the first match is the line's pay.
	/// </summary>
	public SlotPayTableData CheckPay(int symbol0, int symbol1, int symbol2)
	{
		foreach (SlotPayTableData pay in m_payTableDataList)
		{
			if ((pay.reel0 < 0 || pay.reel0 == symbol0) && (pay.reel1 < 0 || pay.reel1 == symbol1) && (pay.reel2 < 0 || pay.reel2 == symbol2))
			{
				return pay;
			}
		}

		return null;
	}
	#endregion
}
