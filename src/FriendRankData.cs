/// <summary>
/// One row of the friend rank list (rank.php 1); is_sended is 1 once a ticket went to this friend.
/// </summary>
public class FriendRankData : RankData
{
	public int is_sended;
}
