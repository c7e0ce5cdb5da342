// Part of the stand-in for the Unity engine (UnityEngine): the billing stand-in, what the Java
// side's in-app billing would answer. purchaseItemImp(product) answers at the next frame by
// SendMessage to the GameObject named "NativeManager":
//  - unpaid (always, unless a test sets Billing.AnswerPaid): OnItemPurchaseError(<error text>);
//  - paid: OnItemPurchaseComplete(product + SEP + purchase JSON + SEP + signature), SEP being
//    "!@#$^^!@#$" as UserData splits it. The purchase JSON starts with orderId (UserData reads the
//    first field's value as the transaction id): {"orderId":"GPA.<id>","packageName":...,
//    "productId":<product>,"purchaseTime":<ms>,"purchaseState":0,"purchaseToken":<token>};
//    the signature is Base64(HMAC-SHA256(purchase JSON)) under the key GAME_BILLING_KEY (default
//    "local-billing-key"); the game-server stand-in checks it with Sign.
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

		/// <summary>Base64 HMAC-SHA256 of the data under GAME_BILLING_KEY.</summary>
		public static string Sign(string data)
		{
			string key = Environment.GetEnvironmentVariable("GAME_BILLING_KEY");
			if (string.IsNullOrEmpty(key)) key = "local-billing-key";
			using (HMACSHA256 h = new HMACSHA256(Encoding.UTF8.GetBytes(key)))
				return Convert.ToBase64String(h.ComputeHash(Encoding.UTF8.GetBytes(data)));
		}

		internal static void Reset() { AnswerPaid = false; }
	}
}
