// Stand-in for the game's server: rank.php (world and friend ranks, send a ticket, invite).
using System.Collections.Generic;
using LitJson;

namespace GameServer
{
	static class Rank
	{
		/// <summary>Orders as the client's RankDataCompare: more money first, then more exp.</summary>
		static List<User> Ranked(List<User> users)
		{
			users.Sort((a, b) => a.Money != b.Money ? b.Money.CompareTo(a.Money) : b.Exp.CompareTo(a.Exp));
			return users;
		}

		static JsonData Row(User user)
		{
			JsonData row = Json.Obj();
			row["fb_id"] = user.FacebookId;
			row["fb_name"] = user.Nickname;
			row["nickName"] = user.Nickname;
			row["locale"] = user.Locale;
			row["point"] = (int)System.Math.Min(user.Money, int.MaxValue);
			row["exp"] = user.Exp;
			return row;
		}

		static JsonData Answer(User me, List<User> ranked, JsonData rows)
		{
			JsonData mine = Json.Obj();
			mine["rank"] = ranked.IndexOf(me) + 1;
			mine["fb_name"] = me.Nickname;
			JsonData data = Json.Obj();
			data["rank"] = rows;
			data["me"] = mine;
			return data;
		}

		/// <summary>World rank: every player with a Facebook id, and the user's place.</summary>
		[Protocol("rank.php", 0)]
		static JsonData World(Call call)
		{
			User me = call.User;
			List<User> ranked = Ranked(call.State.Users.FindAll(u => u.FacebookId.Length > 0 || u == me));
			JsonData rows = Json.Arr();
			foreach (User user in ranked) rows.Add(Row(user));
			return Answer(me, ranked, rows);
		}

		/// <summary>Friend rank: the user and the players among its friends (connect.php 3), each with
		/// is_sended 1 when the user sent it a ticket today.</summary>
		[Protocol("rank.php", 1)]
		static JsonData Friends(Call call)
		{
			User me = call.User;
			List<User> ranked = Ranked(call.State.Users.FindAll(u => u == me || (u.FacebookId.Length > 0 && me.Friends.Contains(u.FacebookId))));
			JsonData rows = Json.Arr();
			foreach (User user in ranked)
			{
				JsonData row = Row(user);
				row["is_sended"] = me.TicketSentToday.Contains(user.FacebookId) ? 1 : 0;
				rows.Add(row);
			}
			return Answer(me, ranked, rows);
		}

		/// <summary>Sends a friend (data.fb_id) a ticket, once a day: it arrives in the friend's mail.</summary>
		[Protocol("rank.php", 2)]
		static JsonData SendTicket(Call call)
		{
			User me = call.User;
			string fbId = Call.Str(call.Data, "fb_id");
			if (me.TicketSentToday.Add(fbId))
			{
				User friend = call.State.FindById(fbId, null);
				if (friend != null) call.State.AddMail(friend, "A ticket from " + me.Nickname + ".", 2, 1);
			}
			return null;
		}

		/// <summary>Invite (data.fri_id): the invite reward tickets, once a friend; answers the tickets.</summary>
		[Protocol("rank.php", 6)]
		static JsonData Invite(Call call)
		{
			User me = call.User;
			if (me.Invited.Add(Call.Str(call.Data, "fri_id")))
				me.Ticket += GameServerHost.GameConstant("FACEBOOK_INVITE_REWARD_TICKET", 1);
			JsonData data = Json.Obj();
			data["ticket"] = me.Ticket;
			return data;
		}
	}
}
