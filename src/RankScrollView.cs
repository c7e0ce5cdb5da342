/// <summary>
/// The friend ranking list of FrameSubRank: a RecycleScrollView whose rows are RankListItem.
/// </summary>
public class RankScrollView : RecycleScrollView
{
}
