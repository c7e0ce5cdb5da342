// Stand-in for NGUI (UIGrid): lays its active children out in cells, row after row, maxPerLine
// to a row (0: one row).
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	/// <summary>Set to lay the children out in the next Update.</summary>
	public bool repositionNow;

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	void Reposition()
	{
		int index = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeSelf) continue;
			int line = maxPerLine > 0 ? index / maxPerLine : 0;
			int cell = maxPerLine > 0 ? index % maxPerLine : index;
			child.localPosition = new Vector3(cell * cellWidth, -line * cellHeight, child.localPosition.z);
			index++;
		}
	}
}
