using UnityEngine;

/// <summary>
/// One reel of SlotMachine. Each RollCells moves every tile one row down; the tile that leaves the
/// bottom comes back at the top with the next symbol of the reel's strip, read from the last entry
/// down. A spin rolls as many times as the strip is long, so when the reel stops the tile at row k
/// (idx, counted from the top) shows strip entry k.
/// </summary>
public class SlotLine : MonoBehaviour
{
	#region Public Property
	public int idx = 0;

	public SlotTile[] tiles;

	public int readLineIndex = 0;
	#endregion

	#region Public Function
	/// <summary>
	/// The tile now at strip position slotIndex (its row counted from the top).
	/// </summary>
	public SlotTile GetTile(int slotIndex)
	{
		for (int i = 0; i < tiles.Length; ++i)
		{
			if (tiles[i].idx == slotIndex)
			{
				return tiles[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Sent by SlotMachine.DoSpin: true for each rolling step, false for the last one, which
	/// settles the reel and shows its sharp symbols.
	/// </summary>
	public void RollCells(bool isRolling)
	{
		for (int i = 0; i < tiles.Length; ++i)
		{
			SlotTile tile = tiles[i];

			tile.idx++;

			if (tile.idx >= tiles.Length)
			{
				// Wraps to the top row, starting one row above it so it slides in.
				tile.idx = 0;
				tile.MoveTo(tiles.Length);
				tile.SetTileType(SlotMachine.m_symbolIndex[idx][readLineIndex]);
				readLineIndex--;
			}

			tile.TweenMoveTo((tiles.Length - 1) - tile.idx, isRolling);
		}
	}
	#endregion
}
