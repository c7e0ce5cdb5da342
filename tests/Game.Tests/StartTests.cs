/*
 * Runs the start from Splash through Entry to Main under different server settings and checks the
 * outcome. It covers a new guest shown with the server's money, the version and season checks that
 * stop the start or offer an update, the retry alert while the server refuses requests, and a
 * second start that reuses the data folder. Tests wait with RunUntil for Entry's alert before
 * tapping its buttons. One test loads a string table file directly and restores the two static
 * strings it overwrites.
 */
using System;
using System.IO;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Issue 4: Splash, Entry's startup steps against the server stand-in, then Main.</summary>
	public class StartTests
	{
		[Fact]
		public void A_new_device_starts_into_Main_with_the_money_that_the_server_holds()
		{
			using( GameSession game = new GameSession() )
			{
				game.StartToMain();

				Assert.Single( game.Guests );
				Assert.False( string.IsNullOrEmpty( game.User.GuestId ) );
				Assert.Equal( game.User.GuestId, UserData.instance.GuestId );
				// The gold and cash labels are read after a three-second wait, so they show the
				// server's values.
				game.Wait( 3f );
				Assert.Equal( UtilString.CommaFormat( game.User.Money.ToString() ), game.Label( "RootMain/CommonView/label_gold" ) );
				Assert.Equal( game.User.Cash.ToString(), game.Label( "RootMain/CommonView/label_cash" ) );
				Assert.NotNull( RootData.instance.m_CurrentRaceData );

				// Escape in Main opens the back-to-lobby alert.
				Host.PressKey( KeyCode.Escape );
				game.Wait( 1f );
				Assert.Equal( StringTable.ALERT_BACK_LOBBY_ESC, game.AlertMessage( "RootMain" ) );
			}
		}

		/// <summary>The empty line after a table's last newline is passed over.</summary>
		[Fact]
		public void The_string_table_loads_a_file_that_ends_with_a_newline()
		{
			// Written into the test output's Resources folder so that Setting finds it at the
			// Tables/StringTableTest path.
			string table = Path.Combine( AppContext.BaseDirectory, "Resources", "Tables", "StringTableTest.txt" );
			// StringTable's fields are static and shared with every other test, so both are saved
			// here and restored in finally.
			string retry = StringTable.ALERT_RETRY, quit = StringTable.ALERT_GAME_QUIT;
			// A tab-separated header (var, ko, en) and two rows whose en column holds the text;
			// the file ends with a newline.
			File.WriteAllText( table, "var\tko\ten\nALERT_RETRY\t-\tAgain?\nALERT_GAME_QUIT\t-\tQuit?\n" );
			try
			{
				// The first two arguments name columns from the table's header line.
				StringTable.Setting( "var", "en", "Tables/StringTableTest" );
				Assert.Equal( new[] { "Again?", "Quit?" }, new[] { StringTable.ALERT_RETRY, StringTable.ALERT_GAME_QUIT } );
			}
			finally
			{
				File.Delete( table );
				StringTable.ALERT_RETRY = retry;
				StringTable.ALERT_GAME_QUIT = quit;
			}
		}

		[Theory]
		[InlineData( "2.0", "1" )]
		[InlineData( "1.0", "2" )]
		public void A_higher_major_or_another_season_sends_the_player_to_the_market_and_stops( string version, string season )
		{
			// Either a higher major version (2.0) or another season (2) is enough for the major
			// update alert.
			using( GameSession game = new GameSession( new GameServerSettings { AppVersion = version, AppSeason = season } ) )
			{
				Host.RunUntil( () => game.AlertMessage( "RootEntry" ) != null, 30f );
				Assert.Equal( StringTable.ALERT_MAJOR_UPDATE, game.AlertMessage( "RootEntry" ) );

				game.Tap( "RootEntry/FrameModalAlert", "OnConfirm" );
				// Confirming opens GameDebug.GOOGLEPLAY_URL; ten seconds later Main has not loaded
				// and no guest was made.
				Assert.Contains( GameDebug.GOOGLEPLAY_URL, Host.OpenedUrls );
				game.Wait( 10f );
				Assert.Null( game.Main );
				Assert.Empty( game.Guests );
			}
		}

		[Fact]
		public void A_higher_minor_offers_the_update_and_cancel_goes_on()
		{
			// 1.5 keeps the major version and raises the minor one, so the alert offers the
			// update.
			using( GameSession game = new GameSession( new GameServerSettings { AppVersion = "1.5" } ) )
			{
				Host.RunUntil( () => game.AlertMessage( "RootEntry" ) != null, 30f );
				Assert.Equal( StringTable.ALERT_MINOR_UPDATE, game.AlertMessage( "RootEntry" ) );

				game.Tap( "RootEntry/FrameModalAlert", "OnCancel" );
				game.StartToMain();
				// Cancelling went on to Main without opening any address.
				Assert.Empty( Host.OpenedUrls );
			}
		}

		[Fact]
		public void A_failed_request_asks_to_retry_and_the_retry_goes_on_once_the_server_answers()
		{
			using( GameSession game = new GameSession() )
			{
				// RefuseRequests makes the server fail requests until it is cleared.
				game.Server.RefuseRequests = true;
				Host.RunUntil( () => game.AlertMessage( "RootEntry" ) != null, 30f );
				Assert.Equal( StringTable.ALERT_RETRY, game.AlertMessage( "RootEntry" ) );

				game.Server.RefuseRequests = false;
				// Cleared before confirming, so the retried request succeeds and the start reaches
				// Main.
				game.Tap( "RootEntry/FrameModalAlert", "OnConfirm" );
				game.StartToMain();
			}
		}

		[Fact]
		public void A_second_start_with_the_same_data_folder_continues_the_player_that_the_server_kept()
		{
			using( GameSession first = new GameSession() )
			{
				first.AtNoon();
				first.StartToMain();
				first.Menu( "1_mail" );
				// Accepting the first mail adds 100,000 to the start money, which the assertion
				// below checks.
				first.Find( "RootMain/FrameModalMail/scrollView/grid" ).transform.GetChild( 0 ).GetComponent<MailListItem>().OnClickAccept();   // the welcome gold
				first.Wait( 1f );
				string guest = first.User.GuestId;
				long money = first.User.Money;
				Assert.Equal( first.Server.Settings.StartMoney + 100000, money );
				int mails = first.User.Mails.Count;
				// The first server is stopped before the second session starts, and that session
				// gets no server argument.
				first.Server.Stop();

				using( GameSession second = new GameSession( dataDir: first.DataDir ) )
				{
					second.AtNoon();
					second.StartToMain();
					// Still one guest, with the same id and the same mail count: the second start
					// continued the player instead of making a new one.
					Assert.Single( second.Guests );
					Assert.Equal( guest, UserData.instance.GuestId );
					Assert.Equal( mails, second.User.Mails.Count );
					second.Wait( 3f );
					Assert.Equal( money, UserData.instance.mMoney );
					Assert.Equal( UtilString.CommaFormat( money.ToString() ), second.Label( "RootMain/CommonView/label_gold" ) );
				}
			}
		}
	}
}
