// Stand-in for the game's server: log.php (the game log counters, added up per user).
using LitJson;

namespace GameServer
{
	static class Log
	{
		/// <summary>Type 0 names the user by key, type 1 (tutorial) by data.device_id; data holds the
		/// counters above zero (or is null). They are added to the user's GameLog.</summary>
		[Protocol("log.php", 0)]
		[Protocol("log.php", 1)]
		static JsonData GameLog(Call call)
		{
			JsonData data = call.Data;
			User user = Call.Has(call.Request, "key") ? call.User : call.State.Users.Find(u => u.DeviceId.Length > 0 && u.DeviceId == Call.Str(data, "device_id"));
			if (user == null) return null;
			foreach (string name in data.Keys)
			{
				if (name == "device_id") continue;
				long n;
				user.GameLog.TryGetValue(name, out n);
				user.GameLog[name] = n + Call.Num(data, name);
			}
			return null;
		}
	}
}
