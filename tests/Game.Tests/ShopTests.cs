/*
 * Drives the game's shop through a GameSession and its test server. It covers buying gold with
 * cash, unpaid and paid store purchases, a purchase answer signed with a different key, a one-time
 * package offer, and the in-app message campaigns (alarms, popups, product popups) shown when the
 * shop opens. The nested Game writes the campaign file before starting the game and pins the
 * server clock to today's local noon plus Shift, so the campaign windows that At builds are hours
 * from that noon. Alarms closes alarm popups one by one to read the order they were shown in.
 * Background moves Shift while the app is paused, to test hiding for the session and for the day.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Issue 11: the shop, store purchases, package offers and the in-app message popups.</summary>
	public class ShopTests
	{
		/// <summary>
		/// Paths of the shop modal and of a row in each of its tab grids, in the form Session.Find,
		/// Label and Tap take.
		/// </summary>
		const string Shop = "RootMain/FrameModalShop";
		const string GoldRow = Shop + "/scrollViewGold/grid/PrefabItem(Clone)";
		const string CashRow = Shop + "/scrollViewCash/grid/PrefabItem(Clone)";
		const string PackageRow = Shop + "/scrollViewPackage/grid/PackagePrefabItem(Clone)";
		/// <summary>
		/// The alarm modal that Alarms polls and closes.
		/// </summary>
		const string Alarm = "RootMain/FrameModalIAMAlarm";

		/// <summary>The server's clock: today's local noon (so a few hours never cross a date), moving
		/// with the device, plus Shift.</summary>
		static readonly long Noon = new DateTimeOffset( DateTime.Today.AddHours( 12 ) ).ToUnixTimeSeconds();

		/// <summary>A game started with these campaigns in the Sway file ("{img}" = an image the server serves).</summary>
		sealed class Game : IDisposable
		{
			public readonly GameSession Session;
			/// <summary>
			/// Seconds added to the server clock. Background raises it, so the server sees time
			/// pass without the test waiting for it.
			/// </summary>
			public long Shift;

			/// <summary>
			/// The campaigns are raw JSON objects as built by AlarmCampaign and Package.
			/// </summary>
			public Game( params string[] campaigns )
			{
				Session = new GameSession();
				// The file is written only when campaigns are given. The campaigns are joined into
				// one JSON array, each "{img}" becomes the server's iam.png URL, and this happens
				// before StartToMain below.
				if( campaigns.Length > 0 )
					File.WriteAllText( Path.Combine( Session.DataDir, "sway_iam.json" ), ( "[" + string.Join( ",", campaigns ) + "]" ).Replace( "{img}", Session.Server.BaseUrl + "iam.png" ) );
				// The lambda captures the device clock taken here, not the replaced one, so it
				// does not call itself. Subtracting the first reading starts the server at Noon.
				// For example, with first = 1000 and the device later at 1030, the server reads
				// Noon + 30; after Background( 1900 ) it reads Noon + 1930.
				Func<long> device = Session.Server.Clock;
				long first = device();
				Session.Server.Clock = () => Noon + device() - first + Shift;
				// Started only after the clock is replaced, so every server time the game sees is
				// measured from noon.
				Session.StartToMain();
			}

			public void OpenShop()
			{
				Session.Tap( "RootMain", "OnClickShop" );
				// The wait lets the shop, and any message it brings up, appear before the caller
				// asserts.
				Session.Wait( 1f );
			}

			public void CloseShop()
			{
				Session.Tap( Shop, "OnClickClose" );
				Session.Wait( 1f );
			}

			/// <summary>Closes each alarm in turn (the i-th by buttons[i], else by cancel) and returns their messages.</summary>
			public string[] Alarms( params string[] buttons )
			{
				var shown = new System.Collections.Generic.List<string>();
				// Each pass records the open alarm's message and then closes it, so the returned
				// order is the order in which the game showed them. An empty array means no alarm
				// was open.
				while( Session.Find( Alarm ) != null && Session.Find( Alarm ).activeSelf )
				{
					shown.Add( Session.Label( Alarm + "/contents/label_message" ) );
					// After adding, shown.Count is the 1-based number of this alarm, so alarm n
					// uses buttons[n - 1]. For example, Alarms( "OnClickNotToday" ) with two
					// alarms closes the first with OnClickNotToday and the second with
					// OnClickCancel.
					string button = shown.Count <= buttons.Length ? buttons[shown.Count - 1] : "OnClickCancel";
					// "Escape" is not a button: it is sent as the hardware back key through Host.
					if( button == "Escape" )
						Host.PressKey( KeyCode.Escape );
					else
						Session.Tap( Alarm, button );
					// Gives the next alarm time to appear before the loop checks again.
					Session.Wait( 0.5f );
				}
				return shown.ToArray();
			}

			/// <summary>The app in the background while the server's clock moves on, then back.</summary>
			public void Background( long seconds )
			{
				// Shift changes while the app is paused, so on resume the server clock has jumped
				// by the given seconds. The 2 s wait lets the game react to the resume.
				Host.Pause( true );
				Shift += seconds;
				Host.Pause( false );
				Session.Wait( 2f );
			}

			public void Dispose() => Session.Dispose();
		}

		/// <summary>A date of the campaign file, hours from noon.</summary>
		static string At( double hours ) => DateTimeOffset.FromUnixTimeSeconds( Noon + (long)( hours * 3600 ) ).UtcDateTime.ToString( "yyyy-MM-dd HH:mm:ss" );

		/// <summary>An alarm campaign whose message is its serial.</summary>
		static string AlarmCampaign( string serial, int priority, string position = "shop", double from = -3, double to = 3, string destination = "gold" )
			=> $$"""{"msg_serial":"{{serial}}","msg_serial_grp":"g{{serial}}","actions":[{"action":"alarm","start_time":"{{At( from )}}","end_time":"{{At( to )}}","priority":{{priority}},"positions":["{{position}}"],"destination":"{{destination}}","content":"{{serial}}"}]}""";

		/// <summary>A one-time offer of the package "package_starter" on the shop and popup shelves, its popup at the positions.</summary>
		static string Package( string positions = "" )
			=> $$"""{"msg_serial":"K1","msg_serial_grp":"gK1","actions":[{"action":"product","start_time":"{{At( -3 )}}","end_time":"{{At( 3 )}}","sku_id":"package_starter","live_seconds":3600,"price":"0.99","rebuyable":0,"name":"Starter","image_url1":"{img}","goods_shelves":[{"goods_shelves":"shop","display":"shop","info":"50 cash, 500,000 gold, 5 tickets"},{"goods_shelves":"popup","display":"popup","info":""}],"notify":[{"action":"popup","positions":[{{positions}}],"start_time":"{{At( -3 )}}","end_time":"{{At( 3 )}}","priority":9,"image_url":"{img}","destination":"package","content":"Starter pack"}]}]}""";

		[Fact]
		public void Gold_is_bought_with_cash_at_the_servers_price_and_too_little_cash_is_refused()
		{
			using( Game game = new Game() )
			{
				GameSession s = game.Session;
				long gold = s.User.Money;
				// The session starts with 10 cash. The first gold row costs all of it, so a second
				// purchase must be refused.
				Assert.Equal( 10, s.User.Cash );

				game.OpenShop();
				s.Tap( Shop, "OnClickGold" );
				Assert.True( s.Find( Shop + "/scrollViewGold" ).activeSelf );
				Assert.False( s.Find( Shop + "/scrollViewPackage" ).activeSelf );
				Assert.Equal( "100,000", s.Label( GoldRow + "/productGold/label" ) );
				// The first gold row grants 100,000 gold for the 10 cash, as the asserts below
				// check.
				s.Tap( GoldRow, "OnClickBuy" );
				s.Wait( 3f );

				Assert.Equal( StringTable.ALERT_SHOP_PURCHASE_SUCCESS, s.AlertMessage( "RootMain" ) );
				Assert.Equal( 0, s.User.Cash );
				Assert.Equal( gold + 100000, s.User.Money );
				// Both the server's user record and the client's UserData are checked, so the
				// client updates its own copy and not only the server's.
				Assert.Equal( 0, UserData.instance.mCash );
				Assert.Equal( gold + 100000, UserData.instance.mMoney );
				Assert.Equal( "0", s.Label( "RootMain/CommonView/label_cash" ) );
				s.Tap( "RootMain/FrameModalAlert", "OnConfirm" );

				// With 0 cash the same row is refused and gold stays at gold + 100000.
				s.Tap( GoldRow, "OnClickBuy" );
				s.Wait( 1f );
				Assert.Equal( StringTable.ALERT_NOTENOUGH_CASH, s.AlertMessage( "RootMain" ) );
				Assert.Equal( gold + 100000, s.User.Money );
				// The back key goes to the alert on top, which ignores it, not to the shop below.
				Host.PressKey( KeyCode.Escape );
				s.Wait( 0.5f );
				Assert.Equal( StringTable.ALERT_NOTENOUGH_CASH, s.AlertMessage( "RootMain" ) );
				Assert.True( s.Find( Shop ).activeSelf );
			}
		}

		[Fact]
		public void A_cash_purchase_answered_unpaid_grants_nothing_and_one_answered_paid_is_granted()
		{
			using( Game game = new Game() )
			{
				GameSession s = game.Session;
				game.OpenShop();
				s.Tap( Shop, "OnClickCash" );
				Assert.Equal( "$0.99", s.Label( CashRow + "/pricePay/label" ) );
				// Billing answers unpaid until AnswerPaid is set, so this purchase fails.
				s.Tap( CashRow, "OnClickBuy" );
				s.Wait( 2f );

				Assert.Equal( StringTable.ALERT_SHOP_PURCHASE_FAIL, s.AlertMessage( "RootMain" ) );
				// The billing flag is cleared after the failure, so a later purchase can begin.
				// Cash stays at 10 and no purchase is recorded.
				Assert.False( RootData.instance.m_isBillingProcess );
				Assert.Equal( 10, s.User.Cash );
				Assert.Equal( 10, UserData.instance.mCash );
				Assert.Empty( s.User.Purchases );
				s.Tap( "RootMain/FrameModalAlert", "OnConfirm" );

				Billing.AnswerPaid = true;
				// Runs the purchase with comma decimal separators. The iap revenue must still read
				// "0.99", not "0,99".
				GameSession.WithCommaDecimals( () =>
				{
					s.Tap( CashRow, "OnClickBuy" );
					s.Wait( 2f );
				} );
				Assert.Equal( StringTable.ALERT_SHOP_PURCHASE_SUCCESS, s.AlertMessage( "RootMain" ) );
				Assert.Equal( "0.99", (string)s.Events( "iap" ).Single()["params"]["revenue"] );
				// The paid cash row adds 10 cash: 10 becomes 20.
				Assert.Equal( 20, s.User.Cash );
				Assert.Equal( 20, UserData.instance.mCash );
				Assert.Equal( 1, UserData.instance.GetDailyData( (int)DailyMissionType.HORSE_SHOP_TAP_2_TIMES ).count );
			}
		}

		/// <summary>Signed with the key the billing stand-in once fell back to: any key but its own secret is refused.</summary>
		[Fact]
		public void A_purchase_answer_signed_with_another_key_than_the_billing_secret_is_refused()
		{
			const string key = "local-billing-key";
			using( Game game = new Game() )
			{
				GameSession s = game.Session;
				game.OpenShop();
				s.Tap( Shop, "OnClickCash" );
				// A normal purchase attempt is made and its failure alert dismissed before the
				// differently signed answer is delivered.
				s.Tap( CashRow, "OnClickBuy" );
				s.Wait( 2f );
				s.Tap( "RootMain/FrameModalAlert", "OnConfirm" );

				const string purchase = "{\"orderId\":\"GPA.1\",\"productId\":\"cash_10\",\"purchaseState\":0}";
				// The signature is the Base64 HMAC-SHA256 of the UTF-8 purchase JSON under the key
				// above.
				string signature = Convert.ToBase64String( System.Security.Cryptography.HMACSHA256.HashData( System.Text.Encoding.UTF8.GetBytes( key ), System.Text.Encoding.UTF8.GetBytes( purchase ) ) );
				// The product id, purchase JSON and signature are joined by the separator string
				// and handed to NativeManager.OnItemPurchaseComplete.
				s.Tap( "NativeManager", "OnItemPurchaseComplete", "cash_10!@#$^^!@#$" + purchase + "!@#$^^!@#$" + signature );
				s.Wait( 2f );
				// Verification fails: cash stays 10 and no purchase is recorded.
				Assert.Equal( StringTable.ALERT_SHOP_PURCHASE_VERIFY_EORR, s.AlertMessage( "RootMain" ) );
				Assert.Equal( 10, s.User.Cash );
				Assert.Empty( s.User.Purchases );
			}
		}

		[Fact]
		public void A_package_bought_in_a_paid_test_is_granted_and_a_one_time_offer_then_locks()
		{
			// Package() with no positions gives the offer's popup notice nowhere to show, so only
			// the shop row appears.
			using( Game game = new Game( Package() ) )
			{
				GameSession s = game.Session;
				long gold = s.User.Money;
				GameSession.WithCommaDecimals( game.OpenShop );   // the rows read their prices on such a device too
				// With a package on offer, the shop opens on the package tab.
				Assert.True( s.Find( Shop + "/scrollViewPackage" ).activeSelf );
				Assert.Equal( "Starter", s.Label( PackageRow + "/label_description" ) );
				// "1 / 1" means one purchase is left of a one-time offer. It reads "0 / 1" after
				// buying.
				Assert.Equal( "1 / 1", s.Label( PackageRow + "/rebuyable/label" ) );
				s.Tap( PackageRow, "onClickInfo" );
				Assert.True( s.Find( PackageRow + "/info" ).activeSelf );
				Assert.Equal( "50 cash, 500,000 gold, 5 tickets", s.Label( PackageRow + "/info/label" ) );
				s.Tap( PackageRow, "onClickCloseInfo" );
				Assert.False( s.Find( PackageRow + "/info" ).activeSelf );

				Billing.AnswerPaid = true;
				GameSession.WithCommaDecimals( () =>
				{
					s.Tap( PackageRow, "OnClickBuy" );
					s.Wait( 3f );
				} );
				Assert.Equal( "0.99", (string)s.Events( "iap" ).Single()["params"]["revenue"] );

				Assert.Equal( StringTable.ALERT_SHOP_PURCHASE_SUCCESS, s.AlertMessage( "RootMain" ) );
				Assert.Equal( new[] { "package_starter" }, s.User.Purchases );
				// The package adds what its info text lists: cash 10 + 50 = 60, tickets 10 + 5 =
				// 15, and gold + 500,000.
				Assert.Equal( 60, s.User.Cash );
				Assert.Equal( 15, s.User.Ticket );
				Assert.Equal( gold + 500000, s.User.Money );
				Assert.Equal( gold + 500000, UserData.instance.mMoney );
				Assert.Equal( 1, UserData.instance.GetDailyData( (int)DailyMissionType.HORSE_SHOP_TAP_2_TIMES ).count );
				Assert.Equal( "0 / 1", s.Label( PackageRow + "/rebuyable/label" ) );
				// A sold-out one-time offer keeps its row for now but disables the buy button.
				Assert.False( s.Find( PackageRow + "/button_buy" ).GetComponent<UIButton>().enabled );

				s.Tap( "RootMain/FrameModalAlert", "OnConfirm" );
				game.CloseShop();
				// After reopening, the sold-out offer is gone or hidden.
				game.OpenShop();
				GameObject row = s.Find( PackageRow );
				Assert.True( row == null || !row.activeSelf );
			}
		}

		[Fact]
		public void An_in_app_message_goes_from_its_position_to_its_popup_and_its_destination()
		{
			// The window spans any test date. "%[nick]" in the content is replaced with the
			// player's nickname.
			const string popupCampaign = """{"msg_serial":"P1","msg_serial_grp":"gP1","actions":[{"action":"popup","start_time":"2000-01-01 00:00:00","end_time":"2099-01-01 00:00:00","priority":5,"positions":["shop"],"destination":"https://example.com/event","content":"Hello %[nick]","image_url":"{img}"}]}""";
			// Three campaigns share the shop position: the package's product popup (priority 9),
			// this popup (5) and an alarm leading to the package tab (1).
			using( Game game = new Game( Package( "\"shop\"" ), AlarmCampaign( "Packages", 1, destination: "package" ), popupCampaign ) )
			{
				GameSession s = game.Session;
				game.OpenShop();
				const string product = "RootMain/FrameModalIAMProduct";
				// The product popup shows first.
				Assert.True( s.Find( product ).activeSelf );
				Assert.Equal( "Starter pack", s.Label( product + "/contents/label_message" ) );
				// The offer lives 3600 seconds. A few seconds into the test, the first label reads
				// "00" and the second a value from 55 to 59.
				Assert.Equal( "00", s.Label( product + "/liveSeconds/label_liveSeconds_1" ) );
				Assert.InRange( int.Parse( s.Label( product + "/liveSeconds/label_liveSeconds_2" ) ), 55, 59 );
				// OK starts a purchase. Billing answers unpaid, so it fails and nothing is
				// recorded.
				s.Tap( product, "OnClickOk" );
				s.Wait( 2f );
				Assert.Equal( StringTable.ALERT_SHOP_PURCHASE_FAIL, s.AlertMessage( "RootMain" ) );
				s.Tap( "RootMain/FrameModalAlert", "OnConfirm" );
				Assert.Empty( s.User.Purchases );
				// Cancelling the product popup brings up the next message, the popup.
				s.Tap( product, "OnClickCancel" );
				s.Wait( 0.5f );

				const string popup = "RootMain/FrameModalIAMPopup";
				Assert.True( s.Find( popup ).activeSelf );
				Assert.Equal( "Hello " + UserData.instance.mNickname, s.Label( popup + "/contents/label_message" ) );
				s.Tap( popup, "OnClickOk" );
				s.Wait( 0.5f );
				// OK on the popup opens its destination URL through Host and closes the popup. The
				// alarm stays away during this visit.
				Assert.Contains( "https://example.com/event", Host.OpenedUrls );
				Assert.False( s.Find( popup ).activeSelf );
				Assert.False( s.Find( Alarm ) != null && s.Find( Alarm ).activeSelf );

				// The messages closed stay away for the session; the one left shows at the next visit.
				game.CloseShop();
				game.OpenShop();
				// Only the alarm, not yet seen, shows at the second visit.
				Assert.False( s.Find( product ).activeSelf );
				Assert.Equal( "Packages", s.Label( Alarm + "/contents/label_message" ) );
				// The gold tab is chosen first, so the alarm's "package" destination can be seen
				// switching back to the package tab.
				s.Tap( Shop, "OnClickGold" );
				s.Tap( Alarm, "OnClickOk" );
				s.Wait( 0.5f );
				Assert.False( s.Find( Alarm ).activeSelf );
				Assert.True( s.Find( Shop + "/scrollViewPackage" ).activeSelf );
				Assert.False( s.Find( Shop + "/scrollViewGold" ).activeSelf );
			}
		}

		[Fact]
		public void A_package_offer_without_a_popup_notice_stays_away_for_the_session_and_the_next_message_shows()
		{
			// The offer's notice becomes an alarm instead of a popup, so no product popup opens.
			// The notice itself does not show, while "next" does.
			using( Game game = new Game( Package( "\"shop\"" ).Replace( "\"action\":\"popup\"", "\"action\":\"alarm\"" ), AlarmCampaign( "next", 1 ) ) )
			{
				game.OpenShop();
				Assert.False( game.Session.Find( "RootMain/FrameModalIAMProduct" ).activeSelf );
				Assert.Equal( new[] { "next" }, game.Alarms() );
				game.CloseShop();
				game.OpenShop();
				// After reopening, neither message returns in this session.
				Assert.Empty( game.Alarms() );
			}
		}

		[Fact]
		public void Only_messages_for_the_position_within_their_time_window_show_and_the_highest_priority_first()
		{
			// "elsewhere" targets the slot position, "ended" closed an hour before noon and
			// "later" opens an hour after it. The remaining four come in priority order 7, 4, 1,
			// 1, with the two priority-1 alarms in file order.
			using( Game game = new Game( AlarmCampaign( "low", 1 ), AlarmCampaign( "high", 7 ), AlarmCampaign( "elsewhere", 9, position: "slot" ),
				AlarmCampaign( "mid", 4 ), AlarmCampaign( "ended", 9, from: -3, to: -1 ), AlarmCampaign( "later", 9, from: 1, to: 3 ), AlarmCampaign( "low too", 1 ) ) )
			{
				game.OpenShop();
				// The first alarm is closed with the back key and the others by cancel.
				Assert.Equal( new[] { "high", "mid", "low", "low too" }, game.Alarms( "Escape" ) );
			}
		}

		[Fact]
		public void A_message_closed_stays_away_for_the_session_and_one_hidden_today_until_tomorrow()
		{
			// The windows run 30 hours on either side of noon, so they are still open on the next
			// date.
			using( Game game = new Game( AlarmCampaign( "today", 2, from: -30, to: 30 ), AlarmCampaign( "session", 1, from: -30, to: 30 ) ) )
			{
				game.OpenShop();
				// "today" is closed with OnClickNotToday and "session" with cancel. Neither
				// returns when the shop is reopened in the same session.
				Assert.Equal( new[] { "today", "session" }, game.Alarms( "OnClickNotToday" ) );
				game.CloseShop();
				game.OpenShop();
				Assert.Empty( game.Alarms() );
				game.CloseShop();

				// After 1900 seconds in the background, the alarm that was only closed shows
				// again, but the one hidden for today does not.
				game.Background( 1900 );
				game.OpenShop();
				Assert.Equal( new[] { "session" }, game.Alarms() );
				game.CloseShop();

				// 1900 + 86400 seconds lands on the next date at 24.5 hours past noon, still
				// within the 30-hour windows, so both alarms show again.
				game.Background( 24 * 3600 );
				game.OpenShop();
				Assert.Equal( new[] { "today", "session" }, game.Alarms() );
			}
		}
	}
}
