// Stand-in for the game's server: shop.php (gold for cash, store purchases, the package list).
// A store purchase is granted only for purchase data signed as the engine's billing stand-in signs it
// (UnityEngine.Billing.Verify: under the billing stand-in's secret of this process) and naming the
// product bought ("productId"); a server in another process than the game refuses every purchase.
using System.Collections.Generic;
using LitJson;

namespace GameServer
{
	/// <summary>A package offer (shop.php 4); its uid is the store sku that the in-app messages name.</summary>
	public sealed class Package
	{
		public string Uid;
		public int CashAmount;
		public int DollorAmount;    // gold
		public int CouponAmount;    // tickets
		public double Price;        // dollars
	}

	static class Shop
	{
		public static List<Package> DefaultPackages()
		{
			return new List<Package>
			{
				new Package { Uid = "package_starter", CashAmount = 50, DollorAmount = 500000, CouponAmount = 5, Price = 0.99 },
				new Package { Uid = "package_big", CashAmount = 300, DollorAmount = 5000000, CouponAmount = 30, Price = 4.99 },
			};
		}

		/// <summary>Gold for cash: shop row data.uid (ShopTableData) costs its price in cash (401 when
		/// short); answers the gold (addPoint, paid by the client) and the cash left.</summary>
		[Protocol("shop.php", 0)]
		static JsonData BuyGold(Call call)
		{
			User user = call.User;
			Dictionary<string, string> row = call.Server.Tables.Row("ShopTableData", "uid", Call.Num(call.Data, "uid").ToString());
			if (row == null) throw new ProtocolError("418", "no such product");
			int price = (int)GameTables.Double(row, "price");
			if (user.Cash < price) throw new ProtocolError("401", "not enough cash");
			user.Cash -= price;
			JsonData data = Json.Obj();
			data["addPoint"] = GameTables.Int(row, "productAmount");
			data["cash"] = user.Cash;
			return data;
		}

		/// <summary>Whether the purchase data is signed as the billing stand-in signs it and names the product.</summary>
		static bool Verify(string signedData, string signature, string product)
		{
			return UnityEngine.Billing.Verify(signedData, signature) && Call.Str(JsonMapper.ToObject(signedData), "productId") == product;
		}

		/// <summary>Store purchase: refused (418) unless data.signed_data with data.signature verifies.
		/// sway 0: shop row data.uid (its googlePlayProduct), its productAmount in cash; sway 1: package
		/// data.uid, its cash, tickets and gold (addPoint, paid by the client).</summary>
		[Protocol("shop.php", 1)]
		static JsonData Purchase(Call call)
		{
			User user = call.User;
			JsonData data = call.Data;
			string uid = Call.Str(data, "uid");
			bool isPackage = Call.Num(data, "sway") == 1;
			Package package = call.State.Packages.Find(p => p.Uid == uid);
			Dictionary<string, string> row = call.Server.Tables.Row("ShopTableData", "uid", uid);
			string product = isPackage ? (package != null ? package.Uid : null) : (row != null ? row["googlePlayProduct"] : null);
			if (product == null || !Verify(Call.Str(data, "signed_data"), Call.Str(data, "signature"), product))
				throw new ProtocolError("418", "purchase not verified");
			JsonData reply = Json.Obj();
			if (isPackage)
			{
				user.Cash += package.CashAmount;
				user.Ticket += package.CouponAmount;
				reply["addPoint"] = package.DollorAmount;
			}
			else
			{
				user.Cash += GameTables.Int(row, "productAmount");
			}
			user.Purchases.Add(uid);
			reply["cash"] = user.Cash;
			reply["ticket"] = user.Ticket;
			return reply;
		}

		/// <summary>The package offers.</summary>
		[Protocol("shop.php", 4)]
		static JsonData Packages(Call call)
		{
			JsonData list = Json.Arr();
			foreach (Package package in call.State.Packages)
			{
				JsonData row = Json.Obj();
				row["uid"] = package.Uid;
				row["cashAmount"] = package.CashAmount;
				row["dollorAmount"] = package.DollorAmount;
				row["couponAmount"] = package.CouponAmount;
				row["price"] = package.Price;
				list.Add(row);
			}
			return list;
		}
	}
}
