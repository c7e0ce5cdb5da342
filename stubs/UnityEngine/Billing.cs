// Part of the stand-in for the Unity engine (UnityEngine): the billing stand-in, what the Java
// side's in-app billing would answer. purchaseItemImp(product) answers at the next frame by
// SendMessage to the GameObject named "NativeManager":
//  - unpaid (always, unless a test sets Billing.AnswerPaid): OnItemPurchaseError(<error text>);
//  - paid: OnItemPurchaseComplete(product + SEP + purchase JSON + SEP + signature), SEP being
//    "!@#$^^!@#$" as UserData splits it. The purchase JSON starts with orderId (UserData reads the
//    first field's value as the transaction id): {"orderId":"GPA.<id>","packageName":...,
//    "productId":<product>,"purchaseTime":<ms>,"purchaseState":0,"purchaseToken":<token>};
//    the signature is Base64(HMAC-SHA256(purchase JSON)) under a secret key made for this process
//    (no setting, no default); a game-server stand-in in the same process checks it with Verify,
//    one in another process (bash start.sh) refuses every purchase.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class Billing
	{
		/// <summary>Only a test sets this: then purchases are answered paid. Host.Reset clears it.</summary>
		public static bool AnswerPaid;
		internal const string Separator = "!@#$^^!@#$";
		static readonly byte[] s_secret = RandomNumberGenerator.GetBytes(32);

		internal static void Purchase(string product)
		{
			bool paid = AnswerPaid;
			Engine.NextFrame(() =>
			{
				GameObject target = Materializer.FindPath("NativeManager", false);
				if (target == null) { Debug.LogWarning("Billing: no NativeManager object to answer " + product); return; }
				if (!paid)
				{
					Messages.Send(target, "OnItemPurchaseError", "Purchase of " + product + " not completed: payment not made", SendMessageOptions.RequireReceiver);
					return;
				}
				string token = Guid.NewGuid().ToString("N");
				string purchase = "{\"orderId\":\"GPA." + token.Substring(0, 20) + "\",\"packageName\":\"com.example.game\",\"productId\":\"" + product
					+ "\",\"purchaseTime\":" + DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + ",\"purchaseState\":0,\"purchaseToken\":\"" + token + "\"}";
				Messages.Send(target, "OnItemPurchaseComplete", product + Separator + purchase + Separator + Sign(purchase), SendMessageOptions.RequireReceiver);
			});
		}

		/// <summary>Base64 HMAC-SHA256 of the data under this process's secret.</summary>
		static string Sign(string data)
		{
			return Convert.ToBase64String(HMACSHA256.HashData(s_secret, Encoding.UTF8.GetBytes(data)));
		}

		/// <summary>Whether the signature is the one this billing stand-in gave for the data.</summary>
		public static bool Verify(string data, string signature) { return Sign(data) == signature; }

		internal static void Reset() { AnswerPaid = false; }
	}
}
