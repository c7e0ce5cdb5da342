// Stand-in for the game's server: attendance.php (weekly and monthly attendance). A day's reward
// (AttendWeekTableData / AttendMonthTableData rewardValue, of the kind its reward icon shows) arrives as a mail.
using System.Collections.Generic;
using LitJson;

namespace GameServer
{
	static class Attendance
	{
		static JsonData Entry(int next, int time)
		{
			JsonData entry = Json.Obj();
			entry["idx"] = next;
			entry["time"] = time;
			return entry;
		}

		/// <summary>For the week and the month: the next day's index and the time of the last attendance (0: never).</summary>
		[Protocol("attendance.php", 0)]
		static JsonData Load(Call call)
		{
			User user = call.User;
			JsonData data = Json.Obj();
			data["attendance7"] = Entry(user.WeekNext, user.WeekTime);
			data["attendance28"] = Entry(user.MonthNext, user.MonthTime);
			return data;
		}

		/// <summary>Records data.attendance7 / attendance28 {isAttend, idx, time}: once a day, day idx is
		/// attended, its reward is mailed, and the next index follows (cycling through the table).</summary>
		[Protocol("attendance.php", 1)]
		static JsonData Record(Call call)
		{
			User user = call.User;
			JsonData data = call.Data;
			if (Attend(call, data, "attendance7", "AttendWeekTableData", user.WeekTime, ref user.WeekNext))
				user.WeekTime = (int)call.Now;
			if (Attend(call, data, "attendance28", "AttendMonthTableData", user.MonthTime, ref user.MonthNext))
				user.MonthTime = (int)call.Now;
			return null;
		}

		static bool Attend(Call call, JsonData data, string key, string table, int lastTime, ref int next)
		{
			if (!Call.Has(data, key) || !Call.Bool(data[key], "isAttend")) return false;
			if (lastTime > 0 && ServerState.Day(lastTime) == ServerState.Day(call.Now)) return false;
			List<Dictionary<string, string>> days = call.Server.Tables.Rows(table);
			int idx = (int)Call.Num(data[key], "idx", next);
			if (idx < 0 || idx >= days.Count) idx = next % days.Count;
			string what = key == "attendance7" ? "weekly" : "monthly";
			string icon = days[idx]["spriteName"];
			int reward = icon.EndsWith("diamond") ? 0 : icon.EndsWith("ticket") ? 2 : 1;
			call.State.AddMail(call.User, "Attendance reward (" + what + ", day " + (idx + 1) + ").", reward, GameTables.Int(days[idx], "rewardValue"));
			next = (idx + 1) % days.Count;
			return true;
		}
	}
}
