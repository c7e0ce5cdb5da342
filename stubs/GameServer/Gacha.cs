// Stand-in for the game's server: gacha.php (the cash and ticket roulettes, reward tickets).
using System.Collections.Generic;
using LitJson;

namespace GameServer
{
	static class Gacha
	{
		/// <summary>The wheel's cells: the first RoulletDefine.CELL_COUNT rows of a roulette table.</summary>
		public static List<Dictionary<string, string>> Cells(List<Dictionary<string, string>> rows)
		{
			int cells = GameServerHost.GameConstant("CELL_COUNT", 12, "RoulletDefine");
			return rows.Count > cells ? rows.GetRange(0, cells) : rows;
		}

		/// <summary>Draws a cell by the table's rates; returns its index.</summary>
		static int Draw(Call call, List<Dictionary<string, string>> cells)
		{
			double total = 0;
			foreach (Dictionary<string, string> cell in cells) total += GameTables.Double(cell, "rate");
			double pick = call.State.RandomDouble() * total;
			for (int i = 0; i < cells.Count; i++)
			{
				pick -= GameTables.Double(cells[i], "rate");
				if (pick < 0) return i;
			}
			return cells.Count - 1;
		}

		/// <summary>Draws a cell of the table's wheel for the user; answers what is left (key) and the cell.</summary>
		static JsonData Spin(Call call, string table, string key, int left)
		{
			call.User.LastGachaCell = Draw(call, Cells(call.Server.Tables.Rows(table)));
			JsonData data = Json.Obj();
			data[key] = left;
			data["cell"] = call.User.LastGachaCell;
			return data;
		}

		/// <summary>Cash spin: one cash (401 without); answers the cash left and the drawn cell (the wheel
		/// stops there; the client pays the cell's gold into its money and syncs it).</summary>
		[Protocol("gacha.php", 2)]
		static JsonData CashSpin(Call call)
		{
			User user = call.User;
			if (user.Cash <= 0) throw new ProtocolError("401", "not enough cash");
			user.Cash--;
			return Spin(call, "CashRoulletData", "cash", user.Cash);
		}

		/// <summary>Ticket spin with data.useCount tickets (403 when short); answers the tickets left and
		/// the drawn cell (the client pays its gold times the tickets used).</summary>
		[Protocol("gacha.php", 3)]
		static JsonData TicketSpin(Call call)
		{
			User user = call.User;
			int use = (int)Call.Num(call.Data, "useCount", 1);
			if (use <= 0 || user.Ticket < use) throw new ProtocolError("403", "not enough tickets");
			user.Ticket -= use;
			return Spin(call, "CouponRoulletData", "ticket", user.Ticket);
		}

		/// <summary>Reward tickets (the rewarded ad): data.count tickets more.</summary>
		[Protocol("gacha.php", 4)]
		static JsonData RewardTicket(Call call)
		{
			User user = call.User;
			user.Ticket += (int)Call.Num(call.Data, "count", 1);
			JsonData data = Json.Obj();
			data["ticket"] = user.Ticket;
			return data;
		}
	}
}
