// Stand-in for the game's server: mailBox.php (new mail, accept, new-mail count, all mail).
using LitJson;

namespace GameServer
{
	static class MailBox
	{
		/// <summary>The mails not yet sent to the client ("read" 0); they count as sent from now on.</summary>
		[Protocol("mailBox.php", 0)]
		static JsonData NewMails(Call call)
		{
			JsonData mails = Json.Arr();
			foreach (Mail mail in call.User.Mails)
			{
				if (mail.Delivered) continue;
				mails.Add(mail.ToJson());
				mail.Delivered = true;
			}
			return mails;
		}

		/// <summary>Accepts mail data.idx: its cash or tickets go to the user, its gold to the client
		/// (addGold). An unknown or accepted mail gives nothing.</summary>
		[Protocol("mailBox.php", 1)]
		static JsonData Accept(Call call)
		{
			User user = call.User;
			long idx = Call.Num(call.Data, "idx");
			Mail mail = user.Mails.Find(m => m.Idx == idx);
			long gold = 0;
			if (mail != null)
			{
				user.Mails.Remove(mail);
				gold = call.State.Grant(user, mail.Reward, mail.Count);
			}
			return ServerState.RewardJson(user, gold);
		}

		/// <summary>The number of mails not yet sent to the client.</summary>
		[Protocol("mailBox.php", 3)]
		static JsonData NewCount(Call call)
		{
			JsonData data = Json.Obj();
			data["new"] = call.User.Mails.FindAll(m => !m.Delivered).Count;
			return data;
		}

		/// <summary>Every mail not yet accepted ("read" 1 for those sent before); all count as sent.</summary>
		[Protocol("mailBox.php", 4)]
		static JsonData AllMails(Call call)
		{
			JsonData mails = Json.Arr();
			foreach (Mail mail in call.User.Mails)
			{
				mails.Add(mail.ToJson());
				mail.Delivered = true;
			}
			return mails;
		}
	}
}
