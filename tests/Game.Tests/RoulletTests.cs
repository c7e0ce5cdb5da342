/*
 * Spins the roulette's cash and ticket wheels against the test server and checks what the client
 * and server record. The constructor subscribes OnLog to Host.Logged and Dispose removes it, so
 * each test instance records in m_stopCell the cell the wheel logged as its stop. xUnit creates a
 * fresh instance per test, so -1 means no stop was logged. Rig rewrites the server's rate column
 * so only one cell can be drawn, and Amount reads that cell's amount from the same table. This
 * lets a test predict the payout and compare the drawn cell, the stop cell and both balances.
 */
using System;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Issue 10: the roulette popup, its cash wheel and its ticket wheel.</summary>
	public class RoulletTests : IDisposable
	{
		const string FRAME = "RootMain/FrameModalRoullet";
		/// <summary>
		/// The log text after this prefix starts with the cell number, read up to the first space.
		/// </summary>
		const string STOP = "** RoulletEND CurCell";

		int m_stopCell = -1;

		public RoulletTests() { Host.Logged += OnLog; }

		public void Dispose() { Host.Logged -= OnLog; }

		// The wheel logs the cell it stopped on.
		void OnLog( string line )
		{
			// Other lines are ignored. For the prefix followed by "11 …", m_stopCell becomes 11.
			if( line.StartsWith( STOP ) )
				m_stopCell = int.Parse( line.Substring( STOP.Length ).Split( ' ' )[0] );
		}

		static void Open( GameSession game )
		{
			game.StartToMain();
			game.Tap( "RootMain", "OnRoulletShow" );
			game.Wait( 1f );
		}

		/// <summary>Makes the server draw this cell only: it alone keeps a rate (the client drew by the
		/// balance data it loaded at the start, where cell 11 of the cash wheel and cell 6 of the ticket
		/// wheel have 1.5 and 0.5 in 100).</summary>
		static void Rig( GameSession game, string table, int cell )
		{
			// Rows are indexed by cell: the chosen row gets rate "1" and each of the other
			// CELL_COUNT rows gets "0".
			for( int i = 0; i < RoulletDefine.CELL_COUNT; ++i )
				game.Server.Tables.Rows( table )[i]["rate"] = i == cell ? "1" : "0";
		}

		static long Amount( GameSession game, string table, int cell )
		{
			return GameTables.Long( game.Server.Tables.Rows( table )[cell], "amount" );
		}

		static string RoulletButton( GameSession game )
		{
			// The tests compare this sprite name before and after the tickets run out.
			return game.Find( "RootMain/CommonView/RoulletMenu/BtnRoullet/Background1" ).GetComponent<UISprite>().spriteName;
		}

		[Fact]
		public void A_cash_spin_spends_one_cash_and_pays_the_gold_of_the_cell_the_server_drew_where_the_wheel_stops()
		{
			using( GameSession game = new GameSession() )
			{
				Open( game );
				long money = UserData.instance.mMoney;
				Rig( game, "CashRoulletData", 11 );
				game.Tap( FRAME, "OnClickCashTab" );
				game.Tap( FRAME, "OnClickCashSpin" );
				UIButton spin = game.Find( FRAME + "/PanelCashControl/BtnSpin" ).GetComponent<UIButton>();
				// The spin button stays disabled while the wheel turns; 7 s of game time lets it
				// stop.
				Assert.False( spin.enabled );
				game.Wait( 7f );

				long gold = Amount( game, "CashRoulletData", 11 );
				Assert.Equal( 11, game.User.LastGachaCell );
				Assert.Equal( 11, m_stopCell );
				Assert.Equal( money + gold, UserData.instance.mMoney );
				// One cash is spent, taking both the server and client from 10 to 9.
				Assert.Equal( 9, game.User.Cash );
				Assert.Equal( 9, UserData.instance.mCash );
				Assert.EndsWith( UtilString.CommaFormat( gold.ToString() ), game.Label( FRAME + "/AnimationManager/label_win_reward" ) );
				// A cash spin also counts toward the cash gacha daily mission.
				Assert.Equal( 1, UserData.instance.GetDailyData( (int)DailyMissionType.CASH_GACHA ).count );
				Assert.True( spin.enabled );
				// The last logged spin event records the cash change as "-1" and carries no ch_rs2
				// key.
				LitJson.JsonData logged = game.Events( "spin" ).Last()["params"];
				Assert.Equal( "-1", (string)logged["ch_cash1"] );
				Assert.False( logged.Keys.Contains( "ch_rs2" ) );

				game.Tap( FRAME, "CloseRewardPopup" );
				Assert.False( game.Find( FRAME + "/AnimationManager" ).activeSelf );
				// Closing the reward popup updates the top bar's cash label.
				Assert.Equal( "9", game.Label( "RootMain/CommonView/label_cash" ) );
			}
		}

		[Fact]
		public void A_ticket_spin_spends_the_tickets_set_and_pays_the_drawn_cell_times_the_tickets()
		{
			using( GameSession game = new GameSession( new GameServerSettings { StartCash = 0 } ) )
			{
				Open( game );
				Assert.Equal( "[DV]menu_btn(3)-1[btn]roullet_4-on_nomal", RoulletButton( game ) );
				long money = UserData.instance.mMoney;
				// With 10 tickets held, the counter starts at 10, the most that can be spent.
				Assert.Equal( "10", game.Label( FRAME + "/PanelCouponControl/label_count" ) );
				Rig( game, "CouponRoulletData", 6 );
				game.Tap( FRAME, "OnClickCouponSpin" );
				game.Wait( 7f );

				Assert.Equal( 6, game.User.LastGachaCell );
				Assert.Equal( 6, m_stopCell );
				// The payout is the cell's amount times the tickets spent: with an amount of 500
				// and 10 tickets, the money rises by 5000.
				Assert.Equal( money + 10 * Amount( game, "CouponRoulletData", 6 ), UserData.instance.mMoney );
				Assert.Equal( 0, game.User.Ticket );

				game.Tap( FRAME, "CloseRewardPopup" );
				Assert.Equal( "0", game.Label( FRAME + "/PanelCouponControl/label_count" ) );
				// With no tickets left, the counter reads 0 and spin is disabled.
				Assert.False( game.Find( FRAME + "/PanelCouponControl/BtnSpin" ).GetComponent<UIButton>().enabled );
				game.Tap( FRAME, "OnClose" );
				game.Wait( 1f );
				Assert.False( game.Find( FRAME ).activeSelf );
				Assert.Equal( "0", game.Label( "RootMain/CommonView/label_ticket" ) );
				Assert.Equal( "[DV]menu_btn(3)-1[btn]roullet_3-on_nomal", RoulletButton( game ) );
			}
		}

		[Fact]
		public void The_back_key_after_a_spin_closes_the_roulette_with_the_top_bar_at_the_new_money()
		{
			using( GameSession game = new GameSession( new GameServerSettings { StartCash = 0 } ) )
			{
				Open( game );
				Rig( game, "CouponRoulletData", 6 );
				game.Tap( FRAME, "OnClickCouponSpin" );
				game.Wait( 7f );
				long money = UserData.instance.mMoney;
				Assert.True( game.Find( FRAME + "/AnimationManager/button_collect" ).activeSelf );

				// Escape is pressed while the collect button is still showing; closing still
				// brings the top bar to the new ticket count and money.
				Host.PressKey( KeyCode.Escape );
				game.Wait( 1f );
				Assert.False( game.Find( FRAME ).activeSelf );
				Assert.Equal( "0", game.Label( "RootMain/CommonView/label_ticket" ) );
				Assert.Equal( UtilString.CommaFormat( money.ToString() ), game.Label( "RootMain/CommonView/label_gold" ) );
			}
		}

		[Fact]
		public void A_cash_spin_without_cash_offers_the_shop_and_spins_nothing()
		{
			using( GameSession game = new GameSession( new GameServerSettings { StartCash = 0 } ) )
			{
				Open( game );
				game.Tap( FRAME, "OnClickCashTab" );
				game.Tap( FRAME, "OnClickCashSpin" );
				game.Wait( 1f );
				Assert.Equal( StringTable.ALERT_NOTENOUGH_CASH_DECIDE, game.AlertMessage( "RootMain" ) );

				game.Tap( "RootMain/FrameModalAlert", "OnConfirm" );
				game.Wait( 1f );
				Assert.True( game.Find( "RootMain/FrameModalShop" ).activeSelf );
				// Confirming the alert opens the shop and closes the roulette; LastGachaCell stays
				// -1, so the server drew nothing.
				Assert.False( game.Find( FRAME ).activeSelf );
				Assert.Equal( -1, game.User.LastGachaCell );
			}
		}

		[Fact]
		public void A_ticket_spin_without_tickets_gives_the_alert_and_spins_nothing()
		{
			using( GameSession game = new GameSession( new GameServerSettings { StartTicket = 0 } ) )
			{
				Open( game );
				long money = UserData.instance.mMoney;
				game.Tap( FRAME, "OnClickCouponTab" );
				game.Tap( FRAME, "OnClickCouponInc" );
				// With no tickets, incrementing leaves the counter at 0 and spin stays disabled.
				Assert.Equal( "0", game.Label( FRAME + "/PanelCouponControl/label_count" ) );
				Assert.False( game.Find( FRAME + "/PanelCouponControl/BtnSpin" ).GetComponent<UIButton>().enabled );

				// Tapping spin anyway gives the alert, draws nothing and leaves the money
				// unchanged.
				game.Tap( FRAME, "OnClickCouponSpin" );
				game.Wait( 1f );
				Assert.Equal( StringTable.ALERT_NOTENOUGH_TICKET, game.AlertMessage( "RootMain" ) );
				Assert.Equal( -1, game.User.LastGachaCell );
				Assert.Equal( money, UserData.instance.mMoney );
			}
		}

		[Theory]
		[InlineData( 10, 10 )]
		[InlineData( 150, 100 )]
		public void The_ticket_count_stays_between_one_and_the_lower_of_the_tickets_held_and_a_hundred( int tickets, int most )
		{
			using( GameSession game = new GameSession( new GameServerSettings { StartTicket = tickets } ) )
			{
				Open( game );
				string count = FRAME + "/PanelCouponControl/label_count";
				// The counter starts at the upper bound: 10 tickets give 10, and 150 tickets give
				// the cap of 100. Incrementing at the bound does nothing.
				Assert.Equal( most.ToString(), game.Label( count ) );
				game.Tap( FRAME, "OnClickCouponInc" );
				Assert.Equal( most.ToString(), game.Label( count ) );

				// The loop taps one more time than the bound allows, yet the counter stops at 1.
				for( int i = 0; i <= most; ++i )
					game.Tap( FRAME, "OnClickCouponDec" );
				Assert.Equal( "1", game.Label( count ) );
				game.Tap( FRAME, "OnClickCouponInc" );
				Assert.Equal( "2", game.Label( count ) );
				// The wheel labels scale with the ticket count: at 2 tickets, cell 0 shows twice
				// its amount, comma-formatted after "$".
				Assert.Equal( "$" + UtilString.CommaFormat( ( 2 * Amount( game, "CouponRoulletData", 0 ) ).ToString() ),
					game.Label( FRAME + "/RoulletMachineFree/RoulletPlane/Amount0" ) );
			}
		}
	}
}
