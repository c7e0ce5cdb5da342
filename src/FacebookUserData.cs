/// <summary>
/// A friend or an invitable friend from the Graph lists (friends.data, invitable_friends.data).
/// </summary>
public class FacebookUserData
{
	public string id;
	public string name;
}
