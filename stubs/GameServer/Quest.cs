// Stand-in for the game's server: quest.php (daily missions: today's rewarded missions, reward).
using System.Collections.Generic;
using LitJson;

namespace GameServer
{
	static class Quest
	{
		/// <summary>The uids of the missions rewarded today.</summary>
		[Protocol("quest.php", 0)]
		static JsonData States(Call call)
		{
			JsonData uids = Json.Arr();
			foreach (int uid in call.User.DailyDone) uids.Add(uid);
			JsonData data = Json.Obj();
			data["uids"] = uids;
			return data;
		}

		/// <summary>The reward of mission data.uid from the daily table (DailyTableData rewardType,
		/// rewardCount), once a day (411 after).</summary>
		[Protocol("quest.php", 1)]
		static JsonData Reward(Call call)
		{
			User user = call.User;
			int uid = (int)Call.Num(call.Data, "uid");
			if (user.DailyDone.Contains(uid)) throw new ProtocolError("411", "already rewarded today");
			user.DailyDone.Add(uid);
			Dictionary<string, string> row = call.Server.Tables.Row("DailyTableData", "uid", uid.ToString());
			long gold = call.State.Grant(user, GameTables.Int(row, "rewardType"), GameTables.Int(row, "rewardCount"));
			return ServerState.RewardJson(user, gold);
		}
	}
}
