// Stand-in for the game's server: jackpot.php (the jackpot's period: it grows over each day).
using LitJson;

namespace GameServer
{
	static class Jackpot
	{
		/// <summary>The current period (today, local time) and the gold the jackpot reaches at its end.</summary>
		[Protocol("jackpot.php", 2)]
		static JsonData ResetTime(Call call)
		{
			long start = new System.DateTimeOffset(ServerState.Day(call.Now)).ToUnixTimeSeconds();
			JsonData period = Json.Obj();
			period["startTime"] = (int)start;
			period["endTime"] = (int)(start + 86400);
			period["baseGold"] = 100000000;
			JsonData data = Json.Obj();
			data["jackpotResetTime"] = period;
			return data;
		}
	}
}
