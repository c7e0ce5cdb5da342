/// <summary>
/// A level (Tables/LevelTableData): exp is the total exp that reaches the next level, requireExp
/// the exp this level spans, levelUpReward the gold for reaching it.
/// </summary>
public class LevelTableData
{
	public int level;
	public double exp;
	public int requireExp;
	public int levelUpReward;
}
