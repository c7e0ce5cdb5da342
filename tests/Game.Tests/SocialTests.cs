/*
 * Drives the game through GameSession to check Facebook sign-in and what follows from it. It
 * covers linking a guest to the Facebook account, rank tabs built from server and local data,
 * ticket gifts and invites with their rewards and failure alerts, the side widgets, the rewarded
 * ad and its countdown, and the analytics events and game log. Most tests start through Lobby,
 * which can write a facebook.json into the session's data folder before StartToMain, and then call
 * Login, which taps the button and waits for RootData's login flag to clear. Rank rows are read
 * back through Rows in data order, and RowLabel reads their labels. Tests that reuse a session's
 * Server or data folder check what carries over to a later start.
 */
using System.IO;
using System.Linq;
using GameServer;
using LitJson;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Issue 13: Facebook sign-in and friends, ranks, tickets and invites, the rewarded ad, analytics and the game log.</summary>
	public class SocialTests
	{
		const string LOBBY = "RootMain/FrameMainLobbyRoom";
		const string RANK = LOBBY + "/contents_rank";
		const string EFFECT = "RootMain/CommonView/CouponEffect";
		const string AD = "RootMain/CommonView/MobileAdPlayer";
		/// <summary>
		/// The Facebook id the tests expect after a login, both with the default settings and with
		/// FRIENDS.
		/// </summary>
		const string ME = "100000000000001";
		/// <summary>
		/// Settings with two friends (Bora, Dana) and two invitable friends (Frank, Gina); the
		/// friends tab shows the first two with the player ranked between them, and the invite tab
		/// shows the last two.
		/// </summary>
		const string FRIENDS = "{\"id\":\"" + ME + "\",\"name\":\"Local Player\",\"friends\":[{\"id\":\"100001\",\"name\":\"Bora\"},{\"id\":\"100003\",\"name\":\"Dana\"}],"
			+ "\"invitable_friends\":[{\"id\":\"inv-1\",\"name\":\"Frank\"},{\"id\":\"inv-2\",\"name\":\"Gina\"}]}";

		/// <summary>Starts into Main with these Facebook settings (null: the default user) and goes to the lobby.</summary>
		static GameSession Lobby( string facebook = null, GameSession server = null, string dataDir = null )
		{
			// Passing another session makes both sessions use one server; a null dataDir is left
			// to GameSession to choose.
			GameSession game = new GameSession( dataDir: dataDir, server: server?.Server );
			// AtNoon runs before StartToMain, so the whole start sees the pinned time.
			if( server == null )
				game.AtNoon();   // a next start on the same server stays on the same day
			// Written after construction, which fixes DataDir, and before StartToMain, so the
			// start finds the file in place.
			if( facebook != null )
				File.WriteAllText( Path.Combine( game.DataDir, "facebook.json" ), facebook );
			game.StartToMain();
			// Home and a one-second wait leave the lobby shown, which the LOBBY paths and the rank
			// tabs need.
			game.Tap( "RootMain", "OnClickHome" );
			game.Wait( 1f );
			return game;
		}

		static void Login( GameSession game )
		{
			game.Tap( LOBBY, "OnClickFacebookLogin" );
			// RunUntil returns false if the flag is still set after 30 seconds, which fails the
			// test here. The extra 1.5 seconds give the lobby time to update after the flag
			// clears.
			Assert.True( Host.RunUntil( () => !RootData.instance.m_isFacebookLoginProcess, 30f ) );
			game.Wait( 1.5f );
		}

		static void RankTab( GameSession game, int tab )
		{
			// The tab_N object is passed as the tapped sender; the half-second wait lets the tab's
			// list fill.
			game.Tap( LOBBY, "OnClickRankTab", game.Find( RANK + "/tab_" + tab ) );
			game.Wait( 0.5f );
		}

		/// <summary>The shown rows of a rank tab, top first.</summary>
		static T[] Rows<T>( int tab ) where T : RecycleListItem
			=> Host.Find( RANK + "/scroll_" + tab ).GetComponentsInChildren<T>().OrderBy( r => r.m_dataIndex ).ToArray();

		static string RowLabel( Component row, string label ) => row.transform.FindChild( label ).GetComponent<UILabel>().text;

		[Fact]
		public void Facebook_login_links_the_guest_with_the_link_tickets_and_shows_the_ranks()
		{
			// A default login on a fresh guest links the account to ME without making another
			// guest. The link reward brings the tickets to 20 on both server and client, and the
			// world tab opens with the player last of six rows.
			using( GameSession game = Lobby() )
			{
				Login( game );

				Assert.Equal( ME, game.User.FacebookId );
				Assert.Single( game.Guests );
				Assert.Equal( 20, game.User.Ticket );
				Assert.Equal( 20, UserData.instance.m_ticket );
				Assert.Equal( "+" + GameDefine.FACEBOOK_LINK_REWARD_TICKET, game.Label( EFFECT + "/label_reward" ) );
				Assert.Equal( "20", game.Label( "RootMain/CommonView/label_ticket" ) );
				Assert.False( game.Find( LOBBY + "/FacebookLoginButton" ).activeSelf );
				Assert.True( game.Find( RANK + "/tab_0/on" ).activeSelf );
				Assert.Equal( new[] { "Alice", "Bora", "Chen", "Dana", "Eli", "Local Player" }, Rows<RankListItem>( 0 ).Select( r => RowLabel( r, "label_name" ) ) );
				Assert.False( RootData.instance.m_RootView.IsLoadingActive() );
				// reg_new_user fires once with platform facebook, since this account had not been
				// linked before.
				Assert.Equal( "facebook", (string)game.Events( "reg_new_user" ).Single()["params"]["platform"] );
			}
		}

		[Fact]
		public void The_next_start_logs_in_through_Entry_as_the_Facebook_user()
		{
			using( GameSession first = Lobby() )
			{
				Login( first );
				// Money set on the server's User after login is what the next start must show,
				// which proves that start loads the linked account.
				first.User.Money = 777000;
				// The user count before the second start; an unchanged count afterwards shows the
				// start made no new user.
				int users = first.Server.State.Users.Count;

				// Reuses the first session's data folder and server without Lobby, so no
				// facebook.json is written and AtNoon is not called again.
				using( GameSession second = new GameSession( dataDir: first.DataDir, server: first.Server ) )
				{
					second.StartToMain();
					// Logged in without a tap: the start signed in from what the first session
					// left in the data folder.
					Assert.True( FB.IsLoggedIn );
					Assert.Equal( ME, UserData.instance.FacebookId );
					Assert.Equal( 777000, UserData.instance.mMoney );
					Assert.Equal( users, second.Server.State.Users.Count );
					Assert.Equal( 6, RootData.instance.m_listRankData.Count );
				}
			}
		}

		[Fact]
		public void Another_device_linking_the_same_account_gets_that_account_and_no_second_reward()
		{
			using( GameSession first = Lobby() )
			{
				Login( first );
				User account = first.User;
				account.Money = 777000;

				// Only the server is shared, so this session starts as another device; passing
				// server also skips AtNoon, keeping both sessions on one day.
				using( GameSession second = Lobby( server: first ) )
				{
					Login( second );
					Assert.Equal( 777000, UserData.instance.mMoney );
					// Tickets stay at 20 on both sides and the reward effect stays hidden, so the
					// link reward is given once per account.
					Assert.Equal( 20, UserData.instance.m_ticket );
					Assert.Equal( 20, account.Ticket );
					Assert.False( second.Find( EFFECT ).activeSelf );
					// reg_returning_user rather than reg_new_user marks the account as already
					// known.
					Assert.Equal( "facebook", (string)second.Events( "reg_returning_user" ).Single()["params"]["platform"] );
				}
			}
		}

		[Fact]
		public void A_failed_login_shows_the_alert_and_links_nothing()
		{
			// fail_login in the settings makes the sign-in fail, while the session still reaches
			// the lobby as a guest.
			using( GameSession game = Lobby( "{\"id\":\"" + ME + "\",\"name\":\"Local Player\",\"fail_login\":true}" ) )
			{
				game.Tap( LOBBY, "OnClickFacebookLogin" );
				game.Wait( 1f );

				Assert.Equal( StringTable.ALERT_FACEBOOK_LOGIN_FAILED, game.AlertMessage( "RootMain" ) );
				// The login flag and the loading cover are both cleared on failure, so the lobby
				// is not left blocked.
				Assert.False( RootData.instance.m_isFacebookLoginProcess );
				Assert.False( RootData.instance.m_RootView.IsLoadingActive() );
				Assert.False( FB.IsLoggedIn );
				Assert.Equal( "", game.User.FacebookId );
				Assert.True( game.Find( LOBBY + "/FacebookLoginButton" ).activeSelf );
				// Exactly one reg_platform event is logged for the failed attempt.
				Assert.Single( game.Events( "reg_platform" ) );
			}
		}

		[Fact]
		public void Rank_tabs_order_by_money_then_exp_with_the_players_own_row_from_local_money()
		{
			using( GameSession game = Lobby( FRIENDS ) )
			{
				Login( game );
				// As much money as Dana (640K) and more exp: the player's row comes first of the two.
				UserData.instance.mMoney = 640000;
				UserData.instance.mExp = 6000;
				// Switching to tab 1 and back to 0 rebuilds the world list, so it reads the money
				// and exp just set on UserData.
				RankTab( game, 1 );
				RankTab( game, 0 );

				RankListItem[] world = Rows<RankListItem>( 0 );
				Assert.Equal( new[] { "Alice", "Bora", "Chen", "Local Player", "Dana", "Eli" }, world.Select( r => RowLabel( r, "label_name" ) ) );
				// The player's row takes its money from UserData and shows 640000 in the short
				// form 640K.
				Assert.Equal( "640K", RowLabel( world[3], "label_money" ) );
				Assert.Equal( "4", RowLabel( world[3], "label_rank" ) );
				Assert.True( world[3].transform.FindChild( "sprite_me" ).gameObject.activeSelf );

				RankTab( game, 1 );
				RankListItem[] friends = Rows<RankListItem>( 1 );
				// On the friends tab, only the friends' rows show a ticket button and the player's
				// own row does not.
				Assert.Equal( new[] { "Bora", "Local Player", "Dana" }, friends.Select( r => RowLabel( r, "label_name" ) ) );
				Assert.Equal( new[] { true, false, true }, friends.Select( r => r.transform.FindChild( "button_ticket" ).gameObject.activeSelf ) );

				RankTab( game, 2 );
				Assert.Equal( new[] { "Frank", "Gina" }, Rows<InviteListItem>( 2 ).Select( r => RowLabel( r, "label_name" ) ) );
				Assert.False( game.Find( RANK + "/myInfo/label_rank" ).activeSelf );
			}
		}

		[Fact]
		public void The_players_rank_shows_while_its_row_is_out_of_view()
		{
			using( GameSession game = Lobby() )
			{
				// Three users with 90,000,000 each are added before login, so the world list has
				// nine rows and the player's row is ninth, out of view.
				for( int i = 0; i < 3; i++ )
					game.Server.State.Users.Add( new User { FacebookId = "20000" + i, Nickname = "Rich" + i, Money = 90000000 } );
				Login( game );

				Assert.True( game.Find( RANK + "/myInfo/label_rank" ).activeSelf );
				Assert.Equal( "9", game.Label( RANK + "/myInfo/label_rank" ) );

				// Scrolled down to the last rows: the player's own row is in view and the label goes.
				game.Find( RANK + "/scroll_0" ).transform.localPosition += new Vector3( 0f, 3 * 110f, 0f );
				game.Wait( 0.2f );
				Assert.False( game.Find( RANK + "/myInfo/label_rank" ).activeSelf );
			}
		}

		[Fact]
		public void A_ticket_goes_once_to_a_friend_and_counts_the_daily_mission()
		{
			using( GameSession game = Lobby( FRIENDS ) )
			{
				Login( game );
				RankTab( game, 1 );
				// Row 0 of the friends tab is Bora, the top of its three rows.
				RankListItem bora = Rows<RankListItem>( 1 )[0];
				// Bora's user on the server, whose mail count shows whether the gift arrived.
				User friend = game.Server.State.FindById( "100001", null );
				int mails = friend.Mails.Count;

				bora.OnClickSendTicket();
				game.Wait( 1f );
				Assert.Equal( StringTable.ALERT_SEND_TICKET_COMPLETE, game.AlertMessage( "RootMain" ) );
				// Confirming closes the alert, so the next AlertMessage check starts with no alert
				// shown.
				game.Tap( "RootMain/FrameModalAlert", "OnConfirm" );
				Assert.False( bora.transform.FindChild( "button_ticket" ).GetComponent<UIButton>().enabled );
				Assert.Equal( mails + 1, friend.Mails.Count );
				Assert.Equal( 1, UserData.instance.GetDailyData( 15 ).count );

				// A second send to the same friend is refused: no alert, no mail and no extra
				// count for daily mission 15.
				bora.OnClickSendTicket();
				game.Wait( 1f );
				Assert.Null( game.AlertMessage( "RootMain" ) );
				Assert.Equal( mails + 1, friend.Mails.Count );
				Assert.Equal( 1, UserData.instance.GetDailyData( 15 ).count );

				// The SDK's answer without a response is a request not sent.
				Rows<RankListItem>( 1 )[2].SendMessage( "appRequestCallback", new FBResult( "", null ) );
				game.Wait( 0.5f );
				// The failure alert shows and the loading cover is cleared.
				Assert.Equal( StringTable.ALERT_SEND_TICKET_FAILED, game.AlertMessage( "RootMain" ) );
				Assert.False( RootData.instance.m_RootView.IsLoadingActive() );
				game.Tap( "RootMain/FrameModalAlert", "OnConfirm" );

				// The next start's friend ranks keep the button off from the server's answer.
				using( GameSession next = Lobby( server: game, dataDir: game.DataDir ) )
				{
					RankTab( next, 1 );
					// Bora's button is disabled because of the server's record of the gift, while
					// Dana's stays enabled because her request failed.
					Assert.False( Rows<RankListItem>( 1 )[0].transform.FindChild( "button_ticket" ).GetComponent<UIButton>().enabled );
					Assert.True( Rows<RankListItem>( 1 )[2].transform.FindChild( "button_ticket" ).GetComponent<UIButton>().enabled );
				}
			}
		}

		[Fact]
		public void An_invite_gives_the_reward_tickets_once_and_marks_the_friend_invited()
		{
			using( GameSession game = Lobby( FRIENDS ) )
			{
				Login( game );
				game.Wait( 3f );
				RankTab( game, 2 );

				// Inviting Frank adds the invite reward to the 20 tickets from the link, giving 21
				// on server and client, and counts daily mission 16 once.
				Rows<InviteListItem>( 2 )[0].OnClickInvite();
				game.Wait( 1f );
				Assert.Equal( 21, game.User.Ticket );
				Assert.Equal( 21, UserData.instance.m_ticket );
				Assert.Equal( "+" + GameDefine.FACEBOOK_INVITE_REWARD_TICKET, game.Label( EFFECT + "/label_reward" ) );
				Assert.Equal( 1, UserData.instance.GetDailyData( 16 ).count );

				// Leaving and reopening the invite tab rebuilds its rows. Frank's invite button is
				// now hidden and CanInvite refuses him, while Gina can still be invited.
				RankTab( game, 0 );
				RankTab( game, 2 );
				InviteListItem[] rows = Rows<InviteListItem>( 2 );
				Assert.False( rows[0].transform.FindChild( "button_invite" ).gameObject.activeSelf );
				Assert.True( rows[1].transform.FindChild( "button_invite" ).gameObject.activeSelf );
				Assert.False( UserData.instance.CanInvite( "Frank" ) );

				// A failed request for Gina shows the invite failure alert, clears the loading
				// cover and gives no ticket, so the count stays at 21.
				rows[1].SendMessage( "appRequestCallback", new FBResult( null, "Request failed" ) );
				game.Wait( 0.5f );
				Assert.Equal( StringTable.ALERT_SEND_INVITE_FAILED, game.AlertMessage( "RootMain" ) );
				Assert.False( RootData.instance.m_RootView.IsLoadingActive() );
				Assert.Equal( 21, game.User.Ticket );
			}
		}

		[Fact]
		public void The_first_game_room_shows_the_help_the_Facebook_alarm_and_the_ad_stacked_at_the_side()
		{
			// A fresh session without Lobby, so the check is made in the first room right after
			// the start, before any tap.
			using( GameSession game = new GameSession() )
			{
				game.StartToMain();
				string[] side = { "RootMain/CommonView/Help", "RootMain/CommonView/FacebookLoginAlarm", AD };
				for( int i = 0; i < side.Length; ++i )
				{
					Assert.True( game.Find( side[i] ).activeSelf, side[i] );
					// Each widget sits at x -870, 180 units below the one before: y 0, -180 and
					// -360 for Help, the login alarm and the ad.
					Assert.Equal( new Vector3( -870, -180 * i, 0 ), game.Find( side[i] ).transform.localPosition );
				}
			}
		}

		[Fact]
		public void The_rewarded_ad_gives_the_class_tickets_and_counts_down_to_the_next()
		{
			using( GameSession game = Lobby() )
			{
				// Entering class 0 brings up the ad player with its reward label shown, so an ad
				// can be played.
				game.Tap( LOBBY, "OnClickClassRoom", game.Find( LOBBY + "/contents_class/class_0" ) );
				game.Wait( 2f );
				Assert.True( game.Find( AD ).activeSelf );
				Assert.True( game.Find( AD + "/contents/label_reward" ).activeSelf );

				game.Tap( "RootMain", "OnClickPlayAd" );
				game.Wait( 4f );
				// One ad gives one ticket: 10 to 11 on the server, with +1 in the reward effect.
				Assert.Equal( 11, game.User.Ticket );
				Assert.Equal( "+1", game.Label( EFFECT + "/label_reward" ) );
				Assert.Equal( 1, UserData.instance.GetDailyData( (int)DailyMissionType.WATCH_AD ).count );
				// The ad is counted in the daily mission, in the local game log and in the ad_view
				// event.
				Assert.Equal( 1, GameLogManager.instance.data.view_ad_fyber );
				Assert.Equal( "1", (string)game.Events( "ad_view" ).Single()["params"]["ch_rs2"] );
				Assert.False( game.Find( AD + "/contents/label_reward" ).activeSelf );
				// Only the first four characters are compared, so the seconds that pass during the
				// waits don't matter; the countdown now shows in place of the reward label.
				Assert.Equal( "19:5", game.Label( AD + "/contents/label_time" ).Substring( 0, 4 ) );

				// No second ad while it counts down.
				game.Tap( "RootMain", "OnClickPlayAd" );
				game.Wait( 4f );
				Assert.Equal( 11, game.User.Ticket );

				// The waits add up to 4 + 4 + (AD_INTERVAL - 12) = AD_INTERVAL - 4 seconds since
				// the first ad's tap, so the countdown still runs. Twelve more seconds put it 8
				// seconds past the interval, and the reward label returns.
				game.Wait( RootData.instance.AD_INTERVAL - 12 );
				Assert.False( game.Find( AD + "/contents/label_reward" ).activeSelf );
				game.Wait( 12f );
				Assert.True( game.Find( AD + "/contents/label_reward" ).activeSelf );
				game.Tap( "RootMain", "OnClickPlayAd" );
				game.Wait( 4f );
				// The next ad gives another ticket, bringing the count to 12.
				Assert.Equal( 12, game.User.Ticket );
			}
		}

		[Fact]
		public void Analytics_reach_the_event_log_and_the_game_log_sends_only_counts_above_zero()
		{
			using( GameSession game = Lobby() )
			{
				// On a new guest, app_start is logged once with first and postback set to 1.
				JsonData start = game.Events( "app_start" ).Single()["params"];
				Assert.Equal( "1", (string)start["first"] );
				Assert.Equal( "1", (string)start["postback"] );
				JsonData login = game.Events( "login" ).Single()["params"];
				// Before any Facebook link, the login event carries the guest id as
				// user_platform_id.
				Assert.Equal( game.User.GuestId, (string)login["user_platform_id"] );
				Assert.Equal( "100000", (string)login["rs1"] );
				// The start's game log had nothing to count.
				Assert.Empty( game.User.GameLog );

				game.Tap( LOBBY, "OnClickClassRoom", game.Find( LOBBY + "/contents_class/class_0" ) );
				game.Wait( 2f );
				game.Tap( "RootMain", "OnClickPlayAd" );
				game.Wait( 4f );
				// Playing the ad alone sends no game log; the counts reach the server's User only
				// on the return from the background below.
				Assert.Empty( game.User.GameLog );
				// Back from the background: the money sync, then the game log.
				Host.Pause( true );
				Host.Pause( false );
				game.Wait( 2f );

				// Only counters above zero are sent: the bronze class entry and the one ad view.
				Assert.Equal( new[] { "into_bronze_class", "view_ad_fyber" }, game.User.GameLog.Keys.OrderBy( k => k ) );
				Assert.Equal( 1, game.User.GameLog["view_ad_fyber"] );
				// into_bronze_class reads 0 locally after the send.
				Assert.Equal( 0, GameLogManager.instance.data.into_bronze_class );
			}
		}
	}
}
