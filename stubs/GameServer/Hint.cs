// Stand-in for the game's server: hint.php (race hints used).
using LitJson;

namespace GameServer
{
	static class Hint
	{
		/// <summary>data.add more race hints used; answers the count.</summary>
		[Protocol("hint.php", 0)]
		static JsonData AddHint(Call call)
		{
			User user = call.User;
			user.RaceHintCount += (int)Call.Num(call.Data, "add", 1);
			JsonData data = Json.Obj();
			data["raceHintCount"] = user.RaceHintCount;
			return data;
		}
	}
}
