// Stand-in for the game's server: system.php (app version, notices, event, balance data).
using System.Collections.Generic;
using LitJson;

namespace GameServer
{
	static class ServerSystem
	{
		/// <summary>The app version and season (GameServerSettings, default the client's own).</summary>
		[Protocol("system.php", 0)]
		static JsonData AppVersion(Call call)
		{
			JsonData data = Json.Obj();
			data["appVer"] = call.Server.Settings.AppVersion;
			data["appSeason"] = call.Server.Settings.AppSeason;
			return data;
		}

		/// <summary>Two notices, each with an image that this server serves.</summary>
		[Protocol("system.php", 1)]
		static JsonData Notices(Call call)
		{
			JsonData notices = Json.Arr();
			for (int i = 1; i <= 2; i++)
			{
				JsonData notice = Json.Obj();
				notice["imageUrl"] = call.BaseUrl + "notice/notice" + i + ".png";
				notices.Add(notice);
			}
			JsonData data = Json.Obj();
			data["notices"] = notices;
			return data;
		}

		/// <summary>No event running.</summary>
		[Protocol("system.php", 2)]
		static JsonData Event(Call call)
		{
			return Json.Obj();
		}

		/// <summary>Balance data: the server's own values of the tables whose rewards it answers
		/// (roulette cells, time bonus, level-up and class rewards).</summary>
		[Protocol("system.php", 9)]
		static JsonData Balance(Call call)
		{
			GameTables tables = call.Server.Tables;
			JsonData data = Json.Obj();

			JsonData gacha = Json.Obj();
			gacha["cash"] = Roulette(tables.Rows("CashRoulletData"));
			gacha["ticket"] = Roulette(tables.Rows("CouponRoulletData"));
			data["gacha"] = gacha;

			data["timeReward"] = Recharge.TimeRewardJson(tables);

			JsonData levelReward = Json.Obj();
			foreach (Dictionary<string, string> row in tables.Rows("LevelTableData"))
				levelReward[row["level"]] = GameTables.Int(row, "levelUpReward");
			data["levelReward"] = levelReward;

			JsonData classReward = Json.Arr();
			foreach (Dictionary<string, string> row in tables.Rows("ClassRewardData"))
				classReward.Add(GameTables.Int(row, "count"));
			data["classReward"] = classReward;
			return data;
		}

		static JsonData Roulette(List<Dictionary<string, string>> rows)
		{
			JsonData cells = Json.Obj();
			JsonData type = Json.Arr(), amount = Json.Arr(), rate = Json.Arr();
			foreach (Dictionary<string, string> row in Gacha.Cells(rows))
			{
				type.Add(GameTables.Int(row, "type"));
				amount.Add(Json.Int(GameTables.Long(row, "amount")));
				rate.Add(GameTables.Double(row, "rate"));
			}
			cells["type"] = type;
			cells["amount"] = amount;
			cells["rate"] = rate;
			return cells;
		}
	}
}
