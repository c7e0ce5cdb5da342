/*
 * Drives the main-screen menus through a GameSession, checking what the client shows against what
 * the server recorded. Each test starts a session to the main screen, taps buttons by object path
 * and handler name, and advances game time with Wait. It then checks client state (UserData, scene
 * objects through On and Label) and the server's account (game.User). The helpers at the top build
 * scene paths from the constant prefixes, so a test names only the frame, row or day. Persistence
 * tests open a second session on the first one's DataDir and Server, so stored data and the server
 * account carry over.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.GameSession;

namespace Game.Tests
{
	/// <summary>Issue 12: mail, daily missions, attendance, time bonus, notices, options and help.</summary>
	public class MenuTests
	{
		/// <summary>
		/// Ends with a slash so a button name such as "1_mail" and a child such as "/new" can be
		/// appended directly.
		/// </summary>
		const string MENUS = "RootMain/CommonView/button_menus/";
		const string BONUS = "RootMain/CommonView/time_reward";
		/// <summary>
		/// The frame paths are absolute under RootMain and are passed unchanged to Close, On and
		/// Label.
		/// </summary>
		const string NOTICE = "RootMain/FrameModalNotice";
		const string WEEK = "RootMain/FrameModalAttendWeek";
		const string MONTH = "RootMain/FrameModalAttendMonth";
		const string OPTION = "RootMain/FrameModalOption";
		const string HELP = "RootMain/FrameModalHelp";

		/// <summary>
		/// Waits half a second of game time after the tap, so a caller can assert On(frame) is
		/// false right after Close returns.
		/// </summary>
		static void Close( GameSession game, string frame ) { game.Tap( frame, "OnClickClose" ); game.Wait( 0.5f ); }

		/// <summary>
		/// Takes a frame name without the RootMain prefix; the grid's child count is the number of
		/// listed rows, and sibling order is display order.
		/// </summary>
		static Transform Rows( string frame ) => Host.Find( "RootMain/" + frame + "/scrollView/grid" ).transform;

		/// <summary>
		/// Matches the row whose label_index text equals the uid in decimal. Array.Find returns
		/// null when no row matches, so a missing uid shows up as a null reference in the test, not
		/// as an assertion failure.
		/// </summary>
		static DailyListItem Daily( int uid ) => Array.Find( Rows( "FrameModalDaily" ).GetComponentsInChildren<DailyListItem>(), r => r.transform.Find( "label_index" ).GetComponent<UILabel>().text == uid.ToString() );

		/// <summary>
		/// The day is a zero-based item index, so day 0 is the first attendance day and item_6 the
		/// seventh.
		/// </summary>
		static bool Checked( string popup, int day ) => On( popup + "/contents/items/item_" + day + "/sprite_check" );

		/// <summary>A tap on a row's button; the server answers and the reward alert opens.</summary>
		static void TapRow( GameSession game, Action tap ) { tap(); game.Wait( 1f ); }

		/// <summary>
		/// Relies on the server's mail order: the gold welcome mail is at index 0, and after it is
		/// removed a ticket mail moves up to index 0.
		/// </summary>
		[Fact]
		public void The_mailbox_lists_the_mail_and_accepting_one_pays_it_from_the_server_and_removes_it()
		{
			using( GameSession game = new GameSession() )
			{
				game.StartToMain();
				// The new mark shows before the mailbox opens and is gone once it has been opened.
				Assert.True( On( MENUS + "1_mail/new" ) );
				game.Menu( "1_mail" );
				Assert.False( On( MENUS + "1_mail/new" ) );
				Transform rows = Rows( "FrameModalMail" );
				int count = game.User.Mails.Count;   // the welcome mails and today's attendance
				Assert.Equal( count, rows.childCount );
				Assert.Equal( "Welcome! Here is some gold to start with.", rows.GetChild( 0 ).Find( "label_message" ).GetComponent<UILabel>().text );

				// Read before the tap so the increase is exact: a balance of 500,000 must become
				// 600,000 on both the client and the server.
				long money = UserData.instance.mMoney;
				TapRow( game, rows.GetChild( 0 ).GetComponent<MailListItem>().OnClickAccept );
				Assert.Equal( money + 100000, UserData.instance.mMoney );
				Assert.Equal( money + 100000, game.User.Money );
				Assert.Equal( "Welcome! Here is some gold to start with.", game.AlertMessage( "RootMain" ) );
				Assert.Equal( count - 1, rows.childCount );
				Assert.Equal( count - 1, game.User.Mails.Count );

				TapRow( game, rows.GetChild( 0 ).GetComponent<MailListItem>().OnClickAccept );
				// Asserted as a total, so it depends on the tickets held at the start as well as
				// on this mail.
				Assert.Equal( 15, UserData.instance.m_ticket );
				Assert.Equal( 15, game.User.Ticket );
				Assert.Equal( "15", game.Label( "RootMain/CommonView/label_ticket" ) );
				Assert.Equal( count - 2, rows.childCount );

				Close( game, "RootMain/FrameModalMail" );
				Assert.False( On( "RootMain/FrameModalMail" ) );
			}
		}

		[Fact]
		public void A_finished_daily_mission_is_claimed_once_and_move_goes_to_the_game_of_another()
		{
			using( GameSession game = new GameSession() )
			{
				game.StartToMain();
				// The count is raised directly without playing; the new mark is checked only after
				// the two OnClickOpen taps and the wait.
				UserData.instance.AddDailyMissionCount( 3, 10 );   // ten slot plays, as the slot counts them
				game.Tap( "RootMain", "OnClickOpen" );
				game.Tap( "RootMain", "OnClickOpen" );
				game.Wait( 0.5f );
				Assert.True( On( MENUS + "2_daily/new" ) );

				game.Menu( "2_daily" );
				DailyListItem slotPlays = Daily( 3 );
				// A claimable row is sorted to the top.
				Assert.Equal( 0, slotPlays.transform.GetSiblingIndex() );
				Assert.True( On( slotPlays.transform, "button_reward" ) );
				long money = UserData.instance.mMoney;
				// The claim pays 5,000 on both sides, adds the uid to the server's DailyDone, and
				// swaps the row's reward button for the completed label.
				TapRow( game, slotPlays.OnClickReward );
				Assert.Equal( money + 5000, UserData.instance.mMoney );
				Assert.Equal( money + 5000, game.User.Money );
				Assert.Contains( 3, game.User.DailyDone );
				Assert.Equal( StringTable.ALERT_DAILY_REWARD, game.AlertMessage( "RootMain" ) );
				Assert.Equal( DailyState.COMPLETED, slotPlays.GetState() );
				Assert.True( On( slotPlays.transform, "label_completed" ) );
				Assert.False( On( slotPlays.transform, "button_reward" ) );
				// With no claimable mission left, the menu's new mark clears.
				Assert.False( On( MENUS + "2_daily/new" ) );

				TapRow( game, Daily( 4 ).OnClickMove );   // slot wins: the slot tab
				Assert.False( On( "RootMain/FrameModalDaily" ) );
				Assert.True( On( "RootMain/CommonView/button_games/2_slot/on" ) );
			}
		}

		[Fact]
		public void Claimable_missions_come_first_and_claimed_ones_last_and_one_not_finished_shows_only_move()
		{
			using( GameSession first = new GameSession() )
			{
				first.AtNoon();
				first.StartToMain();
				UserData.instance.AddDailyMissionCount( 2, 1 );
				UserData.instance.AddDailyMissionCount( 5, 1 );
				UserData.instance.AddDailyMissionCount( 4, 2 );   // 2 of 3
				first.Menu( "2_daily" );
				// Missions 2 and 5 need one play each, so both are claimable. They take indexes 0
				// and 1 in either order, which is why the indexes are sorted before comparing.
				Assert.Equal( new[] { 0, 1 }, new[] { Daily( 2 ), Daily( 5 ) }.Select( r => r.transform.GetSiblingIndex() ).OrderBy( i => i ) );
				DailyListItem unfinished = Daily( 4 );
				Assert.Equal( DailyState.NORMAL, unfinished.GetState() );
				// Progress is shown as done/needed: two plays of the three required.
				Assert.Equal( "2/3", unfinished.transform.Find( "label_count" ).GetComponent<UILabel>().text );
				Assert.False( On( unfinished.transform, "button_reward" ) );
				Assert.True( On( unfinished.transform, "button_move" ) );
				TapRow( first, Daily( 2 ).OnClickReward );

				// On the next start the mission claimed today (quest.php 0) is listed last.
				using( GameSession second = new GameSession( dataDir: first.DataDir, server: first.Server ) )
				{
					// The same data directory and server, so the claim made in the first session
					// is remembered.
					second.StartToMain();
					second.Menu( "2_daily" );
					Assert.Equal( DailyState.COMPLETED, Daily( 2 ).GetState() );
					// The last index is childCount - 1, so the claimed row sits at the bottom and
					// the still-claimable mission 5 moves to the top.
					Assert.Equal( Rows( "FrameModalDaily" ).childCount - 1, Daily( 2 ).transform.GetSiblingIndex() );
					Assert.Equal( 0, Daily( 5 ).transform.GetSiblingIndex() );
				}
			}
		}

		[Fact]
		public void The_first_start_of_a_day_attends_and_shows_the_week_and_then_the_month_with_today_checked()
		{
			using( GameSession game = new GameSession() )
			{
				// Keeps the start popups, which come in this order: two notices, then the week
				// popup, then the month popup.
				game.StartToMain( keepStartPopups: true );
				Close( game, NOTICE );
				Close( game, NOTICE );
				Assert.True( On( WEEK ) );
				Assert.True( Checked( WEEK, 0 ) );
				Assert.False( Checked( WEEK, 1 ) );
				// Checks the value shown on the seventh day's item, comma-formatted.
				Assert.Equal( "30,000", game.Label( WEEK + "/contents/items/item_6/label_value" ) );

				Close( game, WEEK );
				Assert.False( On( WEEK ) );
				Assert.True( On( MONTH ) );
				Assert.True( Checked( MONTH, 0 ) );
				Assert.False( Checked( MONTH, 1 ) );
				Close( game, MONTH );
				// After the month popup no start popup remains, and no alert is open.
				Assert.Null( game.StartPopup() );
				Assert.Null( game.AlertMessage( "RootMain" ) );

				// The day's rewards came as mails, loaded at the start.
				Assert.Equal( 1, game.User.WeekNext );
				// WeekNext and MonthNext are the index of the next day to attend; after day 0 both
				// are 1.
				Assert.Equal( 1, game.User.MonthNext );
				// The weekly reward is checked by message, reward type 1 and count 1000; the
				// monthly mail is checked by message and count only.
				Assert.Contains( UserData.instance.m_listMailData, m => m.message == "Attendance reward (weekly, day 1)." && m.reward == 1 && m.count == 1000 );
				Assert.Contains( UserData.instance.m_listMailData, m => m.message == "Attendance reward (monthly, day 1)." && m.count == 1000 );
			}
		}

		[Fact]
		public void Attendance_is_recorded_once_a_day_and_the_next_day_checks_two_days()
		{
			using( GameSession first = new GameSession() )
			{
				first.AtNoon();
				first.StartToMain();
				// Counted after the first start, so it already includes today's attendance mails.
				int mails = first.User.Mails.Count;

				using( GameSession again = new GameSession( dataDir: first.DataDir, server: first.Server ) )
				{
					// A second start on the same day shows the notices but no attendance popup,
					// leaves WeekNext at 1 and adds no mail.
					again.StartToMain( keepStartPopups: true );
					Close( again, NOTICE );
					Close( again, NOTICE );
					Assert.Null( again.StartPopup() );
					Assert.Equal( 1, again.User.WeekNext );
					Assert.Equal( mails, again.User.Mails.Count );
				}

				// Called before the next session so that its start falls on the following day.
				first.AtNoon( 1 );
				using( GameSession tomorrow = new GameSession( dataDir: first.DataDir, server: first.Server ) )
				{
					tomorrow.StartToMain( keepStartPopups: true );
					Close( tomorrow, NOTICE );
					Close( tomorrow, NOTICE );
					Assert.True( Checked( WEEK, 1 ) );
					Assert.False( Checked( WEEK, 2 ) );
					Close( tomorrow, WEEK );
					Assert.True( Checked( MONTH, 1 ) );
					Assert.Equal( 2, tomorrow.User.WeekNext );
					// Two more mails, matching the one weekly and one monthly mail paid on the
					// first day.
					Assert.Equal( mails + 2, tomorrow.User.Mails.Count );
				}
			}
		}

		[Fact]
		public void The_coin_and_mega_bonuses_pay_the_class_reward_on_collect_and_count_down_again()
		{
			using( GameSession game = new GameSession() )
			{
				game.StartToMain();
				// The idle texts differ and are compared exactly: spaced "P u s h" on the coin
				// button, "Push" on the mega button.
				Assert.Equal( "P u s h", game.Label( BONUS + "/coin_bonus_button/time_Label" ) );
				Assert.Equal( "Push", game.Label( BONUS + "/mega_bonus_button/time_Label" ) );

				string[] buttons = { "OnClickCoinBonus", "OnClickMegaBonus" };
				string[] labels = { "/coin_bonus_button/time_Label", "/mega_bonus_button/time_Label" };
				// Patterns for the label just after a collect. The coin timer restarts at 30
				// minutes, shown as 29:5x once a few seconds have passed; the mega timer restarts
				// at 4 hours, shown as 03:59:5x.
				string[] countdowns = { "^29:5\\d$", "^03:59:5\\d$" };
				for( int row = 0; row < 2; row++ )
				{
					// Row 0 of the time reward table is the coin bonus and row 1 the mega bonus;
					// the reward is picked by the player's class index.
					int reward = MgrTable.GetList<TimeRewardTableData>()[row].reward[UserData.instance.classIndex];
					long money = UserData.instance.mMoney;
					game.Tap( BONUS, buttons[row] );
					game.Wait( 2f );
					Assert.True( On( "RootMain/FrameModalTimeReward" ) );
					// The popup shows the reward as "$" plus comma grouping, so a reward of 5000
					// reads "$5,000".
					Assert.Equal( "$" + UtilString.CommaFormat( reward.ToString() ), game.Label( "RootMain/FrameModalTimeReward/contents/label_win_reward" ) );
					game.Tap( "RootMain/FrameModalTimeReward", "OnClickCollect" );
					Assert.False( On( "RootMain/FrameModalTimeReward" ) );
					Assert.Equal( money + reward, UserData.instance.mMoney );
					Assert.Matches( countdowns[row], game.Label( BONUS + labels[row] ) );
				}
				// Both next times are set after the loop, and mega lies later than coin because
				// its wait is longer.
				Assert.True( game.User.NextCoinTime > 0 && game.User.NextMegaTime > game.User.NextCoinTime );
			}
		}

		[Fact]
		public void A_bonus_counting_down_cannot_be_claimed_until_its_countdown_ends()
		{
			using( GameSession game = new GameSession() )
			{
				game.StartToMain();
				game.Tap( BONUS, "OnClickCoinBonus" );
				game.Wait( 1f );
				game.Tap( "RootMain/FrameModalTimeReward", "OnClickCollect" );
				long money = UserData.instance.mMoney, next = game.User.NextCoinTime;

				// 1790 s after the claim, 10 s are left, so the label starts with "00:0". A tap
				// then opens no popup and changes neither the money nor NextCoinTime.
				game.Wait( 1790f );
				Assert.Equal( "00:0" , game.Label( BONUS + "/coin_bonus_button/time_Label" ).Substring( 0, 4 ) );
				game.Tap( BONUS, "OnClickCoinBonus" );
				game.Wait( 1f );
				Assert.False( On( "RootMain/FrameModalTimeReward" ) );
				Assert.Equal( money, UserData.instance.mMoney );
				Assert.Equal( next, game.User.NextCoinTime );

				// At 1800 s the timer has ended: the label is back to "P u s h", and a claim opens
				// the popup and moves NextCoinTime later.
				game.Wait( 10f );
				Assert.Equal( "P u s h", game.Label( BONUS + "/coin_bonus_button/time_Label" ) );
				game.Tap( BONUS, "OnClickCoinBonus" );
				game.Wait( 1f );
				Assert.True( On( "RootMain/FrameModalTimeReward" ) );
				Assert.True( game.User.NextCoinTime > next );
			}
		}

		[Fact]
		public void A_coin_claim_leaves_the_mega_countdown_running_and_the_second_bonus_popup_collects_itself()
		{
			using( GameSession game = new GameSession() )
			{
				game.StartToMain();
				game.Tap( BONUS, "OnClickMegaBonus" );
				game.Wait( 1f );
				game.Tap( "RootMain/FrameModalTimeReward", "OnClickCollect" );
				// Makes the coin bonus claimable while the mega timer keeps running.
				game.Wait( 1800f );

				long money = UserData.instance.mMoney;
				game.Tap( BONUS, "OnClickCoinBonus" );
				game.Wait( 11f );   // not collected by hand: it collects itself after 10 s
				Assert.False( On( "RootMain/FrameModalTimeReward" ) );
				Assert.Equal( money + MgrTable.GetList<TimeRewardTableData>()[0].reward[UserData.instance.classIndex], UserData.instance.mMoney );
				// The mega bonus was collected at about 1 s, and about 1811 s have passed since.
				// That leaves 14400 - 1811 = 12589 s, or 03:29:49, which shows the coin claim did
				// not reset the mega timer.
				Assert.Matches( "^03:29:4\\d$", game.Label( BONUS + "/mega_bonus_button/time_Label" ) );
			}
		}

		[Fact]
		public void The_notices_show_one_by_one_after_the_start_and_then_the_start_popups_go_on()
		{
			using( GameSession game = new GameSession() )
			{
				game.StartToMain( keepStartPopups: true );
				Assert.True( On( NOTICE ) );
				Assert.Equal( 16, Host.Find( NOTICE + "/Texture" ).GetComponent<UITexture>().mainTexture.width );   // the server's image
				// m_listNoticeData holds the notices still waiting: one while the first is shown,
				// none while the second is.
				Assert.Single( RootData.instance.m_listNoticeData );
				Close( game, NOTICE );
				Assert.True( On( NOTICE ) );
				Assert.Empty( RootData.instance.m_listNoticeData );
				Close( game, NOTICE );
				Assert.False( On( NOTICE ) );
				Assert.True( On( WEEK ) );
				// After the last notice, the week popup follows and the loading screen is not
				// shown.
				Assert.False( On( "RootMain/Loading" ) );
			}
		}

		[Fact]
		public void A_notice_hidden_with_its_toggle_stays_hidden_on_the_next_start()
		{
			using( GameSession first = new GameSession() )
			{
				first.StartToMain( keepStartPopups: true );
				// The hide flag is stored in PlayerPrefs under the notice image's full URL built
				// from the server's BaseUrl.
				string hidden = first.Server.BaseUrl + "notice/notice1.png";
				// The toggle is tapped only on the first notice, so only that notice's key is
				// stored.
				first.Tap( NOTICE + "/BtnToggleVisible", "OnClick" );
				Close( first, NOTICE );
				Close( first, NOTICE );
				Assert.True( PlayerPrefs.HasKey( hidden ) );
				Assert.False( PlayerPrefs.HasKey( first.Server.BaseUrl + "notice/notice2.png" ) );

				using( GameSession second = new GameSession( dataDir: first.DataDir, server: first.Server ) )
				{
					second.StartToMain( keepStartPopups: true );
					Assert.True( On( NOTICE ) );   // the second notice only
					Assert.Empty( RootData.instance.m_listNoticeData );
					Close( second, NOTICE );
					Assert.False( On( NOTICE ) );
					// The key survives the second start and keeps the first notice hidden.
					Assert.True( PlayerPrefs.HasKey( hidden ) );
				}
			}
		}

		[Fact]
		public void The_options_show_the_version_switch_the_music_send_the_support_mail_and_close()
		{
			using( GameSession game = new GameSession() )
			{
				game.StartToMain();
				game.Menu( "4_option" );
				// The label is the version directly followed by the locale info, with no
				// separator.
				Assert.Equal( RootData.instance.GetVersion() + RootData.instance.GetLocaleInfo(), game.Label( OPTION + "/label_version" ) );
				UIToggle bgm = Host.Find( OPTION + "/Toggle_BGM" ).GetComponent<UIToggle>();
				Assert.True( bgm.value );

				// In the game room the room plays or stops the music and stores the choice.
				game.Tap( OPTION + "/Toggle_BGM", "OnClick" );
				// Tapping the toggle flips it, and OnClickBGM stores the choice. The stored value
				// here is 2 after switching off and 1 after switching back on.
				game.Tap( OPTION, "OnClickBGM" );
				Assert.Equal( 2, PlayerPrefs.GetInt( LOG_KEY.BgmOtion ) );
				Assert.Equal( "OFF", game.Label( OPTION + "/Toggle_BGM/Label" ) );

				// The mail link is read as the last entry of Host.OpenedUrls; its body must carry
				// the player's guest id.
				game.Tap( OPTION + "/button_email", "EmailUs" );
				string mail = Host.OpenedUrls[Host.OpenedUrls.Count - 1];
				Assert.StartsWith( "mailto:support@game-studio.example?subject=Customer%20Service%20Contact&body=", mail );
				Assert.Contains( UserData.instance.GuestId, mail );

				Close( game, OPTION );
				Assert.False( On( OPTION ) );
				// Closing the options also clears the menu button's on mark.
				Assert.False( On( MENUS + "4_option/on" ) );

				// In the lobby the choice is stored, and the popup shows it again.
				game.Tap( "RootMain", "OnClickHome" );
				game.Wait( 1f );
				game.Menu( "4_option" );
				// Reopening in the lobby shows the stored off choice.
				Assert.False( bgm.value );
				game.Tap( OPTION + "/Toggle_BGM", "OnClick" );
				game.Tap( OPTION, "OnClickBGM" );
				Assert.Equal( 1, PlayerPrefs.GetInt( LOG_KEY.BgmOtion ) );
				Close( game, OPTION );
				game.Menu( "4_option" );
				Assert.True( bgm.value );
			}
		}

		[Fact]
		public void Help_opens_from_the_side_button_and_from_the_options_and_closes()
		{
			using( GameSession game = new GameSession() )
			{
				game.StartToMain();
				game.Tap( "RootMain", "OnClickHelp" );
				Assert.True( On( HELP ) );
				Close( game, HELP );
				Assert.False( On( HELP ) );

				game.Menu( "4_option" );
				game.Tap( OPTION, "OnClickHelp" );
				// Help opened from the options closes the options first.
				Assert.False( On( OPTION ) );
				Assert.True( On( HELP ) );
				Close( game, HELP );
				Assert.False( On( HELP ) );
			}
		}
	}
}
