// Stand-in for the game's server: recharge.php (refill count, coin and mega time bonus).
using System;
using System.Collections.Generic;
using LitJson;

namespace GameServer
{
	static class Recharge
	{
		/// <summary>Refill: data.add more refills used today; answers the count.</summary>
		[Protocol("recharge.php", 0)]
		static JsonData Refill(Call call)
		{
			User user = call.User;
			user.RechargeCount += (int)Call.Num(call.Data, "add", 1);
			JsonData data = Json.Obj();
			data["rechargeCount"] = user.RechargeCount;
			return data;
		}

		static int RechargeTime(Call call, int row)
		{
			return GameTables.Int(call.Server.Tables.Rows("TimeRewardData")[row], "rechargeTime");
		}

		static int Remaining(Call call, long next) { return (int)Math.Max(0, next - call.Now); }

		/// <summary>The claim of the bonus of TimeRewardData row whose next time is next (see CoinBonus).</summary>
		static JsonData Claim(Call call, ref long next, int row, string key)
		{
			if (next <= call.Now) next = call.Now + RechargeTime(call, row);
			JsonData data = Json.Obj();
			data[key] = Remaining(call, next);
			return data;
		}

		/// <summary>Coin bonus claimed (TimeRewardData row 0): the next one comes after its recharge
		/// time; answers the seconds to it. The client pays the class's reward. A claim before its time
		/// only answers the seconds left.</summary>
		[Protocol("recharge.php", 1)]
		static JsonData CoinBonus(Call call)
		{
			return Claim(call, ref call.User.NextCoinTime, 0, "normalTimeRecharge");
		}

		/// <summary>The time bonus table (TimeRewardData rows 0 and 1), as the balance data sends it.</summary>
		public static JsonData TimeRewardJson(GameTables tables)
		{
			List<Dictionary<string, string>> rows = tables.Rows("TimeRewardData");
			JsonData data = Json.Obj();
			data["normalRewardTime"] = GameTables.Int(rows[0], "rechargeTime");
			data["megaRewardTime"] = GameTables.Int(rows[1], "rechargeTime");
			JsonData normal = Json.Arr(), mega = Json.Arr();
			foreach (long v in GameTables.Longs(rows[0], "reward")) normal.Add(Json.Int(v));
			foreach (long v in GameTables.Longs(rows[1], "reward")) mega.Add(Json.Int(v));
			data["normalRewardDollor"] = normal;
			data["magaRewardDollor"] = mega;
			return data;
		}

		[Protocol("recharge.php", 2)]
		static JsonData Table(Call call)
		{
			return TimeRewardJson(call.Server.Tables);
		}

		/// <summary>Mega bonus claimed (TimeRewardData row 1), as the coin bonus.</summary>
		[Protocol("recharge.php", 3)]
		static JsonData MegaBonus(Call call)
		{
			return Claim(call, ref call.User.NextMegaTime, 1, "megaTimeRecharge");
		}

		/// <summary>Seconds until the coin and mega bonuses can be claimed (0 for a new user).</summary>
		[Protocol("recharge.php", 4)]
		static JsonData Times(Call call)
		{
			User user = call.User;
			JsonData data = Json.Obj();
			data["normalTimeRecharge"] = Remaining(call, user.NextCoinTime);
			data["megaTimeRecharge"] = Remaining(call, user.NextMegaTime);
			return data;
		}
	}
}
