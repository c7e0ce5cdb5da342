// Stand-in for the game's server: the per-user state, kept in memory and in the data folder
// (<DataDir>/server_state.json, written after each request, read at start), and the user list with
// its lookups. Money moves by the client's money syncs (roby.php 2); gold rewards are
// answered for the client to add and sync, cash and tickets are kept here and answered as totals.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using LitJson;

namespace GameServer
{
	public sealed class Mail
	{
		public long Idx;
		public string Message;
		public int Reward;      // RewardType: 0 cash, 1 gold, 2 ticket
		public int Count;
		public bool Delivered;  // sent to the client once (mailBox.php 0 or 4): "read" 1 afterwards

		public JsonData ToJson()
		{
			JsonData mail = Json.Obj();
			mail["idx"] = Json.Int(Idx);
			mail["message"] = Message;
			mail["reward"] = Reward;
			mail["count"] = Count;
			mail["read"] = Delivered ? 1 : 0;
			return mail;
		}
	}

	public sealed class User
	{
		public string GuestId = string.Empty;
		public string FacebookId = string.Empty;
		public string Key = string.Empty;
		public string Nickname = "guest";
		public string Locale = string.Empty;
		public string DeviceId = string.Empty;

		public long Money;
		public int Cash;
		public int Ticket;
		public double Exp;
		public int RoomClass;
		public int Level = 1;
		public int RechargeCount;
		public int RaceHintCount;

		public DateTime Today;                                  // the day of the last login (daily resets)
		public HashSet<int> DailyDone = new HashSet<int>();     // quest uids rewarded today
		public List<Mail> Mails = new List<Mail>();             // not yet accepted
		public long NextCoinTime;                               // time bonus (recharge.php): claimable from
		public long NextMegaTime;
		public int WeekNext, WeekTime, MonthNext, MonthTime;    // attendance: next day index, last time
		public List<string> Friends = new List<string>();       // fb ids (connect.php 3)
		public HashSet<string> TicketSentToday = new HashSet<string>();
		public HashSet<string> Invited = new HashSet<string>();
		public Dictionary<string, long> GameLog = new Dictionary<string, long>();
		public List<string> Purchases = new List<string>();     // granted store purchases (uid)
		public int LastGachaCell = -1;

		/// <summary>The keys that SetUserData reads (connect.php 0, 1 and 2).</summary>
		public JsonData UserJson()
		{
			JsonData data = Json.Obj();
			data["point"] = Money;
			data["cash"] = Cash;
			data["ticket"] = Ticket;
			data["rechargeCount"] = RechargeCount;
			data["raceHintCount"] = RaceHintCount;
			data["exp"] = Exp;
			if (GuestId.Length > 0) data["gt_id"] = GuestId;
			data["roomClass"] = RoomClass;
			return data;
		}

		/// <summary>At the first call of a new day, resets the day's counts; says whether it did.</summary>
		public bool RollDay(long now)
		{
			DateTime day = ServerState.Day(now);
			if (day == Today) return false;
			Today = day;
			DailyDone.Clear();
			TicketSentToday.Clear();
			RechargeCount = 0;
			return true;
		}
	}

	public sealed class ServerState
	{
		/// <summary>What the state file holds.</summary>
		sealed class Saved { public List<User> Users; public long NextMailIdx, RaceAnchor; }
		static readonly JsonSerializerOptions s_json = new JsonSerializerOptions { IncludeFields = true };

		readonly GameServerHost m_host;
		readonly Random m_random = new Random();
		readonly string m_file;
		long m_nextMailIdx = 1;

		public readonly List<User> Users = new List<User>();
		public readonly List<Package> Packages = Shop.DefaultPackages();
		public long RaceAnchor;     // endDate of race number 0 of the cycle (roby.php 5), 0 before the first request

		public ServerState(GameServerHost host)
		{
			m_host = host;
			m_file = string.IsNullOrEmpty(host.Settings.DataDir) ? null : Path.Combine(host.Settings.DataDir, "server_state.json");
			if (m_file != null && File.Exists(m_file))
			{
				Saved saved = JsonSerializer.Deserialize<Saved>(File.ReadAllText(m_file), s_json);
				Users.AddRange(saved.Users);
				m_nextMailIdx = saved.NextMailIdx;
				RaceAnchor = saved.RaceAnchor;
				return;
			}
			foreach (JsonData row in host.Tables.RankPlayers())
			{
				var other = new User { FacebookId = Call.Str(row, "fb_id"), Nickname = Call.Str(row, "fb_name") };
				if (other.FacebookId.Length == 0 || FindById(other.FacebookId, null) != null) continue;
				other.Locale = Call.Str(row, "locale");
				other.Money = Call.Num(row, "point");
				other.Exp = Call.Dbl(row, "exp");
				Users.Add(other);
			}
		}

		/// <summary>Writes the state file (when there is a data folder).</summary>
		public void Save()
		{
			if (m_file == null) return;
			Directory.CreateDirectory(Path.GetDirectoryName(m_file));
			File.WriteAllText(m_file, JsonSerializer.Serialize(new Saved { Users = Users, NextMailIdx = m_nextMailIdx, RaceAnchor = RaceAnchor }, s_json));
		}

		public static DateTime Day(long unix) { return DateTimeOffset.FromUnixTimeSeconds(unix).LocalDateTime.Date; }

		public int Random(int max) { return m_random.Next(max); }
		public double RandomDouble() { return m_random.NextDouble(); }

		public User FindByKey(string key)
		{
			if (string.IsNullOrEmpty(key)) return null;
			return Users.Find(u => u.Key == key);
		}

		/// <summary>The user with this Facebook id, else the one with this guest id.</summary>
		public User FindById(string fbId, string guestId)
		{
			User user = string.IsNullOrEmpty(fbId) ? null : Users.Find(u => u.FacebookId == fbId);
			if (user == null && !string.IsNullOrEmpty(guestId)) user = Users.Find(u => u.GuestId == guestId);
			return user;
		}

		/// <summary>A new user with the starting money, cash and tickets, the highest room class that
		/// money reaches (ClassTableData.limit), and the welcome mails.</summary>
		public User CreateUser(string guestId, string fbId)
		{
			GameServerSettings s = m_host.Settings;
			var user = new User
			{
				GuestId = guestId ?? string.Empty,
				FacebookId = fbId ?? string.Empty,
				Key = Guid.NewGuid().ToString("N"),
				Money = s.StartMoney,
				Cash = s.StartCash,
				Ticket = s.StartTicket,
			};
			foreach (Dictionary<string, string> row in m_host.Tables.Rows("ClassTableData"))
				if (user.Money >= GameTables.Long(row, "limit")) user.RoomClass = Math.Max(user.RoomClass, GameTables.Int(row, "uid"));
			Users.Add(user);
			AddMail(user, "Welcome! Here is some gold to start with.", 1, 100000);
			AddMail(user, "Welcome gift: roulette tickets.", 2, 5);
			return user;
		}

		public string NewGuestId()
		{
			string id;
			do id = "gt" + Random(int.MaxValue).ToString("D10"); while (FindById(null, id) != null);
			return id;
		}

		public Mail AddMail(User user, string message, int reward, int count)
		{
			var mail = new Mail { Idx = m_nextMailIdx++, Message = message, Reward = reward, Count = count };
			user.Mails.Add(mail);
			return mail;
		}

		/// <summary>Pays a cash or ticket reward into the user's state; a gold reward is returned for the client.</summary>
		public long Grant(User user, int rewardType, int count)
		{
			if (rewardType == 0) user.Cash += count;
			else if (rewardType == 2) user.Ticket += count;
			else if (rewardType == 1) return count;
			return 0;
		}

		/// <summary>The reply of a reward: {addGold, cash, ticket}.</summary>
		public static JsonData RewardJson(User user, long addGold)
		{
			JsonData data = Json.Obj();
			data["addGold"] = Json.Int(addGold);
			data["cash"] = user.Cash;
			data["ticket"] = user.Ticket;
			return data;
		}
	}
}
