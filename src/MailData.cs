using LitJson;

/// <summary>
/// One mail of the mail box. reward is the reward type (0 cash, 1 gold, 2 ticket) and count its
/// amount; read is 0 while unread.
/// </summary>
public class MailData
{
	public long idx;
	public string message;
	public int reward;
	public int count;
	public int read;

	public void SetJson(JsonData json)
	{
		idx = long.Parse(json["idx"].ToString());
		message = (string)json["message"];
		reward = (int)json["reward"];
		count = (int)json["count"];
		read = (int)json["read"];
	}
}
