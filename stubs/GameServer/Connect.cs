// Stand-in for the game's server: connect.php (join, login, Facebook link, friends, user key, time).
using LitJson;

namespace GameServer
{
	static class Connect
	{
		/// <summary>Join: a new guest with the starting money, cash and tickets.</summary>
		[Protocol("connect.php", 0)]
		static JsonData Join(Call call)
		{
			User user = call.State.CreateUser(call.State.NewGuestId(), null);
			user.Locale = Call.Str(call.Request, "locale");
			user.DeviceId = Call.Str(call.Request, "device_id");
			return user.UserJson();
		}

		/// <summary>Login: the user of the key, with resetDayQuest 1 at the first login of a day.</summary>
		[Protocol("connect.php", 1)]
		static JsonData Login(Call call)
		{
			User user = call.User;
			user.Locale = Call.Str(call.Request, "locale");
			user.DeviceId = Call.Str(call.Request, "device_id");
			JsonData data = user.UserJson();
			data["resetDayQuest"] = user.RollDay(call.Now) ? 1 : 0;
			return data;
		}

		/// <summary>Facebook link: binds the guest to the Facebook id (isFirst 1, with the link reward
		/// tickets), or answers the user that already has that id (isFirst 0).</summary>
		[Protocol("connect.php", 2)]
		static JsonData LinkFacebook(Call call)
		{
			JsonData data = call.Data;
			string fbId = Call.Str(data, "bindFBId");
			User user = call.State.FindById(fbId, null);
			bool isFirst = user == null;
			if (isFirst)
			{
				user = call.State.FindById(null, Call.Str(call.Request, "gt_id")) ?? call.State.CreateUser(null, null);
				user.FacebookId = fbId;
				user.Ticket += GameServerHost.GameConstant("FACEBOOK_LINK_REWARD_TICKET", 10);
			}
			user.Nickname = Call.Str(data, "bindFBName");
			user.Locale = Call.Str(data, "locale");
			user.DeviceId = Call.Str(data, "device_id");
			JsonData reply = user.UserJson();
			reply["isFirst"] = isFirst ? 1 : 0;
			return reply;
		}

		/// <summary>Friends: data.fb_friend is a JSON list (as a string) of Facebook ids.</summary>
		[Protocol("connect.php", 3)]
		static JsonData AddFriends(Call call)
		{
			User user = call.User;
			JsonData friends = JsonMapper.ToObject(Call.Str(call.Data, "fb_friend"));
			for (int i = 0; i < friends.Count; i++)
			{
				string id = friends[i].ToString();
				if (!user.Friends.Contains(id)) user.Friends.Add(id);
			}
			return null;
		}

		/// <summary>User key of the guest or Facebook id. An id that the state file does not hold (a
		/// data folder from before it was kept) gets a fresh user.</summary>
		[Protocol("connect.php", 5)]
		static JsonData UserKey(Call call)
		{
			string fbId = Call.Str(call.Request, "fb_id");
			string guestId = Call.Str(call.Request, "gt_id");
			User user = call.State.FindById(fbId, guestId);
			if (user == null)
			{
				if (fbId.Length == 0 && guestId.Length == 0) throw new ProtocolError("407", "no id");
				user = call.State.CreateUser(guestId, fbId);
			}
			if (user.Key.Length == 0) user.Key = System.Guid.NewGuid().ToString("N");
			JsonData data = Json.Obj();
			data["key"] = user.Key;
			return data;
		}

		/// <summary>Server time only (the envelope's serverTime).</summary>
		[Protocol("connect.php", 6)]
		static JsonData SyncTime(Call call)
		{
			return null;
		}
	}
}
