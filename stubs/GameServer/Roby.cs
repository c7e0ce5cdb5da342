// Stand-in for the game's server: roby.php (money sync, level up, the race list).
using System;
using System.Collections.Generic;
using LitJson;

namespace GameServer
{
	static class Roby
	{
		/// <summary>Money sync: data.gold is the money the client added since its last sync (data.result
		/// its total), data.exp the exp added, data.roomClass its class.</summary>
		[Protocol("roby.php", 2)]
		static JsonData SyncMoney(Call call)
		{
			User user = call.User;
			JsonData data = call.Data;
			user.Money += Call.Num(data, "gold");
			user.Exp += Call.Dbl(data, "exp");
			user.RoomClass = Math.Max(user.RoomClass, (int)Call.Num(data, "roomClass"));
			return null;
		}

		/// <summary>Level up: the reward of the level's row (LevelTableData.levelUpReward), which the
		/// client pays into the money and syncs.</summary>
		[Protocol("roby.php", 4)]
		static JsonData LevelUp(Call call)
		{
			User user = call.User;
			int level = (int)Call.Num(call.Data, "lv");
			user.Level = Math.Max(user.Level, level);
			JsonData data = Json.Obj();
			data["rewardGold"] = GameTables.Int(call.Server.Tables.Row("LevelTableData", "level", level.ToString()), "levelUpReward");
			return data;
		}

		/// <summary>The races of the client's dummy race file, re-timed into an endless cycle: race n of
		/// the cycle ends at RaceAnchor + n * spacing (the file's spacing) and is file race n mod count,
		/// idx n (numbered from 0, as in the file). The answer starts at the next race to end; when its betting window
		/// (GameDefine.BETTING_WAIT_TIME before its endDate) is not open yet, the cycle is moved so that
		/// it opens now.</summary>
		[Protocol("roby.php", 5)]
		static JsonData Races(Call call)
		{
			JsonData file = call.Server.Tables.RaceFile();
			int count = file.Count;
			var ends = new List<long>();
			for (int i = 0; i < count; i++) ends.Add(Call.Num(file[i], "endDate"));
			ends.Sort();
			long wait = GameServerHost.GameConstant("BETTING_WAIT_TIME", 180);
			long spacing = count > 1 ? (ends[count - 1] - ends[0]) / (count - 1) : 0;
			if (spacing <= 0) spacing = wait + 60;

			ServerState state = call.State;
			long now = call.Now;
			long n = state.RaceAnchor == 0 ? 0 : Math.Max(0, (now - state.RaceAnchor + spacing - 1) / spacing);
			if (state.RaceAnchor == 0 || state.RaceAnchor + n * spacing - wait > now)
				state.RaceAnchor = now + wait - n * spacing;

			JsonData races = Json.Arr();
			for (long k = n; k < n + count; k++)
			{
				JsonData race = JsonMapper.ToObject(file[(int)(k % count)].ToJson());
				race["idx"] = (int)k;
				race["endDate"] = (int)(state.RaceAnchor + k * spacing);
				races.Add(race);
			}
			return races;
		}
	}
}
