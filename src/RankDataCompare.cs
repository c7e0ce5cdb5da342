using System.Collections;

/// <summary>
/// Orders RankData rows for ArrayList.Sort: more money (point) first, then more exp first.
/// </summary>
public class RankDataCompare : IComparer
{
	public int Compare(object x, object y)
	{
		RankData a = (RankData)x;
		RankData b = (RankData)y;

		if (a.point != b.point)
		{
			return b.point.CompareTo(a.point);
		}

		return b.exp.CompareTo(a.exp);
	}
}
